namespace Cactus {
	partial class UpdatingForm {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ProgressBar downloadingProgressBar;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.downloadingProgressBar = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// downloadingProgressBar
			// 
			this.downloadingProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.downloadingProgressBar.Location = new System.Drawing.Point(12, 12);
			this.downloadingProgressBar.Name = "downloadingProgressBar";
			this.downloadingProgressBar.Size = new System.Drawing.Size(352, 23);
			this.downloadingProgressBar.TabIndex = 0;
			// 
			// UpdatingForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(376, 47);
			this.Controls.Add(this.downloadingProgressBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UpdatingForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Загрузка обновления";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnUpdatingFormFormClosed);
			this.Load += new System.EventHandler(this.OnUpdatingFormLoad);
			this.ResumeLayout(false);
		}

		#endregion
	}
}

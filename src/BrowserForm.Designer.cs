namespace Cactus {
	partial class BrowserForm {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private Cactus.NavigationPanel navigationPanel;
		private CefSharp.WinForms.ChromiumWebBrowser browser;
		private System.Windows.Forms.PictureBox loadingPictureBox;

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
			this.navigationPanel = new Cactus.NavigationPanel();
			this.browser = new CefSharp.WinForms.ChromiumWebBrowser();
			this.loadingPictureBox = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.loadingPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// navigationPanel
			// 
			this.navigationPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.navigationPanel.Location = new System.Drawing.Point(0, 0);
			this.navigationPanel.Name = "navigationPanel";
			this.navigationPanel.Size = new System.Drawing.Size(984, 38);
			this.navigationPanel.TabIndex = 0;
			// 
			// browser
			// 
			this.browser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.browser.Location = new System.Drawing.Point(0, 38);
			this.browser.Name = "browser";
			this.browser.Size = new System.Drawing.Size(984, 623);
			this.browser.TabIndex = 1;
			// 
			// loadingPictureBox
			// 
			this.loadingPictureBox.BackColor = System.Drawing.Color.White;
			this.loadingPictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.loadingPictureBox.Location = new System.Drawing.Point(0, 38);
			this.loadingPictureBox.Name = "loadingPictureBox";
			this.loadingPictureBox.Size = new System.Drawing.Size(984, 623);
			this.loadingPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.loadingPictureBox.TabIndex = 2;
			this.loadingPictureBox.TabStop = false;
			// 
			// BrowserForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(984, 661);
			this.Controls.Add(this.loadingPictureBox);
			this.Controls.Add(this.browser);
			this.Controls.Add(this.navigationPanel);
			this.Name = "BrowserForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnBrowserFormFormClosing);
			this.Load += new System.EventHandler(this.OnBrowserFormLoad);
			((System.ComponentModel.ISupportInitialize)(this.loadingPictureBox)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}

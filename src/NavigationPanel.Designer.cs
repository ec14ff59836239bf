namespace Cactus
{
    partial class NavigationPanel
    {
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region Windows Form Designer generated code
        //-------------------------------------------------------------
        private void InitializeComponent()
        {
            this.buttonRefresh = new System.Windows.Forms.PictureBox();
            this.buttonPrevious = new System.Windows.Forms.PictureBox();
            this.buttonNext = new System.Windows.Forms.PictureBox();
            this.buttonHome = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.buttonRefresh)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonPrevious)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonNext)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonHome)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Image = global::Cactus.Properties.Resources.RefreshCommon;
            this.buttonRefresh.Location = new System.Drawing.Point(20, 7);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(24, 22);
            this.buttonRefresh.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.buttonRefresh.TabIndex = 0;
            this.buttonRefresh.TabStop = false;
            this.buttonRefresh.Click += new System.EventHandler(this.ButtonRefreshClick);
            this.buttonRefresh.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ButtonRefreshMouseDown);
            this.buttonRefresh.MouseEnter += new System.EventHandler(this.ButtonRefreshMouseEnter);
            this.buttonRefresh.MouseLeave += new System.EventHandler(this.ButtonRefreshMouseLeave);
            this.buttonRefresh.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ButtonRefreshMouseEnter);
            // 
            // buttonPrevious
            // 
            this.buttonPrevious.Image = global::Cactus.Properties.Resources.ArrowLeftDisabled;
            this.buttonPrevious.Location = new System.Drawing.Point(70, 7);
            this.buttonPrevious.Name = "buttonPrevious";
            this.buttonPrevious.Size = new System.Drawing.Size(24, 22);
            this.buttonPrevious.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.buttonPrevious.TabIndex = 1;
            this.buttonPrevious.TabStop = false;
            this.buttonPrevious.Click += new System.EventHandler(this.ButtonPreviousClick);
            this.buttonPrevious.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ButtonPreviousMouseDown);
            this.buttonPrevious.MouseEnter += new System.EventHandler(this.ButtonPreviousMouseEnter);
            this.buttonPrevious.MouseLeave += new System.EventHandler(this.ButtonPreviousMouseLeave);
            this.buttonPrevious.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ButtonPreviousMouseEnter);
            // 
            // buttonNext
            // 
            this.buttonNext.Image = global::Cactus.Properties.Resources.ArrowRightDisabled;
            this.buttonNext.Location = new System.Drawing.Point(95, 7);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(24, 22);
            this.buttonNext.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.buttonNext.TabIndex = 2;
            this.buttonNext.TabStop = false;
            this.buttonNext.Click += new System.EventHandler(this.ButtonNextClick);
            this.buttonNext.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ButtonNextMouseDown);
            this.buttonNext.MouseEnter += new System.EventHandler(this.ButtonNextMouseEnter);
            this.buttonNext.MouseLeave += new System.EventHandler(this.ButtonNextMouseLeave);
            this.buttonNext.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ButtonNextMouseEnter);
            // 
            // buttonHome
            // 
            this.buttonHome.Image = global::Cactus.Properties.Resources.HomeCommon;
            this.buttonHome.Location = new System.Drawing.Point(145, 7);
            this.buttonHome.Name = "buttonHome";
            this.buttonHome.Size = new System.Drawing.Size(24, 22);
            this.buttonHome.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.buttonHome.TabIndex = 3;
            this.buttonHome.TabStop = false;
            this.buttonHome.Click += new System.EventHandler(this.ButtonHomeClick);
            this.buttonHome.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ButtonHomeMouseDown);
            this.buttonHome.MouseEnter += new System.EventHandler(this.ButtonHomeMouseEnter);
            this.buttonHome.MouseLeave += new System.EventHandler(this.ButtonHomeMouseLeave);
            this.buttonHome.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ButtonHomeMouseEnter);
            // 
            // NavigationPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonHome);
            this.Controls.Add(this.buttonNext);
            this.Controls.Add(this.buttonPrevious);
            this.Controls.Add(this.buttonRefresh);
            this.Name = "NavigationBar";
            this.Size = new System.Drawing.Size(972, 38);
            ((System.ComponentModel.ISupportInitialize)(this.buttonRefresh)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonPrevious)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonNext)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonHome)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        //-------------------------------------------------------------
        #endregion

        #region Fields
        //-------------------------------------------------------------
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.PictureBox buttonRefresh;
        private System.Windows.Forms.PictureBox buttonPrevious;
        private System.Windows.Forms.PictureBox buttonNext;
        private System.Windows.Forms.PictureBox buttonHome;
        //-------------------------------------------------------------
        #endregion
    }
}

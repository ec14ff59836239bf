// Small replacement for Tulpep.NotificationWindow, which no registry serves here: a borderless
// topmost window by the tray with a header strip, a title, a text and a close button.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Tulpep.NotificationWindow
{
    public class PopupNotifier : Component
    {
        private const int HeaderHeight = 9;
        private Form window;
        private Timer timer;

        public event EventHandler Disappear;

        public bool ShowCloseButton { get; set; }
        /// <summary>
        /// ShowGrip and ContentHoverColor are stored but never read in this stub, whereas Tulpep's
        /// notifier draws a grip for moving the window and recolours the text on hover.
        /// </summary>
        public bool ShowGrip { get; set; }
        public Color HeaderColor { get; set; } = SystemColors.ControlDark;
        public Color TitleColor { get; set; } = SystemColors.ControlText;
        public Color ContentColor { get; set; } = SystemColors.ControlText;
        public Color ContentHoverColor { get; set; }
        public Font TitleFont { get; set; } = SystemFonts.CaptionFont;
        public Font ContentFont { get; set; } = SystemFonts.MessageBoxFont;
        public Padding TitlePadding { get; set; }
        public Padding ContentPadding { get; set; }
        public int Delay { get; set; } = 3000;
        public string TitleText { get; set; }
        public string ContentText { get; set; }
        public Size Size { get; set; } = new Size(400, 100);

        public void Popup()
        {
            Hide(false);
            var area = Screen.PrimaryScreen.WorkingArea;
            window = new Form
            {
                FormBorderStyle = FormBorderStyle.None,
                ShowInTaskbar = false,
                TopMost = true,
                StartPosition = FormStartPosition.Manual,
                BackColor = SystemColors.Control,
                Bounds = new Rectangle(area.Right - Size.Width - 10, area.Bottom - Size.Height - 10, Size.Width, Size.Height)
            };
            window.Paint += WindowPaint;
            if (ShowCloseButton)
            {
                var close = new Label { Text = "×", AutoSize = true, Location = new Point(Size.Width - 20, HeaderHeight) };
                close.Click += (sender, e) => Hide(true);
                window.Controls.Add(close);
            }
            timer = new Timer { Interval = Delay };
            timer.Tick += (sender, e) => Hide(true);
            timer.Start();
            window.Show();
        }

        private void WindowPaint(object sender, PaintEventArgs e)
        {
            var width = Size.Width;
            using (var brush = new SolidBrush(HeaderColor))
                e.Graphics.FillRectangle(brush, 0, 0, width, HeaderHeight);
            var titleHeight = TextRenderer.MeasureText(TitleText ?? "", TitleFont).Height + TitlePadding.Vertical;
            TextRenderer.DrawText(e.Graphics, TitleText, TitleFont,
                new Rectangle(TitlePadding.Left, HeaderHeight + TitlePadding.Top, width - TitlePadding.Horizontal, titleHeight),
                TitleColor, TextFormatFlags.Left);
            var top = HeaderHeight + titleHeight + ContentPadding.Top;
            TextRenderer.DrawText(e.Graphics, ContentText, ContentFont,
                new Rectangle(ContentPadding.Left, top, width - ContentPadding.Horizontal, Size.Height - top - ContentPadding.Bottom),
                ContentColor, TextFormatFlags.WordBreak);
        }

        private void Hide(bool raise)
        {
            if (window == null) return;
            timer.Dispose();
            window.Dispose();
            window = null;
            if (raise) Disappear?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Hide(false);
            base.Dispose(disposing);
        }
    }
}

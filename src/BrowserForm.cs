using System;
using System.Drawing;
using System.Windows.Forms;
using CefSharp;
using Cactus.Resolving;

namespace Cactus {

	public partial class BrowserForm : Form {
		private readonly ISiteResolver resolver;
		private readonly string siteRef;

		public BrowserForm(ISiteResolver resolver, string siteRef) {
			this.resolver = resolver;
			this.siteRef = siteRef;
			InitializeComponent();
		}

		/// <summary>
		/// Shown over the browser until the first page has loaded.
		/// </summary>
		public Image LoadingImage {
			get { return loadingPictureBox.Image; }
			set { loadingPictureBox.Image = value; }
		}

		private async void OnBrowserFormLoad(object sender, EventArgs e) {
			string homeAddress = (await resolver.GetAddress(siteRef)).ToString();
			navigationPanel.initialize(browser, homeAddress);
			browser.FrameLoadEnd += OnBrowserFrameLoadEnd;
			browser.Load(homeAddress);
		}

		private void OnBrowserFrameLoadEnd(object sender, FrameLoadEndEventArgs e) {
			// FrameLoadEnd comes from another thread; the first one ends the loading image.
			browser.FrameLoadEnd -= OnBrowserFrameLoadEnd;
			BeginInvoke((MethodInvoker)delegate { loadingPictureBox.Visible = false; });
		}

		private void OnBrowserFormFormClosing(object sender, FormClosingEventArgs e) {
			navigationPanel.Close();
		}
	}

}

/*
 * Shows a progress bar while the updater downloads the latest update. A valid result is applied,
 * and an invalid one shows an error and closes the form. Closing the form cancels the download,
 * and the resulting cancellation is swallowed.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Cactus.Updating;

namespace Cactus {

	public partial class UpdatingForm : Form {
		private readonly IUpdater updater;
		readonly CancellationTokenSource cts = new CancellationTokenSource();
		
		public UpdatingForm(IUpdater updater) {
			this.updater = updater;
			InitializeComponent();
		}

		private async void OnUpdatingFormLoad(object sender, EventArgs e) {
			try {
				// A Progress created on the UI thread posts each Report call back to that thread,
				// so setting the bar's Value is allowed.
				var progress = new Progress<int>(Report);
				var state = await updater.DownloadLatestAsync(progress, cts.Token);
				if(state.IsValid)
					state.Update();
				else {
					MessageBox.Show(@"Произошла ошибка во время загрузки обновления. Пожалуйста, попробуйте позднее.");
					Close();
				}
			} catch(OperationCanceledException) {}
		}

		public void Report(int value) {
			downloadingProgressBar.Value = value;
		}

		private void OnUpdatingFormFormClosed(object sender, FormClosedEventArgs e) {
			cts.Cancel();
		}
	}

}

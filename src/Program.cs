/*
 * Starts the Windows Forms application as a single instance per user session, using a named mutex
 * to decide whether this process runs the application context or passes control to the instance
 * already running. Global exception handlers are attached before anything else and detached in the
 * final block, and each of them logs the extra file-not-found details from LogExceptionExtra.
 * Stored user settings are upgraded before the first setting is read.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NLog;

namespace Cactus {

	static class Program {
		private static readonly Logger logger = LogManager.GetLogger("Program");

		[STAThread]
		static void Main(string[] args) {
			AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
			Application.ThreadException += ApplicationOnThreadException;
			Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CurrentCulture;
			UpgradeUserSettingsIfRequired();
			logger.Debug("Client id: {0}", Properties.Settings.Default.ClientId);

			try {
				bool runFlag;
				// The "Local\" prefix scopes the mutex to the current session, and runFlag is true
				// only when this call created it. Holding it for the whole using block makes later
				// launches take the ShowFirstInstance branch.
				using(var mutex = new Mutex(true, "Local\\" + CactusApplicationContext.CurrentProcessName + "Highlander", out runFlag))
					if(runFlag) {
						Application.EnableVisualStyles();
						Application.SetCompatibleTextRenderingDefault(false);
						// .NET installs this with the first control, Mono only in Application.Run;
						// the context needs it before that.
						SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());

						CactusApplicationContext context;
						// A FileLoadException while building the context ends startup with a
						// message and never reaches Application.Run.
						try {
							// "-silent" is matched case-insensitively against every argument.
							context = new CactusApplicationContext(args.Any(a => a.Equals("-silent", StringComparison.InvariantCultureIgnoreCase)));
						} catch(FileLoadException) {
							MessageBox.Show(@"Please install the KB2468871 update. More information: https://support.microsoft.com/kb/2468871");
							return;
						}

						// The filter is removed in the finally block before Dispose, so no message
						// is routed to a disposed context.
						Application.AddMessageFilter(context);
						try {
							Application.Run(context);
						} finally {
							Application.RemoveMessageFilter(context);
							context.Dispose();
						}
					} else
						CactusApplicationContext.ShowFirstInstance();
			} catch(Exception e) {
				LogExceptionExtra(e);
				logger.Fatal(e, "Unhandled main thread exception");
			} finally {
				Application.ThreadException -= ApplicationOnThreadException;
				AppDomain.CurrentDomain.UnhandledException -= CurrentDomainOnUnhandledException;
			}
		}

		private static void UpgradeUserSettingsIfRequired() {
			// Clearing and saving CallUpgrade means later launches skip Upgrade for as long as the
			// flag stays false.
			if(Properties.Settings.Default.CallUpgrade) {
				Properties.Settings.Default.Upgrade();
				Properties.Settings.Default.CallUpgrade = false;
				Properties.Settings.Default.Save();
				logger.Debug("User settings were upgraded.");
			}
		}

		private static void ApplicationOnThreadException(object sender, ThreadExceptionEventArgs args) {
			LogExceptionExtra(args.Exception);
			logger.Error(args.Exception, "Unhandled thread exception");
		}

		/// <summary>
		/// Only FileNotFoundException adds output here, and only for a non-blank file name or
		/// fusion log. Any other exception type logs nothing.
		/// </summary>
		private static void LogExceptionExtra(Exception exception) {
			var fileNotFoundException = exception as FileNotFoundException;
			if(fileNotFoundException != null) {
				if(!String.IsNullOrWhiteSpace(fileNotFoundException.FileName))
					logger.Error("File not found: {0}", fileNotFoundException.FileName);
				if(!String.IsNullOrWhiteSpace(fileNotFoundException.FusionLog))
					logger.Error("Fusion log: {0}", fileNotFoundException.FusionLog);
			}
		}

		private static void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs args) {
			// ExceptionObject need not be an Exception, so a non-Exception value is logged through
			// string formatting instead.
			var exception = args.ExceptionObject as Exception;
			if(exception != null) {
				LogExceptionExtra(exception);
				logger.Error(exception, "Unhandled domain exception");
			} else
				logger.Error("Unhandled domain exception: {0}", args.ExceptionObject);
		}
	}

}

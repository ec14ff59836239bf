/*
 * Runs a tray-resident application that reads settings.json in the background and chains further
 * tasks off it: a site resolver, then an updater and a client initializer, while an optional
 * loading image loads in parallel. The constructor builds the tray icon, menu and update timer,
 * and can open the browser window straight away. Once the notifier is ready, the client is
 * initialized against the server. On success, a polling timer starts; it fetches notices and shows
 * them in a popup. The browser window is created lazily with CefSharp and reused until it is
 * closed, and a registered window message lets a second instance ask this one to show it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using CefSharp;
using Cactus.Initializing;
using Cactus.Polling;
using Cactus.Resolving;
using Cactus.Updating;
using NLog;
using Tulpep.NotificationWindow;
using System.Text.Json;

namespace Cactus
{
	internal class CactusApplicationContext : ApplicationContext, IMessageFilter
	{
		#region Constants
		private readonly Logger logger = LogManager.GetLogger("ApplicationContext");

		private const string DefaultTooltip = "Go go go!";

		private static readonly string UserAgent = @"Mozilla/5.0 (Windows NT 6.2; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/45.0.2454.101 Safari/537.36 Client.Win." + Application.ProductVersion + "." + Path.GetFileNameWithoutExtension(Application.ExecutablePath);

		private const int NotificationDelay = 86400000;  // one day

		private const int FirstUpdateCheckDelay = 10*60*1000;      // ten minutes

		private const int UpdateCheckInterval = 4*60*60*1000;      // four hours

		public static string CurrentProcessName { get; private set; }
		
		public static string CactusSettingsPath { get; private set; }

		/// <summary>
		/// The message id is registered per executable name, so instances of the same executable
		/// agree on it while differently named copies do not.
		/// </summary>
		private static readonly int WM_SHOWFIRSTINSTANCE;

		#endregion

		static CactusApplicationContext()
		{
			CurrentProcessName = Path.GetFileNameWithoutExtension(Application.ExecutablePath);

			WM_SHOWFIRSTINSTANCE = NativeMethods.RegisterWindowMessage("WM_SHOWFIRSTINSTANCE_{0}", CurrentProcessName);

			CactusSettingsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.json");
		}

		private readonly Task<ISiteResolver> siteResolverTask;

		private readonly Task<CactusSettings> settingsTask;

		private readonly Task<IUpdater> updaterTask;

		private readonly Task<IClientInitializer> clientInitializerTask;

		private readonly Task<Image> loadingImageTask;

		private readonly Icon icon;

		private Container components;
		private volatile NotifyIcon notifyIcon;
		private volatile PopupNotifier notifier;
		private Timer updatingTimer;
		private Timer pollingTimer;
		private ISitePoller sitePoller;

		private volatile BrowserForm browserForm;

		private volatile bool unsubscribed;

		private volatile bool isNotifying;

		/// <summary>
		/// The task assignments must stay in this order because each getter chains off a field
		/// assigned above it. If siteResolverTask were assigned after updaterTask, GetUpdaterAsync
		/// would call ContinueWith on null.
		/// </summary>
		internal CactusApplicationContext(bool no_window)
		{
			icon = LoadIcon();

			settingsTask = GetSettingsAsync();

			siteResolverTask = GetSiteResolverAsync();

			updaterTask = GetUpdaterAsync();

			loadingImageTask = LoadLoadingImageAsync();

			clientInitializerTask = GetClientInitializerAsync();

			InitializeContext();

			if (!no_window)
			{
				ShowBrowserWindow();
			}
		}

		private Task<Image> LoadLoadingImageAsync()
		{
			return Task.Run(() =>
			{
				string gif_file_name = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Loading.gif");

				if (File.Exists(gif_file_name))
				{
					try
					{
						return Image.FromFile(gif_file_name);
					}
					catch (Exception exception)
					{
						logger.Warn(exception, "Could not load icon from: " + gif_file_name);
					}
				}

				return null;
			});
		}

		private Icon LoadIcon()
		{
			string ico_file_name = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App.ico");

			if (File.Exists(ico_file_name))
			{
				try
				{
					return new Icon(ico_file_name);
				}
				catch (Exception exception)
				{
					logger.Warn(exception, @"Could not load icon from: {0}", ico_file_name);
				}
			}

			return null;
		}

		private Task<IUpdater> GetUpdaterAsync()
		{
			// Runs only after the resolver task completes, which itself continues from
			// settingsTask, so reading settingsTask.Result here never blocks.
			return siteResolverTask.ContinueWith(task =>
			{
				// task for settings becomes finished earlier, so we don't need await it
				if (settingsTask.Result == null)
				{
					return new NoSettingsUpdater();
				}

				return (IUpdater) new Updater(task.Result, UserAgent);
			});
		}

		private Task<IClientInitializer> GetClientInitializerAsync()
		{
			return siteResolverTask.ContinueWith(task => (IClientInitializer)new ClientInitializer(task.Result, UserAgent));
		}

		private async Task<InitSettings> GetInitSettingsAsync()
		{
			// The inner ContinueWith returns a nested task, and the double await unwraps both
			// layers to reach the initializer's response.
			var response = await await clientInitializerTask.ContinueWith(task => task.Result.Initialize().ContinueWith(t => t.Result));

			// On any non-Ok code the user sees the error and the application exits. The null
			// return makes InitializePolling skip creating the poller and timer.
			if (response.Code != AppCodes.Ok)
			{
				logger.Error("A server returned error on init settings request: {0}", AppMessages.GetMessage(response.Code));

				AppMessages.ShowError(response.Code);

				Application.Exit();

				return null;
			}

			return response.Data;
		}

		private Task<CactusSettings> GetSettingsAsync()
		{
			// Returns null when the file is missing or cannot be parsed, and every dependent task
			// then falls back to its NoSettings type.
			return Task.Run(() =>
			{
				if (File.Exists(CactusSettingsPath))
				{
					try
					{
						using (var file = File.OpenRead(CactusSettingsPath))
						{
							return new JsonParser().Parse<CactusSettings>(file, new UTF8Encoding(false));
						}
					}
					catch (Exception exception)
					{
						logger.Warn(exception, "Unable to read settings");
					}
				}

				return null;
			});
		}

		private Task<ISiteResolver> GetSiteResolverAsync()
		{
			return settingsTask.ContinueWith(task =>
			{
				CactusSettings settings = task.Result;

				if (settings == null)
				{
					return new NoSettingsResolver();
				}

				return (ISiteResolver) new SiteResolver(settings.Site, UserAgent);
			});
		}

		/// <summary>
		/// The update timer starts before the first await, so update checks run even if
		/// initialization stalls. Polling starts only after the notifier exists, because
		/// PollingTimerTick writes to it.
		/// </summary>
		private async void InitializeContext()
		{
			components = new Container();

			notifyIcon = new NotifyIcon(components)
			{
				ContextMenuStrip = new ContextMenuStrip(),
				Icon = icon,
				Text = DefaultTooltip,
				Visible = true
			};

			notifyIcon.ContextMenuStrip.Opening += ContextMenuStripOnOpening;

			notifyIcon.DoubleClick += NotifyIconOnDoubleClick;

			updatingTimer = new Timer(components)
			{
				Interval = FirstUpdateCheckDelay
			};

			updatingTimer.Tick += UpdatingTimerOnTick;

			updatingTimer.Enabled = true;

			await InitializeNotifier();

			InitializePolling();
		}

		private async Task InitializeNotifier()
		{
			notifier = new PopupNotifier();
			notifier.ShowCloseButton = true;
			notifier.ShowGrip = false;
			notifier.HeaderColor = Color.BlueViolet;
			notifier.TitleColor = Color.Blue;
			notifier.ContentHoverColor = notifier.ContentColor;
			notifier.Disappear += NotifierDisappear;
			notifier.TitleFont = new Font("Courier New", 12, FontStyle.Bold);
			notifier.ContentFont = new Font("Courier New", 10);

			notifier.TitlePadding = new Padding(100, 3, 0, 3);
			notifier.ContentPadding = new Padding(10, 0, 0, 10);
			notifier.Delay = NotificationDelay;

			// Waiting for settings only decides the title. The notifier is otherwise configured
			// before this point.
			var settings = await settingsTask;

			if (settings != null)
			{
				notifier.TitleText = settings.Title;
			}

			components.Add(notifier);
		}

		/// <summary>
		/// Fires when the popup hides itself, which lets the next poll allow a new notice again.
		/// </summary>
		private void NotifierDisappear(object sender, EventArgs e)
		{
			isNotifying = false;
		}

		private async void InitializePolling()
		{
			var initSettings = await GetInitSettingsAsync();

			if (initSettings != null)
			{
				var resolver = await siteResolverTask;

				sitePoller = new SitePoller(resolver, UserAgent, initSettings.ClientId);

				unsubscribed = initSettings.Unsubscribed;

				pollingTimer = new Timer(components);

				// The server gives the interval in seconds. For example, 30 becomes 30000 ms.
				pollingTimer.Interval = initSettings.PollInterval*1000;

				pollingTimer.Tick += PollingTimerTick;

				pollingTimer.Enabled = true;
			}
		}

		private async void PollingTimerTick(object sender, EventArgs e)
		{
			// Disabled for the length of the await so a slow poll cannot overlap the next tick.
			// The finally-less re-enable at the end means an exception from Poll leaves polling
			// stopped.
			pollingTimer.Enabled = false; // stop confusion

			var request = new PollRequest
			{
				Unsubscribed = unsubscribed,
				AllowNotice = !isNotifying
			};

			var response = await sitePoller.Poll(request);

			if (response.Code == AppCodes.Ok)
			{
				var notice = response.Data;

				// Notices are dropped while unsubscribed, even if the server returns one.
				if (!string.IsNullOrWhiteSpace(notice) && !unsubscribed)
				{
					notifier.ContentText = notice;

					// The height grows 20 px per started 40 characters plus 40 px. For example,
					// 100 characters give (2 + 1) * 20 + 40 = 100.
					notifier.Size = new Size(notifier.Size.Width, (notifier.ContentText.Length/40 + 1)*20 + 40);

					// notifier manages self visibility

					notifier.Popup();

					isNotifying = true;
				}
			}

			pollingTimer.Enabled = true;
		}

		private async void UpdatingTimerOnTick(object sender, EventArgs eventArgs)
		{
			// Stopped while the check and any dialogs run, so ticks cannot stack up behind a modal
			// box.
			updatingTimer.Enabled = false;

			IUpdater updater = await updaterTask;

			UpdateState state = await updater.CheckUpdateAsync();

			if (state.IsAvailable)
			{
				if (DialogResult.Yes ==
				    MessageBox.Show(@"Доступна новая версия. Начать обновление?", @"Cactus", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
				{
					using (var updatingForm = new UpdatingForm(updater))
					{
						updatingForm.Icon = icon;

						updatingForm.ShowDialog();
					}
				}
			}

			// After the first check, which fires ten minutes after start, the timer switches to
			// the four-hour interval.
			updatingTimer.Interval = UpdateCheckInterval;

			updatingTimer.Enabled = true;
		}

		private async void NotifyIconOnDoubleClick(object sender, EventArgs eventArgs)
		{
			await ShowBrowserWindowAsync();
		}

		private async Task<BrowserForm> ShowBrowserWindowAsync()
		{
			var settings = await settingsTask;

			string siteRef = string.Empty;

			string formTitle = string.Empty;

			if (settings != null)
			{
				siteRef = settings.Ref;

				formTitle = settings.Title;
			}

			ISiteResolver resolver = await siteResolverTask;

			// A single form is reused. The closing handler clears this field so the next call
			// builds a new one.
			if (browserForm == null)
			{
				// CEF can be initialized only once per process, so later forms skip this block. A
				// failed start exits the application.
				if (!Cef.IsInitialized)
				{
					bool isCefInitialized = Cef.Initialize(new CefSettings
					{
						LogSeverity = LogSeverity.Disable,
						CefCommandLineArgs =
						{
							["enable-system-flash"] = "1"
						},
						UserAgent = UserAgent
					});

					if (!isCefInitialized)
					{
						logger.Error("Unable to initialize cef");

						MessageBox.Show(@"Приложение повреждено. Попробуйте переустановить.", @"Cactus", MessageBoxButtons.OK, MessageBoxIcon.Error);

						Application.Exit();

						return null;
					}
				}

				Image loadingImage = await loadingImageTask;

				browserForm = new BrowserForm(resolver, siteRef);

				browserForm.Text = formTitle;

				browserForm.Icon = icon;

				if (loadingImage != null)
				{
					browserForm.LoadingImage = loadingImage;
				}

				browserForm.FormClosing += BrowserFormOnFormClosing;

				browserForm.Show();
			}
			else
			{
				browserForm.Show();

				// Restores a minimized window by maximizing it before forcing it to the
				// foreground.
				if (browserForm.WindowState == FormWindowState.Minimized)
				{
					browserForm.WindowState = FormWindowState.Maximized;
				}

				NativeMethods.ForceForeground(browserForm.Handle);
			}

			return browserForm;
		}

		private void BrowserFormOnFormClosing(object sender, FormClosingEventArgs formClosingEventArgs)
		{
			browserForm = null;
		}

		private void ContextMenuStripOnOpening(object sender, CancelEventArgs args)
		{
			// The menu is rebuilt on every opening so the subscription item shows the current
			// state. Clearing first prevents items and Click handlers from piling up.
			args.Cancel = false;

			notifyIcon.ContextMenuStrip.Items.Clear();

			notifyIcon.ContextMenuStrip.Items.Add(Properties.Resources.OpenMenuItem).Click += OpenMenuItemOnClick;

			var subscriptionMenu = new ToolStripMenuItem(Properties.Resources.Notifications);

			string title = unsubscribed ? Properties.Resources.Subscribe : Properties.Resources.Unsubscribe;

			subscriptionMenu.DropDownItems.Add(title).Click += SubscriptionMenuItemClick;

			notifyIcon.ContextMenuStrip.Items.Add(subscriptionMenu);
			notifyIcon.ContextMenuStrip.Items.Add(@"-");
			notifyIcon.ContextMenuStrip.Items.Add(Properties.Resources.ExitMenuItem).Click += ExitMenuItemOnClick;
		}

		private void SubscriptionMenuItemClick(object sender, EventArgs e)
		{
			// The new value applies to the next poll request and to whether received notices are
			// shown.
			unsubscribed = !unsubscribed;
		}

		private async void OpenMenuItemOnClick(object sender, EventArgs e)
		{
			await ShowBrowserWindowAsync();
		}

		private void ExitMenuItemOnClick(object sender, EventArgs eventArgs)
		{
			Application.Exit();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Hides the tray icon first so it does not linger in the notification area after
				// exit.
				notifyIcon.Visible = false;

				browserForm?.Dispose();

				icon?.Dispose();

				// Disposes the timers, the notifier and the tray icon registered with this
				// container.
				components.Dispose();

				// Shuts CEF down only after the browser form has been disposed above.
				if (Cef.IsInitialized)
				{
					Cef.Shutdown();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Called for messages on the UI thread when this filter is installed. It consumes only the
		/// show-instance message and passes all others on.
		/// </summary>
		public bool PreFilterMessage(ref Message m)
		{
			if (m.Msg == WM_SHOWFIRSTINSTANCE)
			{
				ShowBrowserWindow();

				return true;
			}

			return false;
		}

		private void ShowBrowserWindow()
		{
			// Queues the work on the synchronization context captured at call time, so the form is
			// created and shown on that thread.
			Task.Factory.StartNew(async () =>
			{
				return await ShowBrowserWindowAsync();
			}, System.Threading.CancellationToken.None, TaskCreationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
		}

		internal static void ShowFirstInstance()
		{
			// Broadcasts to all top-level windows. Only a process that filters this registered
			// message reacts, by showing its browser window.
			NativeMethods.PostMessage((IntPtr) NativeMethods.HWND_BROADCAST, WM_SHOWFIRSTINSTANCE, IntPtr.Zero, IntPtr.Zero);
		}
	}
}

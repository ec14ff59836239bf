/*
 * Runs a CactusApplicationContext started with true against a TestSite that answers /client_ping
 * with a registration and every other path with a poll result carrying a notice. The test writes
 * settings.json beside the test binary, so the context finds the site, title and ref in it.
 * Private fields are read by reflection to see the timer, tray icon, notifier and browser window.
 * The tray menu is opened by calling OnOpening, and polls are forced by calling the timer's OnTick
 * instead of waiting for its interval.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Cactus.Tests
{
    public class ContextTests
    {
        /// <summary>
        /// Only instance fields declared on the object's own runtime type are found; a wrong name
        /// gives a null FieldInfo and GetValue throws.
        /// </summary>
        static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Items are read only after OnOpening has run, as when the user opens the tray menu.
        /// </summary>
        static ToolStripItemCollection OpenMenu(NotifyIcon icon)
        {
            TestSite.Call(icon.ContextMenuStrip, typeof(ToolStripDropDown), "OnOpening", new CancelEventArgs());
            return icon.ContextMenuStrip.Items;
        }

        [Fact]
        public void StartedSilentlyTheContextRegistersAndItsTrayMenuDrivesNotices()
        {
            TestSite.OnUiThread(() =>
            {
                using (var site = new TestSite(c => TestSite.Write(c, c.Request.Url.AbsolutePath == "/client_ping"
                    ? "{\"id\":3,\"poll\":60,\"unsubscribed\":false}" : "{\"poll\":\"ok\",\"notification\":\"Hi\"}")))
                {
                    // The file carries the site's freshly chosen port, so it is rewritten on every
                    // run.
                    File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.json"),
                        $"{{\"Site\":\"{site.Address}\",\"Title\":\"Test title\",\"Ref\":\"/start\"}}");
                    // With this context installed, awaits inside the application context resume on
                    // this UI thread, where WaitFor's DoEvents lets them run.
                    SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                    using (var context = new CactusApplicationContext(true))
                    {
                        TestSite.WaitFor(() => Field(context, "pollingTimer") != null);
                        var timer = Field(context, "pollingTimer");
                        // The registration answer's poll of 60 shows up as a 60000 ms interval.
                        Assert.Equal(60000, ((System.Windows.Forms.Timer)timer).Interval);
                        var icon = (NotifyIcon)Field(context, "notifyIcon");
                        var items = OpenMenu(icon);
                        // The empty text is the separator between the notices item and the exit
                        // item.
                        Assert.Equal(new[] { "Открыть", "Уведомления", "", "Выход" }, items.Cast<ToolStripItem>().Select(i => i.Text));
                        var subscription = ((ToolStripMenuItem)items[1]).DropDownItems[0];
                        Assert.Equal("Отписаться", subscription.Text);
                        // Clicking the first notices entry unsubscribes, and the next poll reports
                        // unsubscribed=True.
                        subscription.PerformClick();

                        TestSite.Call(timer, typeof(System.Windows.Forms.Timer), "OnTick", EventArgs.Empty);
                        TestSite.WaitFor(() => site.Requests.Contains("/client_polling?id=3&allowNotice=True&unsubscribed=True"));
                        // The server's answer still carries a notice, yet while unsubscribed the
                        // context does not start notifying.
                        Assert.False((bool)Field(context, "isNotifying"));
                        ((ToolStripMenuItem)OpenMenu(icon)[1]).DropDownItems[0].PerformClick();
                        TestSite.Call(timer, typeof(System.Windows.Forms.Timer), "OnTick", EventArgs.Empty);
                        TestSite.WaitFor(() => (bool)Field(context, "isNotifying"));
                        // The notice title comes from Title in settings.json.
                        Assert.Equal("Test title", ((Tulpep.NotificationWindow.PopupNotifier)Field(context, "notifier")).TitleText);

                        // The first tray item opens the browser window, titled from settings.json
                        // as well.
                        OpenMenu(icon)[0].PerformClick();
                        TestSite.WaitFor(() => Field(context, "browserForm") != null);
                        Assert.Equal("Test title", ((Form)Field(context, "browserForm")).Text);
                    }
                }
            });
        }
    }
}

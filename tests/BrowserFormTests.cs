/*
 * Opens a BrowserForm whose resolver points at an unused localhost port and moves through pages
 * with the CefSharp stub's address history. The test reaches the NavigationPanel's buttons through
 * the form's Controls and calls their protected OnClick by reflection. Each step waits with
 * TestSite.WaitFor, which pumps messages so the work the panel and form post back to the UI thread
 * can run.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CefSharp.WinForms;
using Cactus.Resolving;
using Xunit;

namespace Cactus.Tests
{
    public class BrowserFormTests
    {
        /// <summary>
        /// Buttons are found by their designer Name, so a renamed button gives null here and the
        /// reflective call throws.
        /// </summary>
        static void Click(Control panel, string button)
        {
            TestSite.Call(panel.Controls[button], typeof(Control), "OnClick", EventArgs.Empty);
        }

        [Fact]
        public void WindowOpensAtTheSiteAndTheBarMovesThroughHistory()
        {
            TestSite.OnUiThread(() =>
            {
                using (var form = new BrowserForm(new SiteResolver("http://localhost:1", "test"), "/home"))
                {
                    form.Show();
                    var browser = form.Controls.OfType<ChromiumWebBrowser>().Single();
                    var panel = form.Controls.OfType<NavigationPanel>().Single();
                    var back = (PictureBox)panel.Controls["buttonPrevious"];
                    var loading = form.Controls.OfType<PictureBox>().Single();
                    // The loading picture is hidden only after the stub's FrameLoadEnd, raised on
                    // another thread, has come back through BeginInvoke, so the wait has to pump
                    // messages for it.
                    TestSite.WaitFor(() => browser.Address == "http://localhost:1/home" && !loading.Visible);

                    browser.Load("http://localhost:1/page");
                    // The back button's image is captured before the wait, so the wait ends only
                    // once the panel has swapped that image after the second load.
                    var image = back.Image;
                    TestSite.WaitFor(() => back.Image != image);
                    Click(panel, "buttonPrevious");
                    TestSite.WaitFor(() => browser.Address == "http://localhost:1/home");
                    Assert.True(browser.CanGoForward);
                    Click(panel, "buttonNext");
                    TestSite.WaitFor(() => browser.Address == "http://localhost:1/page");
                    // After Forward the history is home, page at index 1, so loading home again
                    // gives home, page, home at index 2: back is possible and forward is not.
                    Click(panel, "buttonHome");
                    TestSite.WaitFor(() => browser.Address == "http://localhost:1/home");
                    Assert.False(browser.CanGoForward);
                    Assert.True(browser.CanGoBack);
                    form.Close();
                }
            });
        }
    }
}

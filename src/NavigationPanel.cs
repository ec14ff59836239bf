/*
 * Runs a four-button toolbar for a ChromiumWebBrowser: refresh, back, forward and home, each drawn
 * as a PictureBox whose image shows its state. initialize links the panel to a browser and a home
 * address and subscribes to FrameLoadEnd; until then every click handler sees a null browser and
 * does nothing. Each finished frame load refreshes the arrow images on the UI thread from
 * CanGoBack and CanGoForward, and the mouse handlers swap in hover and pressed images. Close
 * removes the subscription.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using CefSharp;
using CefSharp.WinForms;

namespace Cactus
{
    public partial class NavigationPanel : UserControl
    {
        #region Fields
        //-------------------------------------------------------------
        ChromiumWebBrowser browser;
        /// <summary>
        /// Address passed to Load by the Home button, set in initialize.
        /// </summary>
        string homeAddress;
        //-------------------------------------------------------------
        #endregion

        #region Methods
        //-------------------------------------------------------------
        public NavigationPanel()
        {
            InitializeComponent();
        }
        //-------------------------------------------------------------
        public void initialize(ChromiumWebBrowser browser, string homeAddress)
        {
            // Each call adds another FrameLoadEnd subscription and does not remove the one on an
            // earlier browser, so calling it twice makes UpdateButtonsState run twice per load.
            this.browser = browser;
            this.homeAddress = homeAddress;
            this.browser.FrameLoadEnd += this.BrowserFrameLoadEnd;
        }
        //-------------------------------------------------------------
        public void Close()
        {
            // Needs a prior initialize, because with browser still null this line throws. After it
            // runs, loads no longer update this panel's arrows.
            browser.FrameLoadEnd -= this.BrowserFrameLoadEnd;
        }
        //-------------------------------------------------------------
        public void BrowserFrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            // FrameLoadEnd can be raised off the UI thread, where the PictureBoxes must not be
            // touched. The check reads Parent, so the panel must already sit inside a parent
            // control when loads start.
            if (this.Parent.InvokeRequired)
            {
                // BeginInvoke queues the update and returns at once, so the browser's thread does
                // not wait on the UI thread.
                this.BeginInvoke((MethodInvoker) delegate() { this.UpdateButtonsState(); });
            }
            else
            {
                this.UpdateButtonsState();
            }
        }
        //-------------------------------------------------------------
        private void ButtonRefreshClick(object sender, EventArgs e)
        {
            if (this.browser != null)
            {
                // The true argument asks for a reload that ignores the cache.
                this.browser.Reload(true);
            }
        }
        //-------------------------------------------------------------
        private void ButtonPreviousClick(object sender, EventArgs e)
        {
            // CanGoBack is checked so that a click on the disabled arrow does nothing.
            if ((this.browser != null) && this.browser.CanGoBack)
            {
                this.browser.Back();
            }
        }
        //-------------------------------------------------------------
        private void ButtonNextClick(object sender, EventArgs e)
        {
            if ((this.browser != null) && this.browser.CanGoForward)
            {
                this.browser.Forward();
            }
        }
        //-------------------------------------------------------------
        private void ButtonHomeClick(object sender, EventArgs e)
        {
            if (this.browser != null)
            {
                this.browser.Load(this.homeAddress);
            }
        }
        //-------------------------------------------------------------
        private void UpdateButtonsState()
        {
            if (this.browser != null)
            {
                // Only the arrows depend on history; Refresh and Home are always usable, so their
                // images are left to the mouse handlers.
                if (this.browser.CanGoForward)
                {
                    this.buttonNext.Image = Properties.Resources.ArrowRightCommon;
                }
                else
                {
                    this.buttonNext.Image = Properties.Resources.ArrowRightDisabled;
                }

                if (this.browser.CanGoBack)
                {
                    this.buttonPrevious.Image = Properties.Resources.ArrowLeftCommon;
                }
                else
                {
                    this.buttonPrevious.Image = Properties.Resources.ArrowLeftDisabled;
                }
            }
        }
        //-------------------------------------------------------------
        private void ButtonRefreshMouseDown(object sender, MouseEventArgs e)
        {
            // MouseUp is wired to the MouseEnter handler, so releasing the button brings back the
            // hover image rather than the plain one.
            this.buttonRefresh.Image = Properties.Resources.RefreshPushed;
        }
        //-------------------------------------------------------------
        private void ButtonRefreshMouseEnter(object sender, EventArgs e)
        {
            this.buttonRefresh.Image = Properties.Resources.RefreshMouse;
        }
        //-------------------------------------------------------------
        private void ButtonRefreshMouseLeave(object sender, EventArgs e)
        {
            this.buttonRefresh.Image = Properties.Resources.RefreshCommon;
        }
        //-------------------------------------------------------------
        private void ButtonPreviousMouseDown(object sender, MouseEventArgs e)
        {
            // Hover and pressed images for an arrow are applied only while that direction is
            // available, so an unavailable arrow keeps its disabled image under the mouse.
            if ((this.browser != null) && this.browser.CanGoBack)
            {
                this.buttonPrevious.Image = Properties.Resources.ArrowLeftPushed;
            }
        }
        //-------------------------------------------------------------
        private void ButtonPreviousMouseEnter(object sender, EventArgs e)
        {
            if ((this.browser != null) && this.browser.CanGoBack)
            {
                this.buttonPrevious.Image = Properties.Resources.ArrowLeftMouse;
            }
        }
        //-------------------------------------------------------------
        private void ButtonPreviousMouseLeave(object sender, EventArgs e)
        {
            if ((this.browser != null) && this.browser.CanGoBack)
            {
                // Leaving restores the plain image only when back is available; otherwise whatever
                // UpdateButtonsState last set stays.
                this.buttonPrevious.Image = Properties.Resources.ArrowLeftCommon;
            }
        }
        //-------------------------------------------------------------
        private void ButtonNextMouseDown(object sender, MouseEventArgs e)
        {
            if ((this.browser != null) && this.browser.CanGoForward)
            {
                this.buttonNext.Image = Properties.Resources.ArrowRightPushed;
            }
        }
        //-------------------------------------------------------------
        private void ButtonNextMouseEnter(object sender, EventArgs e)
        {
            if ((this.browser != null) && this.browser.CanGoForward)
            {
                this.buttonNext.Image = Properties.Resources.ArrowRightMouse;
            }
        }
        //-------------------------------------------------------------
        private void ButtonNextMouseLeave(object sender, EventArgs e)
        {
            if ((this.browser != null) && this.browser.CanGoForward)
            {
                this.buttonNext.Image = Properties.Resources.ArrowRightCommon;
            }
        }
        //-------------------------------------------------------------
        private void ButtonHomeMouseDown(object sender, MouseEventArgs e)
        {
            // Home, like Refresh, has no disabled state, so its image changes on every mouse event
            // without a check.
            this.buttonHome.Image = Properties.Resources.HomePushed;
        }
        //-------------------------------------------------------------
        private void ButtonHomeMouseEnter(object sender, EventArgs e)
        {
            this.buttonHome.Image = Properties.Resources.HomeMouse;
        }
        //-------------------------------------------------------------
        private void ButtonHomeMouseLeave(object sender, EventArgs e)
        {
            this.buttonHome.Image = Properties.Resources.HomeCommon;
        }
        //-------------------------------------------------------------
        #endregion
    }
}

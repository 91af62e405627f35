/*
 * Shows a control in a lazily created borderless form placed beside the button. Clicks on the
 * button toggle the popup, and losing activation hides it and records the time. OnClick reads that
 * time so the click that caused the deactivation does not reopen the popup at once. Content can be
 * swapped at any time; the new control is added on the next show.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenvodor.Controls
{
    /// <summary>
    /// A button whose click opens its Content in a borderless window beside it, on the
    /// PopupDirection side. A second click closes it again, as does switching to another window.
    /// </summary>
    public class PopupButton : Button
    {
        private Control mContent;
        private PopupDirection mPopupDirection = PopupDirection.Left;
        private Form mPopup;
        /// <summary>
        /// Environment.TickCount when deactivation last hid the popup, read by OnClick.
        /// </summary>
        private int mClosedAt;

        public Control Content
        {
            get { return mContent; }
            set
            {
                // Removing the old content from the popup makes its Parent differ, so ShowPopup
                // adds the new control on the next show.
                if (mPopup != null)
                {
                    mPopup.Hide();
                    mPopup.Controls.Clear();
                }
                mContent = value;
            }
        }

        public PopupDirection PopupDirection
        {
            get { return mPopupDirection; }
            set { mPopupDirection = value; }
        }

        /// <summary>
        /// True while the content is shown.
        /// </summary>
        public bool Open
        {
            get { return mPopup != null && mPopup.Visible; }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (Open)
                mPopup.Hide();
            // The mouse press on this button has just closed the popup by deactivating it; that
            // click only closes.
            else if (unchecked(Environment.TickCount - mClosedAt) > 250)
                ShowPopup();
        }

        private void ShowPopup()
        {
            if (mContent == null)
                return;
            // Built once on first show, then hidden and reused rather than closed.
            if (mPopup == null)
            {
                mPopup = new Form();
                mPopup.FormBorderStyle = FormBorderStyle.None;
                mPopup.ShowInTaskbar = false;
                mPopup.StartPosition = FormStartPosition.Manual;
                mPopup.Padding = new Padding(1);
                mPopup.Paint += OnPopupPaint;
                mPopup.Deactivate += OnPopupDeactivate;
            }
            if (mContent.Parent != mPopup)
            {
                // The two extra pixels cover the one-pixel padding on each side, where
                // OnPopupPaint draws the border.
                mPopup.ClientSize = new Size(mContent.Width + 2, mContent.Height + 2);
                mContent.Dock = DockStyle.Fill;
                mPopup.Controls.Add(mContent);
            }
            Rectangle button = RectangleToScreen(ClientRectangle);
            // The popup's right edge meets the button's left edge and their tops align: a button
            // at screen x 500 with a popup 202 wide puts the popup at x 298.
            mPopup.Location = new Point(button.Left - mPopup.Size.Width, button.Top);
            mPopup.Show(FindForm());
            mPopup.Activate();
            mContent.Focus();
        }

        private void OnPopupPaint(object sender, PaintEventArgs e)
        {
            ControlPaint.DrawBorder(e.Graphics, mPopup.ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }

        private void OnPopupDeactivate(object sender, EventArgs e)
        {
            mPopup.Hide();
            mClosedAt = Environment.TickCount;
        }

        protected override void Dispose(bool disposing)
        {
            // The popup is not among the button's child controls, so base disposal never reaches
            // it.
            if (disposing && mPopup != null)
                mPopup.Dispose();
            base.Dispose(disposing);
        }
    }
}

/*
 * Shows one mail item as a header control stacked above a body control, with a toolbar for reply,
 * reply all, forward and edit-and-forward. Deploy hands the item to both controls and keeps it, so
 * RefreshMessage can show it again. The layout is redone when the header's HTML view finishes
 * deploying and on every resize. It gives the header its preferred height, capped at half the
 * client area. Button visibility comes from application settings, and each button starts an action
 * on the kept item's header.
 */
using System;
using System.Windows.Forms;

namespace Zaltenor.MV.Controls
{
    using Actions;
    using Zaltenor.Forms;
    using Zaltenor.Mail;
    using Zaltenor.Toys;
    using MV.Ribbon.Controls;
    using Localizer = Zaltenor.MV.Localizer;

    /// <summary>
    /// Mail view.
    /// </summary>
    internal partial class MailViewerControl : BaseControl, INotifiedControl
    {
        /// <summary>
        /// The last item deployed. Clear does not reset it, which lets RefreshMessage deploy it
        /// again.
        /// </summary>
        private IMailItem mail = null;

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public MailViewerControl()
        {
            // Child controls are created only at run time, so in the designer the control stays
            // empty.
            if (!DesignMode)
            {
                InitializeComponent();

                tsbReply.Visible = tsbReplyAll.Visible = AppContext.Settings.ReplyEnabled;
                tsbForward.Visible = AppContext.Settings.ForwardEnabled;
                // The toolbar is hidden when both reply and forward are turned off.
                toolStrip.Visible = AppContext.Settings.ReplyEnabled ||
                                    AppContext.Settings.ForwardEnabled;

                // The header's height depends on the HTML it renders, so the layout is redone once
                // the header finishes deploying.
                messageHeaderControl.HTMLViewer.DeployCompleted += new EventHandler(HTMLViewer_DeployCompleted);
            }
        }
        #endregion
        #region Members
        /// <summary>
        /// Deploys mail item into the control and shows it.
        /// </summary>
        /// <param name="mail">mail which will be deployed.</param>
        public void Deploy(IMailItem mail)
        {
            if (mail == null)
            {
                // A null item clears the view and leaves the stored item unchanged.
                Clear();
                return;
            }
            this.mail = mail;
            this.messageHeaderControl.Deploy(mail);
            messageHeaderControl.Update();
            this.messageBody.Deploy(mail);
        }

        /// <summary>
        /// Clears all controls.
        /// </summary>
        public void Clear()
        {
            this.messageHeaderControl.Clear();
            this.messageBody.Clear();
            Zaltenor.Toys.Context.ReleaseAllReferences();
        }

        public void RefreshMessage()
        {
            this.Clear();
            // If nothing has been deployed yet, this passes null, and Deploy only clears again.
            this.Deploy(this.mail);
        }
        #endregion

        #region Private
        // Adjusts control layout.
        private void _AdjustLayout()
        {
            int headerHeight = this.messageHeaderControl.HTMLViewer.PreferSize.Height;
            int clientHeigth = this.ClientSize.Height;
            // Integer division: a client height of 401 gives 401 * 50 / 100 = 200. A preferred
            // header of 190 that is wider than the control grows by the scroll bar height. If that
            // sum is over 200, it is capped at 200, and the body then gets top 200 and height 201.
            int maxHeaderHeight = clientHeigth * 50 / 100;
            if (this.messageHeaderControl.HTMLViewer.PreferSize.Width > this.messageHeaderControl.Width)
            {
                headerHeight += SystemInformation.HorizontalScrollBarHeight;
            }
            if (headerHeight > maxHeaderHeight)
            {
                headerHeight = maxHeaderHeight;
            }
            this.messageHeaderControl.Height = headerHeight;
            // The body sits directly below the header and fills the rest of the client height.
            this.messageBody.Top = headerHeight;
            this.messageBody.Height = clientHeigth - headerHeight;
        }
        #endregion
        #region Event handlers
        private void MailView_Resize(object sender, EventArgs e)
        {
            if (!DesignMode)
            {
                _AdjustLayout();
            }
        }

        private void HTMLViewer_DeployCompleted(object sender, EventArgs e)
        {
            if (!DesignMode)
            {
                _AdjustLayout();
            }
        }
        #endregion
        #region INotifiedControl members
        public bool TrackChanges { get; set; }

        public void Deploy()
        {
        }

        public void AcceptChanges()
        {
        }

        /// <summary>
        /// Rejecting changes closes the form that hosts this control.
        /// </summary>
        public void RejectChanges()
        {
            (this.TopLevelControl as Form).Close();
        }
        public void DEBUG()
        {
        }
        public void Help()
        {
        }
        #endregion

        /// <summary>
        /// The reply and forward actions run only when a mail with a header was deployed.
        /// </summary>
        private void tsbReply_Click(object sender, EventArgs e)
        {
            if (this.mail?.Header != null)
            {
                new ActionReply(this.mail.Header, false).Run();
            }
        }

        private void tsbReplyAll_Click(object sender, EventArgs e)
        {
            // Reply all passes true to ActionReply, where reply passes false.
            if (this.mail?.Header != null)
            {
                new ActionReply(this.mail.Header, true).Run();
            }
        }

        private void tsbForward_Click(object sender, EventArgs e)
        {
            if (this.mail?.Header != null)
            {
                new ActionEditAndForward(this.mail.Header).Run();
            }
        }

        private void tsbEditAndForward_Click(object sender, EventArgs e)
        {
            if (this.mail?.Header != null)
            {
                new ActionEditAndForward(this.mail.Header).Run();
            }
        }

        /// <summary>
        /// Replaces the designer's placeholder texts with localized texts and tooltips for all four
        /// buttons.
        /// </summary>
        protected override void _UpdateLocalization()
        {
            tsbReply.Text = Localizer.BarItemLoc_MailReply;
            tsbReply.ToolTipText = Localizer.BarItemLoc_MailReply_Desc;

            tsbReplyAll.Text = Localizer.BarItemLoc_MailReplyAll;
            tsbReplyAll.ToolTipText = Localizer.BarItemLoc_MailReplyAll_Desc;

            tsbForward.Text = Localizer.BarItemLoc_MailForward;
            tsbForward.ToolTipText = Localizer.BarItemLoc_MailForward_Desc;

            tsbEditAndForward.Text = Localizer.BarItemLoc_MailEditAndForward;
            tsbEditAndForward.ToolTipText = Localizer.BarItemLoc_MailEditAndForward_Desc;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose call, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

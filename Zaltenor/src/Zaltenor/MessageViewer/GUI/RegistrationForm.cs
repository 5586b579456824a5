/*
 * Runs the license dialog: the user enters a key to activate, releases the current license, sets
 * up an activation proxy or follows a buy link, all through the static LicManager. Load sets the
 * localized captions and then calls RegistrationUpdate. The activate and release handlers also end
 * with it, even after an error, so the controls are redrawn from LicManager's state rather than
 * from what was typed. Manual activation adds a machine key to the activation call. Each refresh
 * then raises the static LicenseChanged event for its subscribers.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

using Zaltenor.MessageViewer.License;
using Zaltenor.Toys;
using MV = Zaltenor.MV;
using LP = Zaltenor.LP;

namespace Zaltenor.MessageViewer.GUI
{
    internal class RegistrationForm : DevExpress.XtraEditors.XtraForm
    {
        public delegate void LicenseChangeHandler(object sender, EventArgs args );
        /// <summary>
        /// Static, so handlers stay attached across form instances until their owners remove them;
        /// it is raised on every RegistrationUpdate, not only when the state really changed.
        /// </summary>
        public static event LicenseChangeHandler LicenseChanged;

        /// <summary>
        /// Set to the trimmed key text on each Activate click and exposed through RegistrationKey;
        /// null until the first click.
        /// </summary>
        private String _reg_key;

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.SimpleButton _bt_registration;
        private DevExpress.XtraEditors.TextEdit _key_edit;
        private DevExpress.XtraEditors.LabelControl _lb_caption;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraEditors.SimpleButton simpleButtonRelease;
        private LinkLabel linkLabelBuy;
        private DevExpress.XtraEditors.CheckEdit checkEditManualActivation;
        private DevExpress.XtraEditors.LabelControl labelControlMachineKey;
        private DevExpress.XtraEditors.TextEdit textEditPcKey;
        private DevExpress.XtraEditors.LabelControl labelControlMachineId;
        private DevExpress.XtraEditors.TextEdit textEditPcId;

        public String RegistrationKey
        {
            get { return _reg_key; }
        }
        private MarqueeProgressBarControl progress;
        private DevExpress.XtraEditors.GroupControl groupControl2;
        private DevExpress.XtraEditors.LabelControl label1;
        private DevExpress.XtraEditors.SimpleButton simpleButtonProxy;
        private LinkLabel linkLabelMail;

        public RegistrationForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds every control from LicManager. Example: License 0 with manual off enables
        /// Release, disables Activate, makes both key boxes read-only and hides the buy link; any
        /// other License value reverses each of these.
        /// </summary>
        private void RegistrationUpdate()
        {
            var manual = LicManager.ManualActivation;
            var pcKey = LicManager.PcKey;

            checkEditManualActivation.Checked = manual;
            textEditPcKey.Properties.ReadOnly = !manual;

            textEditPcKey.Visible = manual;
            textEditPcId.Visible = manual;
            labelControlMachineId.Visible = manual;
            labelControlMachineKey.Visible = manual;

            Int32 days_left = LicManager.DaysLeft;
            
            // Release is offered only for License 0 and only when the license was not manually
            // activated.
            simpleButtonRelease.Enabled = (0 == (Int32)LicManager.License) && !manual;

            _bt_registration.Enabled = (0 != (Int32)LicManager.License) || manual;

            _key_edit.Properties.ReadOnly = ((Int32)0 == (Int32)LicManager.License) && !manual;
            // Replaces the ReadOnly set above: the machine key box is editable whenever License is
            // nonzero or manual is on, even while it is hidden.
            textEditPcKey.Properties.ReadOnly = ((Int32)0 == (Int32)LicManager.License) && !manual;
            
            linkLabelBuy.Visible = (0 != (Int32)LicManager.License);
            textEditPcId.Text = LicManager.PcId;

            // License 0 shows the stored serial and machine key, hides the manual checkbox and
            // clears the group caption.
            if ((Int32)0 == (Int32)LicManager.License)
            {
                _key_edit.Text = LicManager.SerialKey;
                textEditPcKey.Text = LicManager.PcKey;
                label1.Text = MV.Localizer.Action_Registration_Success;

                checkEditManualActivation.Visible = false;
                groupControl2.Text = "";
            }
            else
            {
                // Otherwise the key box is refilled with the key saved by the last successful
                // activation, and the machine key is cleared.
                _key_edit.Text = MV.AppContext.Settings.ActivationKey;
                textEditPcKey.Text = "";
                checkEditManualActivation.Visible = true;


                // Expired shows the evaluation message; any other nonzero state shows the trial
                // text with the days left.
                if (LicType.Expired == LicManager.License)
                {
                    label1.Text = String.Format(LP.Localizer.LP_Form_Evaluation_Message2_1, "PSTViewer lite 24");
                }
                else
                {
                    label1.Text = MV.Localizer.Form_About_LicTrial + ": " + Convert.ToString(days_left);
                }
                groupControl2.Text =
                    String.Format(MV.Localizer.BarItemLoc_Registration_Desc, "PSTViewer lite 24");

            }

            // The null check keeps the raise from failing when nobody has subscribed.
            if (LicenseChanged != null)
                LicenseChanged(this, new EventArgs());
        }
        private void simpleButton1_Click(object sender, EventArgs e)
        {
            // Closing always reports Cancel, whatever the activation outcome was.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void simpleButtonRelease_Click(object sender, EventArgs e)
        {
            // Only a No answer stops the release; any other result goes on.
            if (NotifyBox.ShowQuestion(LP.Localizer.LP_Form_Registration_ReleaseLicenseSure, LP.Localizer.LP_Form_Registration_ReleaseLicense, MessageBoxButtons.YesNo) == DialogResult.No)
                return;

            progress.Show();
            progress.Refresh();
            // Pumps pending messages so the marquee paints before the blocking call runs on the UI
            // thread.
            Application.DoEvents();

            try
            {
                LicManager.Deactivate();
            }
            catch (Exception ex)
            {
                // The error is shown with the full exception text, and the form is still hidden
                // and refreshed below.
                NotifyBox.ShowError("License can not be released due to: \n" + ex.ToString(), "Release License Error");
            }

            progress.Hide();
            RegistrationUpdate();
        }
        private void linkLabelBuy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The buy page opens only when UpdateOldLicense returns false.
            if (!LicManager.UpdateOldLicense())
            {
                LicManager.OpenBuyNowURL();
            }
        }

        private void RegistrationForm_Load(object sender, EventArgs e)
        {
            this.Text = MV.Localizer.BarItemLoc_Registration;

            groupControl2.Text = string.Format(MV.Localizer.BarItemLoc_Registration_Desc, Application.ProductName);

            _lb_caption.Text = LP.Localizer.LP_Form_Registration_SerialKey;
            simpleButtonRelease.Text = LP.Localizer.LP_Form_Registration_ReleaseLicense;
            simpleButtonProxy.Text = LP.Localizer.LP_Form_Registration_SetupProxy;
            _bt_registration.Text = Localizer.Enter;
            simpleButton1.Text = Localizer.Close;
            
            linkLabelBuy.Text = LP.Localizer.LP_Form_Evaluation_BuyLink;

            // Both branches of RegistrationUpdate set the group caption, so the product-name
            // caption above is replaced here.
            RegistrationUpdate();
        }

        /// <summary>
        /// Changes only what is shown; ManualActivation is stored in LicManager only after a
        /// successful activation.
        /// </summary>
        private void checkEditManualActivation_CheckedChanged(object sender, EventArgs e)
        {
            var manual = checkEditManualActivation.Checked;

            textEditPcKey.Properties.ReadOnly = !manual;
            textEditPcKey.Visible = manual;
            textEditPcId.Visible = manual;
            labelControlMachineId.Visible = manual;
            labelControlMachineKey.Visible = manual;
        }

        private void _bt_registration_Click(object sender, EventArgs e)
        {
            // A key longer than 200 characters is cut; for example, 250 characters leave the first
            // 199.
            if (_key_edit.Text.Length > 200)
                _key_edit.Text = _key_edit.Text.Substring(0, 199);

            _reg_key = _key_edit.Text.Trim();

            progress.Show();
            progress.Refresh();
            Application.DoEvents();

            try
            {
                // The Log instance wraps the activation in a named scope that ends when the using
                // block exits, including on exceptions.
                using (Log __ = new Log("License registration"))
                {
                    bool activated = false;
                    bool manual = checkEditManualActivation.Checked;

                    // Manual mode also passes the typed machine key; otherwise only the key is
                    // sent.
                    if (manual)
                        activated = LicManager.Activate(_key_edit.Text, textEditPcKey.Text);
                    else
                        activated = LicManager.Activate(_key_edit.Text);

                    // A false result changes no settings and shows no message; the refresh below
                    // shows the unchanged state.
                    if (activated)
                    {
                        LicManager.ManualActivation = manual;
                        MV.AppContext.Settings.ActivationKey = _key_edit.Text;
                    }
                }
            }
            catch (Exception ex)
            {
                NotifyBox.ShowError("License code can not be activated due to: \n" + ex.ToString(),
                      "Activation Error");
            }

            progress.Hide();
            RegistrationUpdate();
        }

        private void simpleButtonProxy_Click(object sender, EventArgs e)
        {
            // On OK the four proxy fields are copied into the settings; any other result leaves
            // them unchanged.
            SetupProxyDialog dlg = new SetupProxyDialog();
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                MV.AppContext.Settings.ActivationProxyEnabled = dlg.checkEditUseProxy.Checked;
                MV.AppContext.Settings.ActivationProxyHost = dlg.textEditProxyServer.Text;
                MV.AppContext.Settings.ActivationProxyUser = dlg.textEditProxyUser.Text;
                MV.AppContext.Settings.ActivationProxyPassword = dlg.textEditProxyPassword.Text;
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose call, not when the
            // object is finalized.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegistrationForm));
            this._bt_registration = new DevExpress.XtraEditors.SimpleButton();
            this._key_edit = new DevExpress.XtraEditors.TextEdit();
            this._lb_caption = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonRelease = new DevExpress.XtraEditors.SimpleButton();
            this.linkLabelBuy = new System.Windows.Forms.LinkLabel();
            this.checkEditManualActivation = new DevExpress.XtraEditors.CheckEdit();
            this.labelControlMachineKey = new DevExpress.XtraEditors.LabelControl();
            this.textEditPcKey = new DevExpress.XtraEditors.TextEdit();
            this.labelControlMachineId = new DevExpress.XtraEditors.LabelControl();
            this.textEditPcId = new DevExpress.XtraEditors.TextEdit();
            this.progress = new DevExpress.XtraEditors.MarqueeProgressBarControl();
            this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
            this.linkLabelMail = new System.Windows.Forms.LinkLabel();
            this.simpleButtonProxy = new DevExpress.XtraEditors.SimpleButton();
            this.label1 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this._key_edit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditManualActivation.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditPcKey.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditPcId.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).BeginInit();
            this.groupControl2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _bt_registration
            // 
            this._bt_registration.Location = new System.Drawing.Point(363, 210);
            this._bt_registration.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._bt_registration.Name = "_bt_registration";
            this._bt_registration.Size = new System.Drawing.Size(157, 28);
            this._bt_registration.TabIndex = 1;
            this._bt_registration.Text = "Activate";
            this._bt_registration.Click += new System.EventHandler(this._bt_registration_Click);
            // 
            // _key_edit
            // 
            this._key_edit.Location = new System.Drawing.Point(157, 172);
            this._key_edit.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._key_edit.Name = "_key_edit";
            this._key_edit.Size = new System.Drawing.Size(363, 22);
            this._key_edit.TabIndex = 0;
            // 
            // _lb_caption
            // 
            this._lb_caption.Location = new System.Drawing.Point(10, 176);
            this._lb_caption.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._lb_caption.Name = "_lb_caption";
            this._lb_caption.Size = new System.Drawing.Size(91, 16);
            this._lb_caption.TabIndex = 2;
            this._lb_caption.Text = "Registration key";
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.Image = global::Zaltenor.MV.Properties.Resources._505_key;
            this.labelControl2.Appearance.Options.UseImage = true;
            this.labelControl2.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.labelControl2.Location = new System.Drawing.Point(17, 43);
            this.labelControl2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(37, 39);
            this.labelControl2.TabIndex = 4;
            // 
            // simpleButton1
            // 
            this.simpleButton1.Location = new System.Drawing.Point(426, 409);
            this.simpleButton1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new System.Drawing.Size(128, 28);
            this.simpleButton1.TabIndex = 5;
            this.simpleButton1.Text = "Close";
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // simpleButtonRelease
            // 
            this.simpleButtonRelease.Location = new System.Drawing.Point(31, 210);
            this.simpleButtonRelease.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.simpleButtonRelease.Name = "simpleButtonRelease";
            this.simpleButtonRelease.Size = new System.Drawing.Size(157, 28);
            this.simpleButtonRelease.TabIndex = 6;
            this.simpleButtonRelease.Text = "Release License";
            this.simpleButtonRelease.Click += new System.EventHandler(this.simpleButtonRelease_Click);
            // 
            // linkLabelBuy
            // 
            this.linkLabelBuy.AutoSize = true;
            this.linkLabelBuy.Location = new System.Drawing.Point(8, 142);
            this.linkLabelBuy.Name = "linkLabelBuy";
            this.linkLabelBuy.Size = new System.Drawing.Size(300, 16);
            this.linkLabelBuy.TabIndex = 9;
            this.linkLabelBuy.TabStop = true;
            this.linkLabelBuy.Text = "Click here if you want to buy the product right now.";
            this.linkLabelBuy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelBuy_LinkClicked);
            // 
            // checkEditManualActivation
            // 
            this.checkEditManualActivation.Location = new System.Drawing.Point(117, 247);
            this.checkEditManualActivation.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.checkEditManualActivation.Name = "checkEditManualActivation";
            this.checkEditManualActivation.Properties.Caption = "Manual Activation";
            this.checkEditManualActivation.Size = new System.Drawing.Size(405, 20);
            this.checkEditManualActivation.TabIndex = 19;
            this.checkEditManualActivation.CheckedChanged += new System.EventHandler(this.checkEditManualActivation_CheckedChanged);
            // 
            // labelControlMachineKey
            // 
            this.labelControlMachineKey.Location = new System.Drawing.Point(21, 316);
            this.labelControlMachineKey.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControlMachineKey.Name = "labelControlMachineKey";
            this.labelControlMachineKey.Size = new System.Drawing.Size(70, 16);
            this.labelControlMachineKey.TabIndex = 18;
            this.labelControlMachineKey.Text = "Machine key";
            // 
            // textEditPcKey
            // 
            this.textEditPcKey.Location = new System.Drawing.Point(119, 313);
            this.textEditPcKey.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textEditPcKey.Name = "textEditPcKey";
            this.textEditPcKey.Size = new System.Drawing.Size(402, 22);
            this.textEditPcKey.TabIndex = 17;
            // 
            // labelControlMachineId
            // 
            this.labelControlMachineId.Location = new System.Drawing.Point(21, 284);
            this.labelControlMachineId.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControlMachineId.Name = "labelControlMachineId";
            this.labelControlMachineId.Size = new System.Drawing.Size(64, 16);
            this.labelControlMachineId.TabIndex = 16;
            this.labelControlMachineId.Text = "Licensed to";
            // 
            // textEditPcId
            // 
            this.textEditPcId.Location = new System.Drawing.Point(119, 281);
            this.textEditPcId.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textEditPcId.Name = "textEditPcId";
            this.textEditPcId.Properties.ReadOnly = true;
            this.textEditPcId.Size = new System.Drawing.Size(402, 22);
            this.textEditPcId.TabIndex = 15;
            // 
            // progress
            // 
            this.progress.EditValue = 0;
            this.progress.Location = new System.Drawing.Point(119, 350);
            this.progress.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.progress.Name = "progress";
            this.progress.Size = new System.Drawing.Size(402, 22);
            this.progress.TabIndex = 14;
            this.progress.Visible = false;
            // 
            // groupControl2
            // 
            this.groupControl2.Controls.Add(this.linkLabelMail);
            this.groupControl2.Controls.Add(this.simpleButtonProxy);
            this.groupControl2.Controls.Add(this.label1);
            this.groupControl2.Controls.Add(this.labelControl2);
            this.groupControl2.Controls.Add(this.checkEditManualActivation);
            this.groupControl2.Controls.Add(this.labelControlMachineKey);
            this.groupControl2.Controls.Add(this.linkLabelBuy);
            this.groupControl2.Controls.Add(this.textEditPcKey);
            this.groupControl2.Controls.Add(this._key_edit);
            this.groupControl2.Controls.Add(this.labelControlMachineId);
            this.groupControl2.Controls.Add(this._bt_registration);
            this.groupControl2.Controls.Add(this.textEditPcId);
            this.groupControl2.Controls.Add(this._lb_caption);
            this.groupControl2.Controls.Add(this.progress);
            this.groupControl2.Controls.Add(this.simpleButtonRelease);
            this.groupControl2.Location = new System.Drawing.Point(14, 15);
            this.groupControl2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupControl2.Name = "groupControl2";
            this.groupControl2.Size = new System.Drawing.Size(540, 386);
            this.groupControl2.TabIndex = 42;
            this.groupControl2.Text = "Please enter the registration key to activate the application";
            // 
            // linkLabelMail
            // 
            this.linkLabelMail.Location = new System.Drawing.Point(100, 116);
            this.linkLabelMail.Name = "linkLabelMail";
            this.linkLabelMail.Size = new System.Drawing.Size(330, 22);
            this.linkLabelMail.TabIndex = 22;
            this.linkLabelMail.TabStop = true;
            this.linkLabelMail.Text = "support@vendor.example";
            // 
            // simpleButtonProxy
            // 
            this.simpleButtonProxy.Location = new System.Drawing.Point(197, 210);
            this.simpleButtonProxy.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.simpleButtonProxy.Name = "simpleButtonProxy";
            this.simpleButtonProxy.Size = new System.Drawing.Size(157, 28);
            this.simpleButtonProxy.TabIndex = 21;
            this.simpleButtonProxy.Text = "Setup Proxy";
            this.simpleButtonProxy.Click += new System.EventHandler(this.simpleButtonProxy_Click);
            // 
            // label1
            // 
            this.label1.Appearance.Options.UseTextOptions = true;
            this.label1.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.label1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.label1.Location = new System.Drawing.Point(106, 34);
            this.label1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(412, 71);
            this.label1.TabIndex = 20;
            // 
            // RegistrationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(554, 450);
            this.Controls.Add(this.groupControl2);
            this.Controls.Add(this.simpleButton1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("RegistrationForm.IconOptions.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RegistrationForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "RegistrationForm";
            this.Load += new System.EventHandler(this.RegistrationForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this._key_edit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditManualActivation.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditPcKey.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditPcId.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.progress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).EndInit();
            this.groupControl2.ResumeLayout(false);
            this.groupControl2.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}

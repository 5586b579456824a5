/*
 * Shows the application's license state and lets the user activate or deactivate it through
 * LicManager. Activation is either online with a serial key or manual with a product key. Load
 * sets the localized captions and then calls RegistrationUpdate. The Apply and Deactivate buttons
 * both show a marquee, call LicManager, report any exception in a message box, and then hide the
 * marquee and call RegistrationUpdate again. Every refresh rereads LicManager and raises the
 * static LicenseChanged event. The Proxy button only stores proxy settings in AppContext.Settings.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Zaltenor.MV;
using MessageViewer.License;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace MessageViewer.GUI
{
	public class RegistrationForm : DevExpress.XtraEditors.XtraForm
	{
		public delegate void LicenseChangeHandler(object sender, EventArgs args);
		/// <summary>
		/// Static backing delegate shared by every instance of the form, so handlers stay attached
		/// after a form is closed until they are removed.
		/// </summary>
		private static LicenseChangeHandler _LicenseChangeHandler;

		/// <summary>
		/// Trimmed serial captured on the latest Apply click and exposed through RegistrationKey;
		/// it stays null until Apply is pressed.
		/// </summary>
		private string _reg_key;
		private System.ComponentModel.IContainer components;
		private DevExpress.XtraEditors.SimpleButton _bt_registration;
		private DevExpress.XtraEditors.TextEdit _key_edit;
		private DevExpress.XtraEditors.LabelControl _lb_caption;
		private DevExpress.XtraEditors.LabelControl labelControl2;
		private DevExpress.XtraEditors.SimpleButton simpleButton1;
		private DevExpress.XtraEditors.SimpleButton simpleButtonRelease;
		private System.Windows.Forms.LinkLabel linkLabelBuy;
		private DevExpress.XtraEditors.CheckEdit checkEditManualActivation;
		private DevExpress.XtraEditors.LabelControl labelControlMachineKey;
		private DevExpress.XtraEditors.TextEdit textEditPcKey;
		private DevExpress.XtraEditors.LabelControl labelControlMachineId;
		private DevExpress.XtraEditors.TextEdit textEditPcId;
		private MarqueeProgressBarControl progress;
		private GroupControl groupControl2;
		private LabelControl label1;
        private SimpleButton simpleButtonProxy;

		/// <summary>
		/// occurs whenever the license state shown in the form is refreshed
		/// </summary>
		public static event LicenseChangeHandler LicenseChanged
		{
			// Lock-free subscribe. The handler is combined with a snapshot, and CompareExchange
			// publishes the result only if the field still holds that snapshot. It returns what it
			// found, so the loop retries whenever another thread changed the field in between.
			add
			{
				LicenseChangeHandler handler = RegistrationForm._LicenseChangeHandler;
				LicenseChangeHandler comparand;
				do
				{
					comparand = handler;
					LicenseChangeHandler combined = (LicenseChangeHandler) Delegate.Combine(comparand, value);
					handler = Interlocked.CompareExchange(ref RegistrationForm._LicenseChangeHandler, combined, comparand);
				}
				while (handler != comparand);
			}
			// Same retry loop for unsubscribe. Delegate.Remove yields null once the last handler
			// is gone, so the null check in RegistrationUpdate then skips raising.
			remove
			{
				LicenseChangeHandler handler = RegistrationForm._LicenseChangeHandler;
				LicenseChangeHandler comparand;
				do
				{
					comparand = handler;
					LicenseChangeHandler removed = (LicenseChangeHandler) Delegate.Remove(comparand, value);
					handler = Interlocked.CompareExchange(ref RegistrationForm._LicenseChangeHandler, removed, comparand);
				}
				while (handler != comparand);
			}
		}

		public RegistrationForm()
		{
			
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public string RegistrationKey
		{
			get { return _reg_key; }
		}

		/// <summary>
		/// Rebuilds every control from LicManager. The read-only and enabled rules at the end win
		/// over the earlier ones. For example, a Permanent license with manual off enables Release,
		/// disables Apply, makes both key boxes read-only and hides the buy link. Turning manual on
		/// re-enables Apply even for Permanent.
		/// </summary>
		private void RegistrationUpdate()
		{
			bool manual = LicManager.ManualActivation;
			string pckey = LicManager.PcKey;
			checkEditManualActivation.Checked = manual;
			textEditPcKey.Properties.ReadOnly = !manual;
			textEditPcKey.Visible = manual;
			textEditPcId.Visible = manual;
			labelControlMachineId.Visible = manual;
			labelControlMachineKey.Visible = manual;
			int daysleft = LicManager.DaysLeft;
			simpleButtonRelease.Enabled = (LicManager.License == LicType.Permanent) && !manual;
			_bt_registration.Enabled = (LicManager.License != LicType.Permanent) || manual;
			_key_edit.Properties.ReadOnly = (LicManager.License == LicType.Permanent) && !manual;
			textEditPcKey.Properties.ReadOnly = (LicManager.License == LicType.Permanent) && !manual;
			linkLabelBuy.Visible = !(LicManager.License == LicType.Permanent);
			textEditPcId.Text = LicManager.PcId;
			if (LicManager.License == LicType.Permanent)
			{
				_key_edit.Text = LicManager.SerialKey;
				textEditPcKey.Text = LicManager.PcKey;
				label1.Text = Localizer.Action_Registration_Success;
				checkEditManualActivation.Visible = false;
			}
			else 
			{
				_key_edit.Text = String.Empty;
				textEditPcKey.Text = String.Empty;
				checkEditManualActivation.Visible = true;
				// Expired shows the evaluation message. Otherwise the trial caption is followed by
				// the remaining days on a new line, e.g. "...\n14" when DaysLeft is 14.
				if (LicType.Expired == LicManager.License)
                    label1.Text = Zaltenor.LP.Localizer.LP_Form_Evaluation_Message2;
				else label1.Text = Localizer.Form_About_LicTrial + "\n" 
						+ Convert.ToString(daysleft);
			}
			// Raised after every refresh, including on load and after failed attempts, so
			// subscribers can be called when nothing changed.
			if (_LicenseChangeHandler != null)
				_LicenseChangeHandler(this, new EventArgs());
		}

		private void simpleButton1_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Show, Refresh and DoEvents let the marquee paint before Deactivate blocks the UI thread.
		/// RegistrationUpdate runs whether or not it throws.
		/// </summary>
		private void simpleButtonRelease_Click(object sender, EventArgs e)
		{
			progress.Show();
			progress.Refresh();
			Application.DoEvents();

			try
			{
				LicManager.Deactivate();
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(this, "Data activation error:\r\n" + ex.ToString(), "Error");
            }
			progress.Hide();
			RegistrationUpdate();
		}

		private void linkLabelBuy_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			LicManager.OpenBuyNowURL();
		}

		private void RegistrationForm_Load(object sender, System.EventArgs e)
		{
			Text = Localizer.BarItemLoc_Registration;
			groupControl2.Text = Localizer.BarItemLoc_Registration_Desc;
			_lb_caption.Text = Zaltenor.LP.Localizer.LP_Form_Registration_SerialKey;
			_bt_registration.Text = Zaltenor.Toys.Localizer.Apply;
			simpleButton1.Text = Zaltenor.Toys.Localizer.Close;
			linkLabelBuy.Text = Zaltenor.LP.Localizer.LP_Form_Evaluation_BuyLink;
			RegistrationUpdate();
		}

		private void checkEditManualActivation_CheckedChanged(object sender, EventArgs e)
		{
			bool manual = checkEditManualActivation.Checked;
			textEditPcKey.Properties.ReadOnly = !manual;
			textEditPcKey.Visible = manual;
			textEditPcId.Visible = manual;
			labelControlMachineId.Visible = manual;
			labelControlMachineKey.Visible = manual;
		}

		/// <summary>
		/// Text longer than 200 characters is cut to its first 199, e.g. 250 characters become 199.
		/// _reg_key gets a trimmed copy, while Activate is passed the box text itself.
		/// </summary>
		private void _bt_registration_Click(object sender, System.EventArgs e)
		{
			if (_key_edit.Text.Length > 200)
			{
				_key_edit.Text = _key_edit.Text.Substring(0, 199);
			}
			_reg_key = _key_edit.Text.Trim();
			progress.Show();
			progress.Refresh();
			Application.DoEvents();

			try
			{
				bool ret = false;
				bool manual = checkEditManualActivation.Checked;
				if (manual)
				{
					ret = LicManager.Activate(_key_edit.Text, textEditPcKey.Text);
				}
				else 
				{
					ret = LicManager.Activate(_key_edit.Text);
				}
				// The mode is stored only on success, so after a failure RegistrationUpdate resets
				// the checkbox to the previously saved mode.
				if (ret)
					LicManager.ManualActivation = manual;
			}
			catch (Exception ex)
			{
				DevExpress.XtraEditors.XtraMessageBox.Show(this, "Error activating data:\r\n" + ex.ToString(), "Error");
			}
			progress.Hide();
			RegistrationUpdate();
		}

        /// <summary>
        /// Values are copied straight from the dialog's controls, and only when it returns OK; this
        /// form does not apply them itself.
        /// </summary>
        private void simpleButtonProxy_Click(object sender, EventArgs e)
        {
            SetupProxyDialog dlg = new SetupProxyDialog();
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                Zaltenor.MV.AppContext.Settings.ActivationProxyEnabled = dlg.checkEditUseProxy.Checked;
                Zaltenor.MV.AppContext.Settings.ActivationProxyHost = dlg.textEditProxyServer.Text;
                Zaltenor.MV.AppContext.Settings.ActivationProxyUser = dlg.textEditProxyUser.Text;
                Zaltenor.MV.AppContext.Settings.ActivationProxyPassword = dlg.textEditProxyPassword.Text;
            }
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer container is disposed only on an explicit Dispose, not from the
			// finalizer path.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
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
			this._bt_registration.Location = new System.Drawing.Point(337, 226);
			this._bt_registration.Name = "_bt_registration";
			this._bt_registration.Size = new System.Drawing.Size(110, 23);
			this._bt_registration.TabIndex = 1;
			this._bt_registration.Text = "OK";
			this._bt_registration.Click += new System.EventHandler(this._bt_registration_Click);
			// 
			// _key_edit
			// 
			this._key_edit.Location = new System.Drawing.Point(102, 100);
			this._key_edit.Name = "_key_edit";
			this._key_edit.Size = new System.Drawing.Size(345, 20);
			this._key_edit.TabIndex = 0;
			// 
			// _lb_caption
			// 
			this._lb_caption.Location = new System.Drawing.Point(15, 103);
			this._lb_caption.Name = "_lb_caption";
			this._lb_caption.Size = new System.Drawing.Size(78, 13);
			this._lb_caption.TabIndex = 2;
			this._lb_caption.Text = "Serial nummer:";
			// 
			// labelControl2
			// 
            this.labelControl2.Appearance.Image = MessageViewer.GUI.m._505_key;
			this.labelControl2.Appearance.Options.UseImage = true;
			this.labelControl2.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.labelControl2.Location = new System.Drawing.Point(15, 35);
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.Size = new System.Drawing.Size(32, 32);
			this.labelControl2.TabIndex = 4;
			// 
			// simpleButton1
			// 
			this.simpleButton1.Location = new System.Drawing.Point(365, 319);
			this.simpleButton1.Name = "simpleButton1";
			this.simpleButton1.Size = new System.Drawing.Size(110, 23);
			this.simpleButton1.TabIndex = 5;
			this.simpleButton1.Text = "Afbryd";
			this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click);
			// 
			// simpleButtonRelease
			// 
			this.simpleButtonRelease.Location = new System.Drawing.Point(102, 226);
			this.simpleButtonRelease.Name = "simpleButtonRelease";
			this.simpleButtonRelease.Size = new System.Drawing.Size(110, 23);
			this.simpleButtonRelease.TabIndex = 6;
			this.simpleButtonRelease.Text = "Deaktiver";
			this.simpleButtonRelease.Click += new System.EventHandler(this.simpleButtonRelease_Click);
			// 
			// linkLabelBuy
			// 
			this.linkLabelBuy.AutoSize = true;
			this.linkLabelBuy.Location = new System.Drawing.Point(99, 74);
			this.linkLabelBuy.Name = "linkLabelBuy";
			this.linkLabelBuy.Size = new System.Drawing.Size(255, 13);
			this.linkLabelBuy.TabIndex = 9;
			this.linkLabelBuy.TabStop = true;
			this.linkLabelBuy.Text = "Klik HERHEN for at købe en nøgle online.";
			this.linkLabelBuy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelBuy_LinkClicked);
			// 
			// checkEditManualActivation
			// 
			this.checkEditManualActivation.Location = new System.Drawing.Point(100, 141);
			this.checkEditManualActivation.Name = "checkEditManualActivation";
			this.checkEditManualActivation.Properties.Caption = "Brug Manuel Product Key Aktivering";
			this.checkEditManualActivation.Size = new System.Drawing.Size(241, 19);
			this.checkEditManualActivation.TabIndex = 19;
			this.checkEditManualActivation.CheckedChanged += new System.EventHandler(this.checkEditManualActivation_CheckedChanged);
			// 
			// labelControlMachineKey
			// 
			this.labelControlMachineKey.Location = new System.Drawing.Point(18, 195);
			this.labelControlMachineKey.Name = "labelControlMachineKey";
			this.labelControlMachineKey.Size = new System.Drawing.Size(59, 13);
			this.labelControlMachineKey.TabIndex = 18;
			this.labelControlMachineKey.Text = "Product Key";
			// 
			// textEditPcKey
			// 
			this.textEditPcKey.Location = new System.Drawing.Point(102, 192);
			this.textEditPcKey.Name = "textEditPcKey";
			this.textEditPcKey.Size = new System.Drawing.Size(345, 20);
			this.textEditPcKey.TabIndex = 17;
			// 
			// labelControlMachineId
			// 
			this.labelControlMachineId.Location = new System.Drawing.Point(18, 169);
			this.labelControlMachineId.Name = "labelControlMachineId";
			this.labelControlMachineId.Size = new System.Drawing.Size(53, 13);
			this.labelControlMachineId.TabIndex = 16;
			this.labelControlMachineId.Text = "Machine Id";
			// 
			// textEditPcId
			// 
			this.textEditPcId.Location = new System.Drawing.Point(102, 166);
			this.textEditPcId.Name = "textEditPcId";
			this.textEditPcId.Properties.ReadOnly = true;
			this.textEditPcId.Size = new System.Drawing.Size(345, 20);
			this.textEditPcId.TabIndex = 15;
			// 
			// progress
			// 
			this.progress.EditValue = 0;
			this.progress.Location = new System.Drawing.Point(102, 257);
			this.progress.Name = "progress";
			this.progress.Size = new System.Drawing.Size(345, 18);
			this.progress.TabIndex = 14;
			this.progress.Visible = false;
			// 
			// groupControl2
			// 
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
			this.groupControl2.Location = new System.Drawing.Point(12, 12);
			this.groupControl2.Name = "groupControl2";
			this.groupControl2.Size = new System.Drawing.Size(463, 289);
			this.groupControl2.TabIndex = 42;
			this.groupControl2.Text = "Registrer ver. 2.10.1.3";
			// 
            // simpleButtonProxy
            // 
            this.simpleButtonProxy.Location = new System.Drawing.Point(220, 226);
            this.simpleButtonProxy.Name = "simpleButtonProxy";
            this.simpleButtonProxy.Size = new System.Drawing.Size(110, 23);
            this.simpleButtonProxy.TabIndex = 21;
            this.simpleButtonProxy.Text = "Proxy";
            this.simpleButtonProxy.Click += new System.EventHandler(this.simpleButtonProxy_Click);
            // 
			// label1
			// 
			this.label1.AllowHtmlString = true;
			this.label1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.label1.Location = new System.Drawing.Point(102, 35);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(345, 36);
			this.label1.TabIndex = 20;
			// 
			// RegistrationForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(487, 354);
			this.Controls.Add(this.groupControl2);
			this.Controls.Add(this.simpleButton1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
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

using DevExpress.XtraEditors;

using Zaltenor.MV;

namespace Zaltenor.MessageViewer.GUI
{
	/// <summary>
	/// Setup proxy dialog.
	/// </summary>
	internal partial class SetupProxyDialog : Forms.BaseForm
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public SetupProxyDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// User interface update methed.
		/// </summary>
		override protected void _UpdateLocalization()
		{
			OKButton.Text = Localizer.Button_OK;
			CancelBtn.Text = Localizer.Button_Cancel;
			labelControlProxyServer.Text = Localizer.Activation_ProxyServer;
			labelControlProxyUser.Text = Localizer.Activation_ProxyUser;
			labelControlProxyPassword.Text = Localizer.Activation_ProxyPassword;
			checkEditUseProxy.Text = Localizer.Activation_ProxyEnable;
			Text = Localizer.Activation_ProxyDialogTitle;
		}

		/// <summary>
		/// Loads the saved proxy settings when the dialog is first activated; coming back to it
		/// later keeps what was typed.
		/// </summary>
		private void SetupProxyDialog_Activated(object sender, System.EventArgs e)
		{
			textEditProxyServer.Text = AppContext.Settings.ActivationProxyHost;
			textEditProxyUser.Text = AppContext.Settings.ActivationProxyUser;
			textEditProxyPassword.Text = AppContext.Settings.ActivationProxyPassword;
			checkEditUseProxy.Checked = AppContext.Settings.ActivationProxyEnabled;
			// Called directly because setting Checked to its current value raises no event, and
			// the text boxes must still match the check box.
			checkEditUseProxy_CheckedChanged(this, null);
			Activated -= SetupProxyDialog_Activated;
		}

		private void checkEditUseProxy_CheckedChanged(object sender, System.EventArgs e)
		{
			bool useProxy = checkEditUseProxy.Checked;
			textEditProxyServer.Enabled = useProxy;
			textEditProxyUser.Enabled = useProxy;
			textEditProxyPassword.Enabled = useProxy;
		}
	}
}

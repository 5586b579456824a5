/*
 * Fills the borderless About dialog with the version, the license state, localized texts and the
 * contributors list, and opens web pages from its link and button. Texts are set in two places:
 * _UpdateLocalization sets the version, license, link, button, thanks and product texts, while the
 * Load handler sets version and license again and loads the contributors document. Any exception
 * from opening a page is traced instead of propagating to the UI.
 */
namespace Zaltenor.MV.Forms {
  using System;
  using System.Diagnostics;
  using System.Windows.Forms;
  using System.Security;

  using DevExpress.LookAndFeel;

  using Zaltenor.Forms;
  using Zaltenor.Toys;
  using Zaltenor.MessageViewer.License;
  using Localizer = Zaltenor.MV.Localizer;
using Zaltenor.MV.Properties;
using DevExpress.XtraRichEdit;
using DevExpress.XtraEditors;

  public partial class AboutForm : BaseForm {
    #region Constructor
    
    public AboutForm() {
      InitializeComponent();
    }
    #endregion

    #region Public
    #endregion

    #region Protected

    /// <summary>
    /// Refreshes the version and license lines first, then inserts the product name into the
    /// localized thanks and description templates through string.Format.
    /// </summary>
    protected override void _UpdateLocalization() {
      _UpdateInfo();

      this.linkLabel1.Text = Localizer.Form_About_VisitSite + " " + "https://www.vendor.example/pstviewer/lite/";
      this.contactSupportButton.Text = Localizer.Form_About_ContactSupport;
      this.labelThanks.Text = string.Format( Localizer.Form_About_Thanks, "PSTViewer lite 24" );
      this.labelProductInfo.Text = string.Format( Localizer.Form_About_ProductDescription, "PSTViewer lite 24" );
    }

    #endregion

    #region Private

    /// <summary>
    /// Picks one of three license texts from LicManager.License; for example, Evaluation with
    /// DaysLeft 12 produces the trial text followed by " 12".
    /// </summary>
    private void _UpdateInfo() {
      string versionStr = Localizer.Form_About_Version + ": " + Application.ProductVersion;
      string licInfoStr = string.Empty;
      LicType licType = LicManager.License;
      if( licType == LicType.Registered ) {
        licInfoStr = Localizer.Form_About_License + ": ";
        // A registered license with no stored serial shows "..." rather than an empty value after
        // the label.
        if( string.IsNullOrEmpty( LicManager.SerialKey ) ) {
          licInfoStr += "...";
        } else {
          licInfoStr += LicManager.SerialKey;
        }
      } else if( licType == LicType.Evaluation ) {
        int daysLeft = LicManager.DaysLeft;
        licInfoStr += Localizer.Form_About_LicTrial + " " + daysLeft.ToString();
      } else {
        // Every license type other than Registered or Evaluation falls here and is shown as
        // expired.
        licInfoStr += Localizer.Form_About_LicExpired;
      }
      this.labelControl1.Text = versionStr;
      this.labelControl2.Text = licInfoStr;
    }

    private void _GoToHomeSiteLabel_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e ) {
      try {
        ShellExecute.Open( "https://www.vendor.example/pstviewer/lite/" );
      } catch( Exception ex ) {
        Tracer.TraceException( ex, true, ErrorLevel.Standard );
      }
    }

    private void _CloseLabel_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e ) {
      this.Close();
    }

    private void contactSupportButton_Click(object sender, EventArgs e) {
      try {
        ShellExecute.Open( "https://www.vendor.example/support/" );
      } catch ( Exception ex ) {
        Tracer.TraceException( ex, true, ErrorLevel.Standard );
      }
    }

    private void closeButton_Click(object sender, EventArgs e) {
      this.Close();
    }

    /// <summary>
    /// Loads the contributors RTF from resources into the read-only rich edit control, whose
    /// clicked hyperlinks go to richEditControl1_HyperlinkClick.
    /// </summary>
    private void AboutForm_Load(object sender, EventArgs e) {
      this._UpdateInfo();

      richEditControlContributors.RtfText = Resources.Developers;
    }

    private void richTextBox1_LinkClicked(object sender, LinkClickedEventArgs e) {
      try {
        ShellExecute.Open( e.LinkText );
      } catch( Exception ex ) {
        Tracer.TraceException( ex, true, ErrorLevel.Standard );
      }
    }

    /// <summary>
    /// Opens the target of a hyperlink clicked in the contributors text.
    /// </summary>
    private void richEditControl1_HyperlinkClick(object sender, HyperlinkClickEventArgs e) {
      try {
        ShellExecute.Open( e.Hyperlink.NavigateUri );
      } catch( Exception ex ) {
        Tracer.TraceException( ex, true, ErrorLevel.Standard );
      }
    }

    #endregion
  }
}

namespace Zaltenor.MV.Forms {
  partial class AboutForm {

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if( disposing && components != null ) {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( AboutForm ) );
      labelControl1 = new DevExpress.XtraEditors.LabelControl();
      labelControl2 = new DevExpress.XtraEditors.LabelControl();
      linkLabel1 = new System.Windows.Forms.LinkLabel();
      labelControl4 = new DevExpress.XtraEditors.LabelControl();
      labelProductInfo = new DevExpress.XtraEditors.LabelControl();
      contactSupportButton = new DevExpress.XtraEditors.SimpleButton();
      closeButton = new DevExpress.XtraEditors.SimpleButton();
      labelThanks = new DevExpress.XtraEditors.LabelControl();
      richEditControlContributors = new DevExpress.XtraRichEdit.RichEditControl();
      SuspendLayout();

      // 
      // labelControl1
      // 
      labelControl1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
      labelControl1.Location = new System.Drawing.Point( 21, 105 );
      labelControl1.Name = "labelControl1";
      labelControl1.Size = new System.Drawing.Size(395, 18);
      labelControl1.TabIndex = 0;
      labelControl1.Text = "_Version";

      //
      // labelControl2
      // 
      labelControl2.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
      labelControl2.Location = new System.Drawing.Point( 21, 171 );
      labelControl2.Name = "labelControl2";
      labelControl2.Size = new System.Drawing.Size(395, 18);
      labelControl2.TabIndex = 1;
      labelControl2.Text = "_Registered to:";
      // 
      // linkLabel1
      // 
      linkLabel1.ActiveLinkColor = System.Drawing.Color.White;
      linkLabel1.AutoEllipsis = true;
      linkLabel1.BackColor = System.Drawing.Color.Transparent;
      linkLabel1.ForeColor = System.Drawing.Color.White;
      linkLabel1.LinkColor = System.Drawing.Color.White;
      linkLabel1.Location = new System.Drawing.Point( 18, 201 );
      linkLabel1.Name = "linkLabel1";
      linkLabel1.Size = new System.Drawing.Size(408, 18);
      linkLabel1.TabIndex = 3;
      linkLabel1.TabStop = true;
      linkLabel1.Text = "_Visit home site";
      linkLabel1.VisitedLinkColor = System.Drawing.Color.White;
      linkLabel1.LinkClicked += _GoToHomeSiteLabel_LinkClicked;
      // 
      // labelControl4
      // 
      labelControl4.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      labelControl4.Appearance.ForeColor = System.Drawing.Color.White;
      labelControl4.Appearance.Options.UseForeColor = true;
      labelControl4.Appearance.Options.UseTextOptions = true;
      labelControl4.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
      labelControl4.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
      labelControl4.Location = new System.Drawing.Point( 21, 319 );
      labelControl4.Name = "labelControl4";
      labelControl4.Size = new System.Drawing.Size(219, 19);
      labelControl4.TabIndex = 5;
      labelControl4.Text = "© 2024 Zaltenor LLC";

      // 
      // labelProductInfo
      // 
      labelProductInfo.Appearance.ForeColor = System.Drawing.Color.White;
      labelProductInfo.Appearance.Options.UseForeColor = true;
      labelProductInfo.Appearance.Options.UseTextOptions = true;
      labelProductInfo.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
      labelProductInfo.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
      labelProductInfo.Location = new System.Drawing.Point( 21, 129 );
      labelProductInfo.Name = "labelProductInfo";
      labelProductInfo.Size = new System.Drawing.Size(405, 36);
      labelProductInfo.TabIndex = 6;
      labelProductInfo.Text = "_Product information";

      // 
      // contactSupportButton
      // 
      contactSupportButton.Location = new System.Drawing.Point( 21, 227 );
      contactSupportButton.Name = "contactSupportButton";
      contactSupportButton.Size = new System.Drawing.Size(123, 23);
      contactSupportButton.TabIndex = 7;
      contactSupportButton.TabStop = false;
      contactSupportButton.Text = "_Contact support";
      contactSupportButton.Click += contactSupportButton_Click;
      
      // 
      // closeButton
      // 
      closeButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
      closeButton.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
      closeButton.ImageOptions.Image = global::Zaltenor.MV.Properties.Resources.Close16x16;
      closeButton.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.TopCenter;
      closeButton.Location = new System.Drawing.Point( 425, 7 );
      closeButton.Name = "closeButton";
      closeButton.Size = new System.Drawing.Size(19, 19);
      closeButton.TabIndex = 8;
      closeButton.Click += closeButton_Click;
      // 
      // labelThanks
      // 
      labelThanks.AllowHtmlString = true;
      labelThanks.Appearance.ForeColor = System.Drawing.Color.White;
      labelThanks.Appearance.Options.UseForeColor = true;
      labelThanks.Appearance.Options.UseTextOptions = true;
      labelThanks.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
      labelThanks.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
      labelThanks.Location = new System.Drawing.Point( 21, 261 );
      labelThanks.Name = "labelThanks";
      labelThanks.Size = new System.Drawing.Size(417, 18);
      labelThanks.TabIndex = 9;
      labelThanks.Text = "_Thanks text";

      // 
      // richEditControlContributors
      // 
      richEditControlContributors.ActiveViewType = DevExpress.XtraRichEdit.RichEditViewType.Simple;
      richEditControlContributors.LayoutUnit = DevExpress.XtraRichEdit.DocumentLayoutUnit.Pixel;
      richEditControlContributors.Location = new System.Drawing.Point(21, 282);
      richEditControlContributors.Name = "richEditControlContributors";
      richEditControlContributors.Options.DocumentSaveOptions.CurrentFormat = DevExpress.XtraRichEdit.DocumentFormat.PlainText;
      richEditControlContributors.Options.HorizontalRuler.Visibility = DevExpress.XtraRichEdit.RichEditRulerVisibility.Hidden;
      richEditControlContributors.Options.HorizontalScrollbar.Visibility = DevExpress.XtraRichEdit.RichEditScrollbarVisibility.Hidden;
      richEditControlContributors.Options.VerticalRuler.Visibility = DevExpress.XtraRichEdit.RichEditRulerVisibility.Hidden;
      richEditControlContributors.Options.VerticalScrollbar.Visibility = DevExpress.XtraRichEdit.RichEditScrollbarVisibility.Hidden;
      richEditControlContributors.ReadOnly = true;
      richEditControlContributors.Size = new System.Drawing.Size(417, 37);
      richEditControlContributors.TabIndex = 13;
      richEditControlContributors.Views.DraftView.BackColor = System.Drawing.SystemColors.Control;
      richEditControlContributors.Views.SimpleView.BackColor = System.Drawing.Color.FromArgb(26, 126, 214);
      richEditControlContributors.HyperlinkClick += richEditControl1_HyperlinkClick;
      // 
      // AboutForm
      // 
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      BackgroundImageLayoutStore = System.Windows.Forms.ImageLayout.Center;
      BackgroundImageStore = global::Zaltenor.MV.Properties.Resources.AboutScreen1;
      ClientSize = new System.Drawing.Size(450, 350);
      ControlBox = false;
      Controls.Add(richEditControlContributors);
      Controls.Add(labelThanks);
      Controls.Add(closeButton);
      Controls.Add(contactSupportButton);
      Controls.Add(labelProductInfo);
      Controls.Add(labelControl4);
      Controls.Add(linkLabel1);
      Controls.Add(labelControl2);
      Controls.Add(labelControl1);
      DoubleBuffered = true;
      FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      IconOptions.Icon = (System.Drawing.Icon)resources.GetObject("AboutForm.IconOptions.Icon");
      IconOptions.ShowIcon = false;
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "AboutForm";
      ShowInTaskbar = false;
      StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      Text = "AboutForm";
      Load += new System.EventHandler(this.AboutForm_Load);
      ResumeLayout(false);
    }
    #endregion

    #region Members
    private DevExpress.XtraEditors.LabelControl labelControl1;
    private DevExpress.XtraEditors.LabelControl labelControl2;
    private System.Windows.Forms.LinkLabel linkLabel1;
    private DevExpress.XtraEditors.LabelControl labelControl4;
    private DevExpress.XtraEditors.LabelControl labelProductInfo;
    private DevExpress.XtraEditors.SimpleButton contactSupportButton;
    private DevExpress.XtraEditors.SimpleButton closeButton;
    private DevExpress.XtraEditors.LabelControl labelThanks;
    private DevExpress.XtraRichEdit.RichEditControl richEditControlContributors;
    #endregion
  }
}

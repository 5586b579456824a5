namespace Zaltenor.MV.Forms
{
    partial class FileAssocSettings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkEdit_MSG = new DevExpress.XtraEditors.CheckEdit();
            this.checkEdit_EML = new DevExpress.XtraEditors.CheckEdit();
            this.simpleButton_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton_Apply = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton_OK = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.checkEdit_dontShowAgain = new DevExpress.XtraEditors.CheckEdit();
            this.checkEdit_PST = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.checkEdit_OST = new DevExpress.XtraEditors.CheckEdit();
            this.checkEdit_MHT = new DevExpress.XtraEditors.CheckEdit();
            this.checkEdit_MHTML = new DevExpress.XtraEditors.CheckEdit();
            this.checkEdit_MBOX = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_MSG.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_EML.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_dontShowAgain.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_PST.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_OST.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_MHT.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_MHTML.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_MBOX.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // checkEdit_MSG
            // 
            this.checkEdit_MSG.Location = new System.Drawing.Point(111, 86);
            this.checkEdit_MSG.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.checkEdit_MSG.Name = "checkEdit_MSG";
            this.checkEdit_MSG.Properties.Caption = "_Associate MsgViewer Pro with .msg files";
            this.checkEdit_MSG.Size = new System.Drawing.Size(453, 24);
            this.checkEdit_MSG.TabIndex = 1;
            this.checkEdit_MSG.CheckedChanged += new System.EventHandler(this.checkEdit_MSG_CheckedChanged);
            // 
            // checkEdit_EML
            // 
            this.checkEdit_EML.Location = new System.Drawing.Point(111, 58);
            this.checkEdit_EML.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.checkEdit_EML.Name = "checkEdit_EML";
            this.checkEdit_EML.Properties.Caption = "_Associate MsgViewer Pro with .eml files";
            this.checkEdit_EML.Size = new System.Drawing.Size(453, 24);
            this.checkEdit_EML.TabIndex = 2;
            this.checkEdit_EML.CheckedChanged += new System.EventHandler(this.checkEdit_MSG_CheckedChanged);
            // 
            // simpleButton_Cancel
            // 
            this.simpleButton_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.simpleButton_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.simpleButton_Cancel.Location = new System.Drawing.Point(509, 16);
            this.simpleButton_Cancel.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.simpleButton_Cancel.Name = "simpleButton_Cancel";
            this.simpleButton_Cancel.Size = new System.Drawing.Size(104, 26);
            this.simpleButton_Cancel.TabIndex = 0;
            this.simpleButton_Cancel.Text = "_Cancel";
            // 
            // simpleButton_Apply
            // 
            this.simpleButton_Apply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.simpleButton_Apply.Location = new System.Drawing.Point(398, 16);
            this.simpleButton_Apply.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.simpleButton_Apply.Name = "simpleButton_Apply";
            this.simpleButton_Apply.Size = new System.Drawing.Size(104, 26);
            this.simpleButton_Apply.TabIndex = 3;
            this.simpleButton_Apply.Text = "_Apply";
            this.simpleButton_Apply.Click += new System.EventHandler(this.simpleButton_Apply_Click);
            // 
            // simpleButton_OK
            // 
            this.simpleButton_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.simpleButton_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.simpleButton_OK.Location = new System.Drawing.Point(287, 16);
            this.simpleButton_OK.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.simpleButton_OK.Name = "simpleButton_OK";
            this.simpleButton_OK.Size = new System.Drawing.Size(104, 26);
            this.simpleButton_OK.TabIndex = 4;
            this.simpleButton_OK.Text = "_OK";
            this.simpleButton_OK.Click += new System.EventHandler(this.simpleButton_OK_Click);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(68, 21);
            this.labelControl1.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(377, 16);
            this.labelControl1.TabIndex = 5;
            this.labelControl1.Text = "_Set MsgViewer Pro as default hander for the following file types:";
            // 
            // checkEdit_dontShowAgain
            // 
            this.checkEdit_dontShowAgain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkEdit_dontShowAgain.Location = new System.Drawing.Point(15, 17);
            this.checkEdit_dontShowAgain.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.checkEdit_dontShowAgain.Name = "checkEdit_dontShowAgain";
            this.checkEdit_dontShowAgain.Properties.Caption = "_Don\'t show this dialog again.";
            this.checkEdit_dontShowAgain.Size = new System.Drawing.Size(267, 24);
            this.checkEdit_dontShowAgain.TabIndex = 6;
            this.checkEdit_dontShowAgain.Visible = false;
            // 
            // checkEdit_PST
            // 
            this.checkEdit_PST.Location = new System.Drawing.Point(111, 114);
            this.checkEdit_PST.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.checkEdit_PST.Name = "checkEdit_PST";
            this.checkEdit_PST.Properties.Caption = "_Associate MsgViewer Pro with .pst files";
            this.checkEdit_PST.Size = new System.Drawing.Size(453, 24);
            this.checkEdit_PST.TabIndex = 7;
            this.checkEdit_PST.CheckedChanged += new System.EventHandler(this.checkEdit_MSG_CheckedChanged);
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.Image = global::Zaltenor.MV.Properties.Resources.FileAssociations;
            this.labelControl2.Appearance.Options.UseImage = true;
            this.labelControl2.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl2.Location = new System.Drawing.Point(14, 7);
            this.labelControl2.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(50, 44);
            this.labelControl2.TabIndex = 8;
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.checkEdit_dontShowAgain);
            this.panelControl1.Controls.Add(this.simpleButton_Cancel);
            this.panelControl1.Controls.Add(this.simpleButton_Apply);
            this.panelControl1.Controls.Add(this.simpleButton_OK);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl1.Location = new System.Drawing.Point(0, 264);
            this.panelControl1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(624, 57);
            this.panelControl1.TabIndex = 9;
            // 
            // checkEdit_OST
            // 
            this.checkEdit_OST.Location = new System.Drawing.Point(111, 143);
            this.checkEdit_OST.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.checkEdit_OST.Name = "checkEdit_OST";
            this.checkEdit_OST.Properties.Caption = "_Associate MsgViewer Pro with .ost files";
            this.checkEdit_OST.Size = new System.Drawing.Size(453, 24);
            this.checkEdit_OST.TabIndex = 10;
            this.checkEdit_OST.CheckedChanged += new System.EventHandler(this.checkEdit_MSG_CheckedChanged);
            // 
            // checkEdit_MHT
            // 
            this.checkEdit_MHT.Location = new System.Drawing.Point(111, 199);
            this.checkEdit_MHT.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.checkEdit_MHT.Name = "checkEdit_MHT";
            this.checkEdit_MHT.Properties.Caption = "_Associate application with .mht files";
            this.checkEdit_MHT.Size = new System.Drawing.Size(453, 24);
            this.checkEdit_MHT.TabIndex = 11;
            this.checkEdit_MHT.CheckedChanged += new System.EventHandler(this.checkEdit_MSG_CheckedChanged);
            // 
            // checkEdit_MHTML
            // 
            this.checkEdit_MHTML.Location = new System.Drawing.Point(111, 228);
            this.checkEdit_MHTML.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.checkEdit_MHTML.Name = "checkEdit_MHTML";
            this.checkEdit_MHTML.Properties.Caption = "_Associate application with .mhtml files";
            this.checkEdit_MHTML.Size = new System.Drawing.Size(453, 24);
            this.checkEdit_MHTML.TabIndex = 12;
            this.checkEdit_MHTML.CheckedChanged += new System.EventHandler(this.checkEdit_MSG_CheckedChanged);
            // 
            // checkEdit_MBOX
            // 
            this.checkEdit_MBOX.Location = new System.Drawing.Point(111, 171);
            this.checkEdit_MBOX.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.checkEdit_MBOX.Name = "checkEdit_MBOX";
            this.checkEdit_MBOX.Properties.Caption = "_Associate MsgViewer Pro with .mbox files";
            this.checkEdit_MBOX.Size = new System.Drawing.Size(453, 24);
            this.checkEdit_MBOX.TabIndex = 13;
            this.checkEdit_MBOX.CheckedChanged += new System.EventHandler(this.checkEdit_MSG_CheckedChanged);
            // 
            // FileAssocSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(624, 321);
            this.Controls.Add(this.checkEdit_MBOX);
            this.Controls.Add(this.checkEdit_MHTML);
            this.Controls.Add(this.checkEdit_MHT);
            this.Controls.Add(this.checkEdit_OST);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.checkEdit_PST);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.checkEdit_EML);
            this.Controls.Add(this.checkEdit_MSG);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FileAssocSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "_File types association";
            this.Load += new System.EventHandler(this.FileAssocSettings_Load);
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_MSG.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_EML.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_dontShowAgain.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_PST.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_OST.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_MHT.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_MHTML.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_MBOX.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraEditors.CheckEdit checkEdit_MSG;
        private DevExpress.XtraEditors.CheckEdit checkEdit_EML;
        private DevExpress.XtraEditors.SimpleButton simpleButton_Cancel;
        private DevExpress.XtraEditors.SimpleButton simpleButton_Apply;
        private DevExpress.XtraEditors.SimpleButton simpleButton_OK;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.CheckEdit checkEdit_dontShowAgain;
        private DevExpress.XtraEditors.CheckEdit checkEdit_PST;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.CheckEdit checkEdit_OST;
        private DevExpress.XtraEditors.CheckEdit checkEdit_MHT;
        private DevExpress.XtraEditors.CheckEdit checkEdit_MHTML;
        private DevExpress.XtraEditors.CheckEdit checkEdit_MBOX;
    }
}

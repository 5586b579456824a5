namespace Zaltenor.MV.Forms
{
    partial class SearchForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchForm));
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
            this.checkEditMatchCase = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditRegex = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditWholeWord = new DevExpress.XtraEditors.CheckEdit();
            this._checkEditIncSubFolders = new DevExpress.XtraEditors.CheckEdit();
            this._checkEditIncMsg = new DevExpress.XtraEditors.CheckEdit();
            this._checkEditIncPst = new DevExpress.XtraEditors.CheckEdit();
            this._checkEditIncEml = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this._buttonEditDirectory = new DevExpress.XtraEditors.ButtonEdit();
            this._dateEditEnd = new DevExpress.XtraEditors.DateEdit();
            this._textEditMessage = new DevExpress.XtraEditors.TextEdit();
            this._textEditFrom = new DevExpress.XtraEditors.TextEdit();
            this._textEditCC = new DevExpress.XtraEditors.TextEdit();
            this._textEditSubject = new DevExpress.XtraEditors.TextEdit();
            this._textEditTo = new DevExpress.XtraEditors.TextEdit();
            this._textEditHeader = new DevExpress.XtraEditors.TextEdit();
            this._dateEditStart = new DevExpress.XtraEditors.DateEdit();
            this._btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this._btnSearch = new DevExpress.XtraEditors.SimpleButton();
            this._tabControl = new DevExpress.XtraTab.XtraTabControl();
            this._tabPageSearch = new DevExpress.XtraTab.XtraTabPage();
            this._comboBoxEditHistory = new DevExpress.XtraEditors.ComboBoxEdit();
            this._checkEditUseRegexp = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this._tabPageAdvacedSearch = new DevExpress.XtraTab.XtraTabPage();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).BeginInit();
            this.groupControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditMatchCase.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditRegex.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditWholeWord.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._checkEditIncSubFolders.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._checkEditIncMsg.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._checkEditIncPst.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._checkEditIncEml.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._buttonEditDirectory.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dateEditEnd.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dateEditEnd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._textEditMessage.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._textEditFrom.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._textEditCC.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._textEditSubject.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._textEditTo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._textEditHeader.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dateEditStart.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dateEditStart.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._tabControl)).BeginInit();
            this._tabControl.SuspendLayout();
            this._tabPageSearch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._comboBoxEditHistory.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._checkEditUseRegexp.Properties)).BeginInit();
            this._tabPageAdvacedSearch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(334, 70);
            this.labelControl8.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(91, 16);
            this.labelControl8.TabIndex = 23;
            this.labelControl8.Text = "_Message Text:";
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(174, 70);
            this.labelControl7.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(28, 16);
            this.labelControl7.TabIndex = 21;
            this.labelControl7.Text = "_CC:";
            // 
            // labelControl10
            // 
            this.labelControl10.Location = new System.Drawing.Point(252, 39);
            this.labelControl10.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl10.Name = "labelControl10";
            this.labelControl10.Size = new System.Drawing.Size(62, 16);
            this.labelControl10.TabIndex = 26;
            this.labelControl10.Text = "_End date:";
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(14, 70);
            this.labelControl6.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(27, 16);
            this.labelControl6.TabIndex = 19;
            this.labelControl6.Text = "_To:";
            // 
            // labelControl9
            // 
            this.labelControl9.Location = new System.Drawing.Point(19, 39);
            this.labelControl9.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(69, 16);
            this.labelControl9.TabIndex = 25;
            this.labelControl9.Text = "_Start date:";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(14, 15);
            this.labelControl3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(42, 16);
            this.labelControl3.TabIndex = 13;
            this.labelControl3.Text = "_From:";
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(174, 15);
            this.labelControl4.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(55, 16);
            this.labelControl4.TabIndex = 14;
            this.labelControl4.Text = "_Subject:";
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(334, 15);
            this.labelControl5.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(82, 16);
            this.labelControl5.TabIndex = 15;
            this.labelControl5.Text = "_Header Text:";
            // 
            // groupControl2
            // 
            this.groupControl2.Controls.Add(this.checkEditMatchCase);
            this.groupControl2.Controls.Add(this.checkEditRegex);
            this.groupControl2.Controls.Add(this.checkEditWholeWord);
            this.groupControl2.Controls.Add(this._checkEditIncSubFolders);
            this.groupControl2.Controls.Add(this._checkEditIncMsg);
            this.groupControl2.Controls.Add(this._checkEditIncPst);
            this.groupControl2.Controls.Add(this._checkEditIncEml);
            this.groupControl2.Controls.Add(this.labelControl1);
            this.groupControl2.Controls.Add(this._buttonEditDirectory);
            this.groupControl2.Location = new System.Drawing.Point(14, 316);
            this.groupControl2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupControl2.Name = "groupControl2";
            this.groupControl2.Size = new System.Drawing.Size(502, 171);
            this.groupControl2.TabIndex = 6;
            this.groupControl2.Text = "_Search options:";
            // 
            // checkEditMatchCase
            // 
            this.checkEditMatchCase.Location = new System.Drawing.Point(251, 36);
            this.checkEditMatchCase.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.checkEditMatchCase.Name = "checkEditMatchCase";
            this.checkEditMatchCase.Properties.Caption = "_Match case";
            this.checkEditMatchCase.Size = new System.Drawing.Size(229, 20);
            this.checkEditMatchCase.TabIndex = 10;
            this.checkEditMatchCase.CheckedChanged += new System.EventHandler(this.checkEditMatchCase_CheckedChanged);
            // 
            // checkEditRegex
            // 
            this.checkEditRegex.Location = new System.Drawing.Point(251, 97);
            this.checkEditRegex.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.checkEditRegex.Name = "checkEditRegex";
            this.checkEditRegex.Properties.Caption = "_Regular expression search";
            this.checkEditRegex.Size = new System.Drawing.Size(229, 20);
            this.checkEditRegex.TabIndex = 9;
            // 
            // checkEditWholeWord
            // 
            this.checkEditWholeWord.Location = new System.Drawing.Point(251, 66);
            this.checkEditWholeWord.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.checkEditWholeWord.Name = "checkEditWholeWord";
            this.checkEditWholeWord.Properties.Caption = "_Match whole word only";
            this.checkEditWholeWord.Size = new System.Drawing.Size(229, 20);
            this.checkEditWholeWord.TabIndex = 8;
            // 
            // _checkEditIncSubFolders
            // 
            this._checkEditIncSubFolders.EditValue = true;
            this._checkEditIncSubFolders.Location = new System.Drawing.Point(15, 36);
            this._checkEditIncSubFolders.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._checkEditIncSubFolders.Name = "_checkEditIncSubFolders";
            this._checkEditIncSubFolders.Properties.Caption = "_Include Subfolders";
            this._checkEditIncSubFolders.Size = new System.Drawing.Size(229, 20);
            this._checkEditIncSubFolders.TabIndex = 7;
            // 
            // _checkEditIncMsg
            // 
            this._checkEditIncMsg.Location = new System.Drawing.Point(15, 97);
            this._checkEditIncMsg.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._checkEditIncMsg.Name = "_checkEditIncMsg";
            this._checkEditIncMsg.Properties.Caption = "_include *.msg";
            this._checkEditIncMsg.Size = new System.Drawing.Size(229, 20);
            this._checkEditIncMsg.TabIndex = 1;
            // 
            // _checkEditIncPst
            // 
            this._checkEditIncPst.Location = new System.Drawing.Point(15, 128);
            this._checkEditIncPst.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._checkEditIncPst.Name = "_checkEditIncPst";
            this._checkEditIncPst.Properties.Caption = "_include *.pst *.ost";
            this._checkEditIncPst.Size = new System.Drawing.Size(460, 20);
            this._checkEditIncPst.TabIndex = 2;
            // 
            // _checkEditIncEml
            // 
            this._checkEditIncEml.Location = new System.Drawing.Point(15, 66);
            this._checkEditIncEml.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._checkEditIncEml.Name = "_checkEditIncEml";
            this._checkEditIncEml.Properties.Caption = "_include *.eml";
            this._checkEditIncEml.Size = new System.Drawing.Size(229, 20);
            this._checkEditIncEml.TabIndex = 0;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(17, 42);
            this.labelControl1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(106, 16);
            this.labelControl1.TabIndex = 1;
            this.labelControl1.Text = "_Look in directory:";
            this.labelControl1.Visible = false;
            // 
            // _buttonEditDirectory
            // 
            this._buttonEditDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonEditDirectory.Location = new System.Drawing.Point(19, 65);
            this._buttonEditDirectory.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._buttonEditDirectory.Name = "_buttonEditDirectory";
            this._buttonEditDirectory.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._buttonEditDirectory.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this._buttonEditDirectory.Size = new System.Drawing.Size(226, 22);
            this._buttonEditDirectory.TabIndex = 2;
            this._buttonEditDirectory.Visible = false;
            this._buttonEditDirectory.ButtonPressed += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this._ButtonEdit_ButtonPressed);
            // 
            // _dateEditEnd
            // 
            this._dateEditEnd.EditValue = null;
            this._dateEditEnd.Location = new System.Drawing.Point(252, 63);
            this._dateEditEnd.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._dateEditEnd.Name = "_dateEditEnd";
            this._dateEditEnd.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._dateEditEnd.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._dateEditEnd.Size = new System.Drawing.Size(232, 22);
            this._dateEditEnd.TabIndex = 27;
            this._dateEditEnd.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this._dateEditEnd_EditValueChanging);
            // 
            // _textEditMessage
            // 
            this._textEditMessage.Location = new System.Drawing.Point(334, 94);
            this._textEditMessage.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._textEditMessage.Name = "_textEditMessage";
            this._textEditMessage.Size = new System.Drawing.Size(150, 22);
            this._textEditMessage.TabIndex = 22;
            // 
            // _textEditFrom
            // 
            this._textEditFrom.Location = new System.Drawing.Point(14, 38);
            this._textEditFrom.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._textEditFrom.Name = "_textEditFrom";
            this._textEditFrom.Size = new System.Drawing.Size(150, 22);
            this._textEditFrom.TabIndex = 10;
            // 
            // _textEditCC
            // 
            this._textEditCC.Location = new System.Drawing.Point(174, 94);
            this._textEditCC.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._textEditCC.Name = "_textEditCC";
            this._textEditCC.Size = new System.Drawing.Size(150, 22);
            this._textEditCC.TabIndex = 20;
            // 
            // _textEditSubject
            // 
            this._textEditSubject.Location = new System.Drawing.Point(174, 38);
            this._textEditSubject.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._textEditSubject.Name = "_textEditSubject";
            this._textEditSubject.Size = new System.Drawing.Size(150, 22);
            this._textEditSubject.TabIndex = 11;
            // 
            // _textEditTo
            // 
            this._textEditTo.Location = new System.Drawing.Point(14, 94);
            this._textEditTo.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._textEditTo.Name = "_textEditTo";
            this._textEditTo.Size = new System.Drawing.Size(150, 22);
            this._textEditTo.TabIndex = 18;
            // 
            // _textEditHeader
            // 
            this._textEditHeader.Location = new System.Drawing.Point(334, 38);
            this._textEditHeader.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._textEditHeader.Name = "_textEditHeader";
            this._textEditHeader.Size = new System.Drawing.Size(150, 22);
            this._textEditHeader.TabIndex = 12;
            // 
            // _dateEditStart
            // 
            this._dateEditStart.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._dateEditStart.EditValue = null;
            this._dateEditStart.Location = new System.Drawing.Point(19, 63);
            this._dateEditStart.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._dateEditStart.Name = "_dateEditStart";
            this._dateEditStart.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._dateEditStart.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._dateEditStart.Size = new System.Drawing.Size(226, 22);
            this._dateEditStart.TabIndex = 24;
            this._dateEditStart.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this._dateEditStart_EditValueChanging);
            // 
            // _btnCancel
            // 
            this._btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Location = new System.Drawing.Point(390, 493);
            this._btnCancel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(112, 28);
            this._btnCancel.TabIndex = 4;
            this._btnCancel.Text = "_Cancel";
            this._btnCancel.Click += new System.EventHandler(this._SimpleButton1_Click);
            // 
            // _btnSearch
            // 
            this._btnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnSearch.Location = new System.Drawing.Point(271, 493);
            this._btnSearch.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._btnSearch.Name = "_btnSearch";
            this._btnSearch.Size = new System.Drawing.Size(112, 28);
            this._btnSearch.TabIndex = 5;
            this._btnSearch.Text = "_Search";
            this._btnSearch.Click += new System.EventHandler(this._SimpleButton2_Click);
            // 
            // _tabControl
            // 
            this._tabControl.Location = new System.Drawing.Point(14, 14);
            this._tabControl.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedTabPage = this._tabPageSearch;
            this._tabControl.Size = new System.Drawing.Size(506, 171);
            this._tabControl.TabIndex = 7;
            this._tabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this._tabPageSearch,
            this._tabPageAdvacedSearch});
            // 
            // _tabPageSearch
            // 
            this._tabPageSearch.Controls.Add(this._comboBoxEditHistory);
            this._tabPageSearch.Controls.Add(this._checkEditUseRegexp);
            this._tabPageSearch.Controls.Add(this.labelControl2);
            this._tabPageSearch.Cursor = System.Windows.Forms.Cursors.Default;
            this._tabPageSearch.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._tabPageSearch.Name = "_tabPageSearch";
            this._tabPageSearch.Size = new System.Drawing.Size(503, 141);
            this._tabPageSearch.Text = "_Search";
            // 
            // _comboBoxEditHistory
            // 
            this._comboBoxEditHistory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._comboBoxEditHistory.Location = new System.Drawing.Point(16, 48);
            this._comboBoxEditHistory.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._comboBoxEditHistory.Name = "_comboBoxEditHistory";
            this._comboBoxEditHistory.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._comboBoxEditHistory.Size = new System.Drawing.Size(467, 22);
            this._comboBoxEditHistory.TabIndex = 3;
            // 
            // _checkEditUseRegexp
            // 
            this._checkEditUseRegexp.Location = new System.Drawing.Point(14, 80);
            this._checkEditUseRegexp.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._checkEditUseRegexp.Name = "_checkEditUseRegexp";
            this._checkEditUseRegexp.Properties.Caption = "_Use regexp";
            this._checkEditUseRegexp.Size = new System.Drawing.Size(462, 20);
            this._checkEditUseRegexp.TabIndex = 2;
            this._checkEditUseRegexp.Visible = false;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(16, 25);
            this.labelControl2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(99, 16);
            this.labelControl2.TabIndex = 0;
            this.labelControl2.Text = "_Text for search:";
            // 
            // _tabPageAdvacedSearch
            // 
            this._tabPageAdvacedSearch.Controls.Add(this.labelControl8);
            this._tabPageAdvacedSearch.Controls.Add(this.labelControl3);
            this._tabPageAdvacedSearch.Controls.Add(this._textEditMessage);
            this._tabPageAdvacedSearch.Controls.Add(this._textEditFrom);
            this._tabPageAdvacedSearch.Controls.Add(this.labelControl7);
            this._tabPageAdvacedSearch.Controls.Add(this.labelControl5);
            this._tabPageAdvacedSearch.Controls.Add(this._textEditCC);
            this._tabPageAdvacedSearch.Controls.Add(this.labelControl4);
            this._tabPageAdvacedSearch.Controls.Add(this._textEditSubject);
            this._tabPageAdvacedSearch.Controls.Add(this._textEditHeader);
            this._tabPageAdvacedSearch.Controls.Add(this.labelControl6);
            this._tabPageAdvacedSearch.Controls.Add(this._textEditTo);
            this._tabPageAdvacedSearch.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._tabPageAdvacedSearch.Name = "_tabPageAdvacedSearch";
            this._tabPageAdvacedSearch.Size = new System.Drawing.Size(503, 141);
            this._tabPageAdvacedSearch.Text = "_Advanced";
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this._dateEditStart);
            this.groupControl1.Controls.Add(this.labelControl9);
            this.groupControl1.Controls.Add(this._dateEditEnd);
            this.groupControl1.Controls.Add(this.labelControl10);
            this.groupControl1.Location = new System.Drawing.Point(14, 193);
            this.groupControl1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(502, 114);
            this.groupControl1.TabIndex = 28;
            this.groupControl1.Text = "_Date";
            // 
            // SearchForm
            // 
            this.AcceptButton = this._btnSearch;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(518, 536);
            this.CloseByEscape = true;
            this.Controls.Add(this.groupControl1);
            this.Controls.Add(this._tabControl);
            this.Controls.Add(this.groupControl2);
            this.Controls.Add(this._btnSearch);
            this.Controls.Add(this._btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("SearchForm.IconOptions.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SearchForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "_SearchForm";
            this.Activated += new System.EventHandler(this.SearchForm_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SearchForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).EndInit();
            this.groupControl2.ResumeLayout(false);
            this.groupControl2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditMatchCase.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditRegex.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditWholeWord.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._checkEditIncSubFolders.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._checkEditIncMsg.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._checkEditIncPst.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._checkEditIncEml.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._buttonEditDirectory.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dateEditEnd.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dateEditEnd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._textEditMessage.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._textEditFrom.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._textEditCC.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._textEditSubject.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._textEditTo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._textEditHeader.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dateEditStart.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dateEditStart.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._tabControl)).EndInit();
            this._tabControl.ResumeLayout(false);
            this._tabPageSearch.ResumeLayout(false);
            this._tabPageSearch.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._comboBoxEditHistory.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._checkEditUseRegexp.Properties)).EndInit();
            this._tabPageAdvacedSearch.ResumeLayout(false);
            this._tabPageAdvacedSearch.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ButtonEdit _buttonEditDirectory;
        private DevExpress.XtraEditors.SimpleButton _btnCancel;
        private DevExpress.XtraEditors.SimpleButton _btnSearch;
        private DevExpress.XtraEditors.CheckEdit _checkEditIncPst;
        private DevExpress.XtraEditors.CheckEdit _checkEditIncMsg;
        private DevExpress.XtraEditors.CheckEdit _checkEditIncEml;
        private DevExpress.XtraEditors.CheckEdit _checkEditIncSubFolders;
        private DevExpress.XtraEditors.TextEdit _textEditFrom;
        private DevExpress.XtraEditors.TextEdit _textEditSubject;
        private DevExpress.XtraEditors.TextEdit _textEditHeader;
        private DevExpress.XtraEditors.TextEdit _textEditTo;
        private DevExpress.XtraEditors.TextEdit _textEditCC;
        private DevExpress.XtraEditors.TextEdit _textEditMessage;
        private DevExpress.XtraEditors.DateEdit _dateEditStart;
        private DevExpress.XtraEditors.DateEdit _dateEditEnd;
        private DevExpress.XtraTab.XtraTabControl _tabControl;
        private DevExpress.XtraTab.XtraTabPage _tabPageSearch;
        private DevExpress.XtraTab.XtraTabPage _tabPageAdvacedSearch;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.CheckEdit _checkEditUseRegexp;
        private DevExpress.XtraEditors.ComboBoxEdit _comboBoxEditHistory;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private DevExpress.XtraEditors.LabelControl labelControl10;
        private DevExpress.XtraEditors.GroupControl groupControl2;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.CheckEdit checkEditMatchCase;
        private DevExpress.XtraEditors.CheckEdit checkEditRegex;
        private DevExpress.XtraEditors.CheckEdit checkEditWholeWord;
    }
}

/*
 * Edits the application settings in a dialog laid out as a two-column table. The constructor loads
 * the current values from AppContext.Settings into the controls and fits each number into its
 * editor's bounds. OK first checks the date format, then writes every value back and saves. It
 * reloads the language only when the language changed, and it notifies the application last.
 * Cancel closes the dialog without writing anything.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Zaltenor.Toys;

namespace Zaltenor.MV.Forms
{
    /// <summary>
    /// The settings dialog. OK stores the values in AppContext.Settings, loads the chosen language
    /// and tells the windows through AppContext.SettingsChangedNotify.
    /// </summary>
    internal class SettingsForm : Zaltenor.Forms.BaseForm
    {
        private TableLayoutPanel _table = new TableLayoutPanel();
        private Label _dateFormatLabel = new Label();
        private TextBox _dateFormat = new TextBox();
        private Label _languageLabel = new Label();
        private ComboBox _language = new ComboBox();
        private Label _exploreDelayLabel = new Label();
        private NumericUpDown _exploreDelay = new NumericUpDown();
        private Label _exportTimeoutLabel = new Label();
        private NumericUpDown _exportTimeout = new NumericUpDown();
        private Label _exportThreadsLabel = new Label();
        private NumericUpDown _exportThreads = new NumericUpDown();
        private CheckBox _plainText = new CheckBox();
        private CheckBox _remoteImages = new CheckBox();
        private CheckBox _recursiveReading = new CheckBox();
        private CheckBox _replyEnabled = new CheckBox();
        private CheckBox _forwardEnabled = new CheckBox();
        private Button _ok = new Button();
        private Button _cancel = new Button();

        /// <summary>Shows the dialog over the main window.</summary>
        public static new void Show()
        {
            // This hides Form.Show. It opens the dialog modally over the main window and disposes
            // it once it closes.
            using (SettingsForm form = new SettingsForm())
                form.ShowDialog(Context.MainForm);
        }

        public SettingsForm()
        {
            // This must run first because it sets the editors' Minimum and Maximum, which the
            // clamping below reads; before it, the NumericUpDown default Maximum of 100 applies.
            this.InitializeComponent();

            Properties.Settings settings = AppContext.Settings;
            this._dateFormat.Text = settings.DateFormat;
            // The empty first entry means no language; the other entries are the names of the
            // language files in the folder, without their extension.
            this._language.Items.Add(string.Empty);
            if (Directory.Exists(AppContext.LangFolder))
            {
                foreach (string file in Directory.GetFiles(AppContext.LangFolder, "*" + LocalizerContext.FileExtension))
                    this._language.Items.Add(Path.GetFileNameWithoutExtension(file));
            }
            // Setting Text keeps a stored language even when its file is no longer in the folder.
            this._language.Text = settings.Language;
            // NumericUpDown.Value throws when the value is above Maximum, so a stored value is cut
            // down to it; 20000 shows as 10000.
            this._exploreDelay.Value = Math.Min(settings.WaitBeforeExploreTimeout, (int)this._exploreDelay.Maximum);
            this._exportTimeout.Value = Math.Min(settings.ExportTimeout, (int)this._exportTimeout.Maximum);
            // The thread count is held within 1..16, so a stored 0 shows as 1 and a stored 32
            // shows as 16.
            this._exportThreads.Value = Math.Max(1, Math.Min(settings.ExportThreadsCount, (int)this._exportThreads.Maximum));
            this._plainText.Checked = settings.UsePlainTextBody;
            this._remoteImages.Checked = settings.DisplayRemoteImages;
            this._recursiveReading.Checked = settings.RecursiveFolderReading;
            this._replyEnabled.Checked = settings.ReplyEnabled;
            this._forwardEnabled.Checked = settings.ForwardEnabled;
        }

        protected override void _UpdateLocalization()
        {
            this.Text = Localizer.Form_Settings_Caption;
            this._dateFormatLabel.Text = Localizer.Form_Settings_DateFormat;
            this._languageLabel.Text = Localizer.Form_Settings_Language;
            this._exploreDelayLabel.Text = Localizer.Form_Settings_ExploreDelay;
            this._exportTimeoutLabel.Text = Localizer.Form_Settings_ExportTimeout;
            this._exportThreadsLabel.Text = Localizer.Form_Settings_ExportThreads;
            this._plainText.Text = Localizer.Form_Settings_PlainText;
            this._remoteImages.Text = Localizer.Form_Settings_RemoteImages;
            this._recursiveReading.Text = Localizer.Form_Settings_RecursiveReading;
            this._replyEnabled.Text = Localizer.Form_Settings_ReplyEnabled;
            this._forwardEnabled.Text = Localizer.Form_Settings_ForwardEnabled;
            this._ok.Text = Zaltenor.Toys.Localizer.Ok;
            this._cancel.Text = Zaltenor.Toys.Localizer.Cancel;
        }

        /// <summary>Stores the values; a date format that cannot format a date is refused.</summary>
        private void _Ok_Click(object sender, EventArgs e)
        {
            try
            {
                // This formats the current time only to test the format, and the result is
                // discarded. When it fails, the error is shown and nothing is stored, and the
                // dialog stays open.
                DateTime.Now.ToString(this._dateFormat.Text);
            }
            catch (FormatException exc)
            {
                NotifyBox.ShowError(exc.Message);
                return;
            }

            Properties.Settings settings = AppContext.Settings;
            // This is compared before the setting is overwritten and against the trimmed text, so
            // added leading or trailing spaces are not a change.
            bool languageChanged = settings.Language != this._language.Text.Trim();
            settings.DateFormat = this._dateFormat.Text;
            settings.Language = this._language.Text.Trim();
            settings.WaitBeforeExploreTimeout = (int)this._exploreDelay.Value;
            settings.ExportTimeout = (int)this._exportTimeout.Value;
            settings.ExportThreadsCount = (int)this._exportThreads.Value;
            settings.UsePlainTextBody = this._plainText.Checked;
            settings.DisplayRemoteImages = this._remoteImages.Checked;
            settings.RecursiveFolderReading = this._recursiveReading.Checked;
            settings.ReplyEnabled = this._replyEnabled.Checked;
            settings.ForwardEnabled = this._forwardEnabled.Checked;
            settings.Save();

            // The notification comes after the new language is loaded, so its listeners see the
            // new strings.
            if (languageChanged)
                LocalizerContext.LoadLanguage(settings.Language);
            AppContext.SettingsChangedNotify();
            // The OK button has no DialogResult of its own, and only this line closes the dialog,
            // so a refused date format leaves it open.
            this.DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();

            this._table.Dock = DockStyle.Fill;
            this._table.Padding = new Padding(8);
            this._table.ColumnCount = 2;
            this._table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60F));
            this._table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            this._AddRow(this._dateFormatLabel, this._dateFormat);
            this._AddRow(this._languageLabel, this._language);
            this._AddRow(this._exploreDelayLabel, this._exploreDelay);
            this._AddRow(this._exportTimeoutLabel, this._exportTimeout);
            this._AddRow(this._exportThreadsLabel, this._exportThreads);
            foreach (CheckBox check in new CheckBox[] { this._plainText, this._remoteImages, this._recursiveReading, this._replyEnabled, this._forwardEnabled })
                this._AddRow(check, null);
            this._AddRow(this._ok, this._cancel);

            this._exploreDelay.Maximum = 10000;
            this._exploreDelay.Increment = 100;
            this._exportTimeout.Maximum = 3600;
            this._exportThreads.Minimum = 1;
            this._exportThreads.Maximum = 16;
            this._ok.Anchor = AnchorStyles.Right;
            this._ok.Click += new EventHandler(this._Ok_Click);
            this._cancel.DialogResult = DialogResult.Cancel;
            this._cancel.Anchor = AnchorStyles.Left;

            this.AcceptButton = this._ok;
            this.CancelButton = this._cancel;
            this.ClientSize = new Size(480, 340);
            this.Controls.Add(this._table);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        /// <summary>Adds a row: a label and its editor, or a check box over both columns.</summary>
        private void _AddRow(Control left, Control right)
        {
            // RowCount++ yields the old count as the new row's index: the first call gets row 0
            // and leaves RowCount at 1.
            int row = this._table.RowCount++;
            this._table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // Labels and check boxes size to their text and sit at the left of their cell.
            if (left is Label || left is CheckBox)
            {
                left.AutoSize = true;
                left.Anchor = AnchorStyles.Left;
            }
            this._table.Controls.Add(left, 0, row);
            if (right == null)
            {
                // With no editor, the left control takes both columns.
                this._table.SetColumnSpan(left, 2);
                return;
            }
            // Editors fill their cell. Buttons keep their size and follow the Anchor set in
            // InitializeComponent, with OK to the right and Cancel to the left, so the pair meets
            // at the column border.
            if (!(right is Button))
                right.Dock = DockStyle.Fill;
            this._table.Controls.Add(right, 1, row);
        }
    }
}

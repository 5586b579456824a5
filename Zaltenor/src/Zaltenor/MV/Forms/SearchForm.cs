/*
 * Collects mail search criteria in a reusable, modeless dialog and turns them into regex patterns
 * and a SearchOptions flag set. The private _options field drives everything: _LoadOption reads it
 * from settings, _UpdateOptionsVisible copies it into the check boxes, and _SetOptions rebuilds it
 * from the check boxes when Search is pressed. The search click then saves options, updates
 * history and raises BeginSearch. The mask properties pass each text box through
 * ConvertMask2Regex, so their output depends on the UseRegExp and MatchWord bits in _options at
 * the moment they are read. The IncludeEml, IncludeMsg and IncludePst bits are set when a file
 * type is excluded, not included.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Context = Zaltenor.Toys.Context;
using Zaltenor.Toys;
using Zaltenor.Mail;
using Zaltenor.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;

namespace Zaltenor.MV.Forms
{
    internal partial class SearchForm : BaseForm
    {
        /// <summary>
        /// Optional callback that receives the search text on _Done; when set, it takes over
        /// history updating from UpdateSearch.
        /// </summary>
        private Action<string> updateSearchFromMain;
        /// <summary>
        /// Only subfolders is set, and the file-type bits mean exclusion, so this default searches
        /// eml, msg and pst files together.
        /// </summary>
        static readonly SearchOptions DefaultSearchOptions = SearchOptions.IncludeSubfolders;
        /// <summary>
        /// Shared by the mask converters, the Include* getters, the check boxes and the saved
        /// settings.
        /// </summary>
        private SearchOptions _options;
        /// <summary>
        /// True only while the Search click is running, so the Include* getters consult _options
        /// only during BeginSearch.
        /// </summary>
        private bool _isExtendedSearch = false;
        private bool _isPSTMode;

        public SearchForm(Action<string> updateSearch = null)
        {
            InitializeComponent();
            // Outside design mode, stores the callback and loads saved options and the start
            // directory.
            if (!DesignMode)
            {
                updateSearchFromMain = updateSearch;            
                _Init();
            }
        }

        #region Properties

        /// <summary>
        /// Raised synchronously from the Search click, with null event args, after options are
        /// rebuilt and saved.
        /// </summary>
        public event EventHandler<EventArgs> BeginSearch;
        public ComboBoxEdit History
        {
            get { return _comboBoxEditHistory; }
        }

        public string Directory
        {
            get { return _buttonEditDirectory.Text; }
            set
            {
                // A null value leaves the current directory unchanged; UpdateDirectory relies on
                // this when Path.GetDirectoryName returns null for a root path.
                if (value != null)
                    _buttonEditDirectory.Text = value;
            }
        }

        public bool PSTMode
        {
            get { return _isPSTMode; }
            set
            {
                // In PST mode the folder picker and file-type boxes are disabled, and _SetOptions
                // sets no file-type bits, so every type reads as included.
                _isPSTMode = value;
                labelControl1.Text = _isPSTMode
                                         ? Localizer.Form_SearchMail_LookInPST
                                         : Localizer.Form_SearchMail_LookInDirectory;
                _buttonEditDirectory.Enabled = !_isPSTMode;
                _checkEditIncEml.Enabled = !_isPSTMode;
                _checkEditIncMsg.Enabled = !_isPSTMode;
                _checkEditIncPst.Enabled = !_isPSTMode;
            }
        }

        public string HeaderMask
        {
            get { return ConvertMask2Regex(_textEditHeader.Text); }
        }

        public string FromMask
        {
            get { return ConvertMask2Regex(_textEditFrom.Text); }
        }

        public string CCMask
        {
            get { return ConvertMask2Regex(_textEditCC.Text); }
        }

        public string ToMask
        {
            get { return ConvertMask2Regex(_textEditTo.Text); }
        }

        public string SubjectMask
        {
            get { return ConvertMask2Regex(_textEditSubject.Text); }
        }

        public string BodyMask
        {
            get { return ConvertMask2Regex(_textEditMessage.Text); }
        }

        /// <summary>
        /// DateEdit reports an empty date as DateTime.MinValue; IsEmpty and _ValidateDates treat
        /// that value as no date chosen.
        /// </summary>
        public DateTime StartDate
        {
            get { return _dateEditStart.DateTime; }
        }

        public DateTime EndDate
        {
            get { return _dateEditEnd.DateTime; }
        }

        public string Mask
        {
            get { return ConvertMask2Regex(_comboBoxEditHistory.Text); }
            set
            {
                if (value != null)
                    _comboBoxEditHistory.Text = value;
            }
        }

        public bool IncludeEml
        {
            get
            {
                // Outside the Search click these getters always report true. During it, a set bit
                // means the type is excluded, so the result is the bit's negation.
                if (!IsExtendedSearch)
                    return true;
                return (_options & SearchOptions.IncludeEml) != SearchOptions.IncludeEml;
            }
        }

        public bool IncludeMsg
        {
            get
            {
                if (!IsExtendedSearch)
                    return true;
                return (_options & SearchOptions.IncludeMsg) != SearchOptions.IncludeMsg;
            }
        }

        public bool IncludePst
        {
            get
            {
                if (!IsExtendedSearch)
                    return true;
                return (_options & SearchOptions.IncludePst) != SearchOptions.IncludePst;
            }
        }

        public bool IsAdvancedSearch
        {
            // Index 1 is the Advanced page, the second page added to the tab control.
            get { return _tabControl.SelectedTabPageIndex == 1; }
        }

        public bool IsExtendedSearch
        {
            get { return _isExtendedSearch; }
            set
            {
                // Leaving extended mode resets _options to subfolders, body and search with no
                // type bits, so later mask reads use plain non-regex conversion.
                if (!value)
                {
                    _options = 0;
                    _options |= SearchOptions.IncludeSubfolders;
                    _options |= SearchOptions.IncludeBody;
                    _options |= SearchOptions.Search;
                }
                _isExtendedSearch = value;
            }
        }

        public bool IsEmpty
        {
            get
            {
                // Empty means no text criterion and neither date set; it is also empty when all
                // three file types are excluded.
                if (string.IsNullOrEmpty(FromMask) && string.IsNullOrEmpty(CCMask)
                    && string.IsNullOrEmpty(ToMask) &&
                    string.IsNullOrEmpty(SubjectMask) && string.IsNullOrEmpty(HeaderMask)
                    && string.IsNullOrEmpty(BodyMask) && string.IsNullOrEmpty(Mask)
                    && StartDate.Equals(DateTime.MinValue) && EndDate.Equals(DateTime.MinValue))
                {
                    return true;
                }
                if (!IncludeEml && !IncludeMsg && !IncludePst)
                    return true;
                return false;
            }
        }

        public SearchOptions Options
        {
            get { return _options; }
            set { _options = value; }
        }

        #endregion

        #region Public Function

        public void ShowSearch(Form form = null)
        {
            // Reloading from settings discards any check box changes not yet saved by a search,
            // and restores the saved window location.
            _LoadOption();
            _UpdateOptionsVisible();
            // With no owner the form is only made visible; with one it is shown as an owned
            // window.
            if (form == null)
                Visible = true;
            else
                Show(form);
        }

        public void UpdateDirectory(string root)
        {
            // Either a parsed container path or a file recognised as a container switches to PST
            // mode and keeps the path itself as the search root.
            if ((MailContainerPath.TryParse(root, out var _)) || (Helper.IsMailContainer(root)))
            {
                PSTMode = true;
                Directory = root;
            }
            else
            {
                PSTMode = false;
                // A single mail file is replaced by its folder, so the search runs over that
                // folder.
                if (Helper.IsMailFile(root))
                    Directory = Path.GetDirectoryName(root);
                else
                    Directory = root;
            }
            // Refreshes the check boxes, since the PSTMode setter changes which ones are enabled.
            _UpdateOptionsVisible();
        }

        protected override void _UpdateLocalization()
        {
            this.Text = Localizer.Form_SearchMail_Caption;

            // The look-in label depends on the mode, so it is chosen here as well as in the
            // PSTMode setter.
            labelControl1.Text = PSTMode
                                     ? Localizer.Form_SearchMail_LookInPST
                                     : Localizer.Form_SearchMail_LookInDirectory;

            _tabPageSearch.Text = Localizer.Form_SearchMail_SearchTab;
            _tabPageAdvacedSearch.Text = Localizer.Form_SearchMail_AdvancedSearchTab;

            labelControl2.Text = Localizer.Form_SearchMail_TextForSearch;

            groupControl1.Text = Localizer.Form_SearchMail_Date;
            labelControl9.Text = Localizer.Form_SearchMail_StartDate;
            labelControl10.Text = Localizer.Form_SearchMail_EndDate;

            groupControl2.Text = Localizer.Form_SearchMail_FindOptions;

            _checkEditUseRegexp.Text = Localizer.Form_SearchMail_UseRegularExp;
            _checkEditIncSubFolders.Text = Localizer.Form_SearchMail_WithSubfolders;

            _btnSearch.Text = Localizer.Form_SearchMail_SearchButton;
            _btnCancel.Text = Zaltenor.Toys.Localizer.Cancel;
            _checkEditIncEml.Text = Localizer.Form_SearchMail_LookInEml;
            _checkEditIncMsg.Text = Localizer.Form_SearchMail_LookInMsg;
            _checkEditIncPst.Text = Localizer.Form_SearchMail_LookInPst;

            labelControl3.Text = Localizer.Form_SearchMail_From;
            labelControl4.Text = Localizer.Form_SearchMail_Subject;
            labelControl5.Text = Localizer.Form_SearchMail_HeaderText;
            labelControl6.Text = Localizer.Form_SearchMail_To;
            labelControl7.Text = Localizer.Form_SearchMail_CC;
            labelControl8.Text = Localizer.Form_SearchMail_Body;

            checkEditMatchCase.Text = Localizer.Form_SearchMail_MatchCase;
            checkEditWholeWord.Text = Localizer.Form_SearchMail_MatchWholeWord;
            checkEditRegex.Text = Localizer.Form_SearchMail_UseRegularExp;
        }

        internal void _Init()
        {
            // The default look-in location is the root of the system drive, for example "C:\" ("/" on Mono).
            Directory = Path.GetPathRoot(typeof(object).Assembly.Location);
            _LoadOption();
            _UpdateOptionsVisible();
        }

        internal void _Done()
        {
            // Saves options before the caller's callback or history update, so settings hold this
            // search even if the callback throws.
            _SaveOption();
            if (updateSearchFromMain != null)
            {
                updateSearchFromMain(_comboBoxEditHistory.Text);
            }
            else
            {
                UpdateSearch(_comboBoxEditHistory.Text);
            }
        }

        /// <summary>
        /// History is newest first and capped at 10 entries. An empty text, or one already in the
        /// list, is neither added nor moved, so an eleventh distinct search drops the oldest.
        /// </summary>
        public void UpdateSearch(string newText)
        {
            if (string.IsNullOrEmpty(newText) || History.Properties.Items.Contains(newText))
                return;
            History.Properties.Items.Insert(0, newText);
            while (History.Properties.Items.Count > 10)
                History.Properties.Items.RemoveAt(History.Properties.Items.Count - 1);
        }

        /// <summary>
        /// Each Include* box is checked when its bit is clear. For example, subfolders plus the pst
        /// bit gives subfolders, eml and msg checked and pst unchecked.
        /// </summary>
        internal void _UpdateOptionsVisible()
        {
            SuspendLayout();

            _checkEditIncSubFolders.Checked = ((_options & SearchOptions.IncludeSubfolders) > 0);
            _checkEditIncEml.Checked = ((_options & SearchOptions.IncludeEml) == 0);
            _checkEditIncMsg.Checked = ((_options & SearchOptions.IncludeMsg) == 0);
            _checkEditIncPst.Checked = ((_options & SearchOptions.IncludePst) == 0);

            // Both regex boxes mirror the single UseRegExp bit; only checkEditRegex is read back
            // in _SetOptions.
            _checkEditUseRegexp.Checked = ((_options & SearchOptions.UseRegExp) > 0);
            checkEditRegex.Checked = ((_options & SearchOptions.UseRegExp) > 0);
            checkEditMatchCase.Checked = ((_options & SearchOptions.MatchCase) > 0);
            checkEditWholeWord.Checked = ((_options & SearchOptions.MatchWord) > 0);
            // Set directly because CheckedChanged does not fire when the box already held the same
            // value.
            _comboBoxEditHistory.Properties.CaseSensitiveSearch = checkEditMatchCase.Checked;

            ResumeLayout();
        }

        internal void _SaveOption()
        {
            // Stored as the enum's text form, which _LoadOption parses back with Enum.Parse.
            AppContext.Settings.SearchMailIOptions = _options.ToString();
            AppContext.Settings.SearchFormLocation = Location;
        }

        /// <summary>
        /// An empty setting keeps the current _options. An unparsable one falls back to
        /// DefaultSearchOptions.
        /// </summary>
        internal void _LoadOption()
        {
            try
            {
                string options = AppContext.Settings.SearchMailIOptions;
                if (!string.IsNullOrEmpty(options))
                    _options = (SearchOptions)Enum.Parse(typeof(SearchOptions), options);
            }
            catch
            {
                _options = DefaultSearchOptions;
            }
            // Location is restored even when parsing fails, since it sits outside the try block.
            Location = AppContext.Settings.SearchFormLocation;
        }

        #endregion

        #region Event Handlers

        private void _SimpleButton2_Click(object sender, EventArgs e)
        {
            // The Search page's Visible flag identifies the active tab; on the Advanced tab the
            // quick-search text is cleared so only the field masks apply.
            if (_tabPageSearch.Visible && !string.IsNullOrEmpty(_comboBoxEditHistory.Text))
                Mask = _comboBoxEditHistory.Text;
            else
                Mask = string.Empty;
            // Order matters: extended mode makes Include* read _options, _SetOptions fills it,
            // _Done saves it and updates history, and handlers read everything during BeginSearch
            // before the reset on the last line.
            IsExtendedSearch = true;
            _SetOptions();
            Visible = false;
            _Done();
            BeginSearch?.Invoke(this, null);
            IsExtendedSearch = false;
        }

        private void _SimpleButton1_Click(object sender, EventArgs e)
        {
            Visible = false;
        }

        private void SearchForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A user close is turned into a hide so the same instance can be shown again; other
            // close reasons let the form close.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Visible = false;
            }
            // Runs on every close, including the hidden user close, so options and history are
            // saved then too.
            _Done();
        }

        private void _ButtonEdit_ButtonPressed(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            var dlgFolder = new FolderBrowserDialog();
            // Starts from the current directory, or from the last folder picked when none is set;
            // a confirmed choice updates both.
            if (!string.IsNullOrEmpty(Directory))
                dlgFolder.SelectedPath = Directory;
            else
                dlgFolder.SelectedPath = AppContext.Settings.LastOpenFolder;

            if (DialogResult.OK == dlgFolder.ShowDialog(Context.MainForm))
            {
                AppContext.Settings.LastOpenFolder = dlgFolder.SelectedPath;
                Directory = dlgFolder.SelectedPath;
            }
            dlgFolder.Dispose();
        }

        private void _SetOptions()
        {
            // _options starts at zero here, so the mask reads below use plain conversion and are
            // empty only when their text box is empty.
            _options = new SearchOptions();
            if (_tabPageSearch.Visible)
            {
                if (!string.IsNullOrEmpty(Mask))
                {
                    _options |= SearchOptions.Search;
                    _options |= SearchOptions.IncludeBody;
                }
                // Advanced fields are cleared on a quick search so their old text cannot leak into
                // the next search's masks.
                _textEditFrom.Text = string.Empty;
                _textEditTo.Text = string.Empty;
                _textEditCC.Text = string.Empty;
                _textEditSubject.Text = string.Empty;
                _textEditMessage.Text = string.Empty;
                _textEditHeader.Text = string.Empty;
            }
            else
            {
                // Address and subject fields set Search, while body and header fields set
                // IncludeBody; on the Advanced tab Mask is already empty.
                if (!string.IsNullOrEmpty(FromMask) || !string.IsNullOrEmpty(ToMask) || !string.IsNullOrEmpty(CCMask)
                    || !string.IsNullOrEmpty(SubjectMask))
                    _options |= SearchOptions.Search;
                if (!string.IsNullOrEmpty(BodyMask) || !string.IsNullOrEmpty(HeaderMask))
                    _options |= SearchOptions.IncludeBody;
            }
            if (_checkEditIncSubFolders.Checked)
                _options |= SearchOptions.IncludeSubfolders;
            if (!_isPSTMode)
            {
                // An unchecked box sets the matching bit, which the Include* getters and
                // _UpdateOptionsVisible read as excluded.
                if (!_checkEditIncEml.Checked)
                    _options |= SearchOptions.IncludeEml;
                if (!_checkEditIncMsg.Checked)
                    _options |= SearchOptions.IncludeMsg;
                if (!_checkEditIncPst.Checked)
                    _options |= SearchOptions.IncludePst;
            }

            if (checkEditRegex.Checked)
                _options |= SearchOptions.UseRegExp;
            if (checkEditMatchCase.Checked)
                _options |= SearchOptions.MatchCase;
            if (checkEditWholeWord.Checked)
                _options |= SearchOptions.MatchWord;
        }

        #endregion

        #region Private Function

        private bool _ValidateDates(DateTime startDate, DateTime endDate)
        {
            // Either date at MinValue means that bound is unset, so any pair with an unset bound
            // passes.
            bool end = endDate.Equals(DateTime.MinValue);
            bool start = startDate.Equals(DateTime.MinValue);

            if (end || start)
                return true;
            // Two set dates pass only in order; equal dates are accepted.
            return startDate <= endDate;
        }

        private string RegexpEscapeString(string mask)
        {
            // Each listed character gets a backslash before it, for example "50%" becomes "50\%"
            // and "a.b" becomes "a\.b".
            char[] specialChars = "^$[]{}().,\\?+*&:%<>|".ToCharArray();

            // A string with none of these characters is returned as is, without building a new
            // one.
            if (mask.IndexOfAny(specialChars) != -1)
            {
                List<char> specialCharsList = new List<char>(specialChars);

                StringBuilder maskResult = new StringBuilder();
                foreach (char chr in mask)
                {
                    if (specialCharsList.Contains(chr))
                        maskResult.Append('\\');                   
                    maskResult.Append(chr);                    
                }                
                
                return maskResult.ToString();
            }
                
            return mask;
        }

        private string ConvertMask2Regex(string mask)
        {
            string retVal = mask;
            // With UseRegExp and no MatchWord the mask is returned exactly as typed.
            if ((_options & SearchOptions.UseRegExp) != 0)
            {
                if ((_options & SearchOptions.MatchWord) != 0)
                {
                    // Anchors and word boundaries are stripped before wrapping, so "^cat$" becomes
                    // "\bcat\b", while "^$" strips to empty and yields an empty pattern.
                    retVal = retVal.Replace("^", "");
                    retVal = retVal.Replace("$", "");
                    retVal = retVal.Replace(@"\b", "");
                    if (!string.IsNullOrEmpty(retVal))
                        retVal = @"\b" + retVal + @"\b";
                    else
                        retVal = string.Empty;
                }
            }
            else
            {
                // Plain text is escaped, then wrapped: "cat" becomes "\bcat\b" with MatchWord,
                // otherwise "\w*cat\w*". Empty input stays empty, so the emptiness checks still
                // work.
                retVal = RegexpEscapeString(retVal);
                if ((_options & SearchOptions.MatchWord) != 0)
                {
                    if (!string.IsNullOrEmpty(retVal))
                        retVal = @"\b" + retVal + @"\b";
                    else
                        retVal = string.Empty;
                }
                else
                {
                    if (!string.IsNullOrEmpty(retVal))
                        retVal = @"\w*" + retVal + @"\w*";
                    else
                        retVal = string.Empty;
                }
            }
            return retVal;
        }
        #endregion

        private void _dateEditStart_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            // Clearing a date is always allowed; otherwise the change is cancelled when it would
            // put start after end, keeping the old value.
            if (e.NewValue == null)
                return;
            e.Cancel = !_ValidateDates((DateTime)e.NewValue, _dateEditEnd.DateTime);
        }

        private void _dateEditEnd_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            if (e.NewValue == null)
                return;
            e.Cancel = !_ValidateDates(_dateEditStart.DateTime, (DateTime)e.NewValue);
        }

        private void SearchForm_Activated(object sender, EventArgs e)
        {
            Focus();
            // Puts the caret in the search text box each time the form is activated.
            _comboBoxEditHistory.Focus();
        }

        /// <summary>
        /// Keeps the history box's case-sensitive lookup in line with the Match case box.
        /// </summary>
        private void checkEditMatchCase_CheckedChanged(object sender, EventArgs e) => _comboBoxEditHistory.Properties.CaseSensitiveSearch = checkEditMatchCase.Checked;
    }
}

/*
 * A dialog that lets the user make the ProgId held in _prog_id the handler for seven file
 * extensions. The constructor reads each extension's current association to tick its box, disables
 * Apply, and locks boxes that are already associated. Ticking or unticking any box turns Apply
 * back on. Apply and OK both run _Associate, which registers the ticked extensions and then locks
 * them again. On Load, each box's tooltip shows the ProgId currently registered for its extension.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;

using Zaltenor.Toys.FileAssociation;

using DevExpress.XtraEditors;

using Zaltenor.MV.Forms;

namespace Zaltenor.MV.Forms
{
    internal partial class FileAssocSettings : Zaltenor.Forms.BaseForm
    {
        /// <summary>
        /// The one ProgId used for every check, set and lock call in this form, shared by all
        /// instances.
        /// </summary>
        static private string _prog_id = Properties.Resources.FileAssoc_ProgId;

        private AssociationManager fa = new AssociationManager();

        public FileAssocSettings(bool startup)
        {
            InitializeComponent();

            if (!this.DesignMode)
            {
                // At startup Apply is hidden and OK is moved into its slot, so only OK and Cancel
                // are offered.
                if (startup)
                {
                    this.simpleButton_Apply.Visible = false;
                    this.simpleButton_OK.Left = this.simpleButton_Apply.Left;
                }
                else
                {
                    this.checkEdit_dontShowAgain.Visible = false;
                }

                // Setting Checked here fires CheckedChanged, which enables Apply, so the reset to
                // disabled below must come after all seven assignments.
                checkEdit_MSG.Checked = fa.IsAssociated(_prog_id, Properties.Resources.FileAssoc_ExtMSG);
                checkEdit_EML.Checked = fa.IsAssociated(_prog_id, Properties.Resources.FileAssoc_ExtEML);
                checkEdit_MBOX.Checked = fa.IsAssociated(_prog_id, Properties.Resources.FileAssoc_ExtMBOX);
                checkEdit_PST.Checked = fa.IsAssociated(_prog_id, Properties.Resources.FileAssoc_ExtPST);
                checkEdit_OST.Checked = fa.IsAssociated(_prog_id, Properties.Resources.FileAssoc_ExtOST);
                checkEdit_MHT.Checked = fa.IsAssociated(_prog_id, Properties.Resources.FileAssoc_ExtMHT);
                checkEdit_MHTML.Checked = fa.IsAssociated(_prog_id, Properties.Resources.FileAssoc_ExtMHTML);
                this.simpleButton_Apply.Enabled = false;

                _GUIDisableLogic();
            }
        }

        /// <summary>
        /// Returns false in every case, without reading any setting.
        /// </summary>
        public static bool NeedToShow()
        {
            return false;
        }

        #region Misc
        /// <summary>
        /// Swaps the captions set in InitializeComponent for localized text, covering all seven
        /// boxes, both labels' neighbours and the three buttons.
        /// </summary>
        protected override void _UpdateLocalization()
        {
            this.Text = Localizer.Form_FileAssoc_Caption;
            this.checkEdit_MSG.Text = Localizer.Form_FileAssoc_MSG;
            this.checkEdit_EML.Text = Localizer.Form_FileAssoc_EML;
            this.checkEdit_MBOX.Text = Localizer.Form_FileAssoc_MBOX;
            this.checkEdit_PST.Text = Localizer.Form_FileAssoc_PST;
            this.checkEdit_OST.Text = Localizer.Form_FileAssoc_OST;
            this.checkEdit_MHT.Text = Localizer.Form_FileAssoc_MHT;
            this.checkEdit_MHTML.Text = Localizer.Form_FileAssoc_MHTML;
            this.checkEdit_dontShowAgain.Text = Localizer.Form_FileAssoc_Show;
            this.labelControl1.Text = Localizer.Form_FileAssoc_Msg;
            this.simpleButton_Apply.Text = Zaltenor.Toys.Localizer.Apply;
            this.simpleButton_Cancel.Text = Zaltenor.Toys.Localizer.Cancel;
            this.simpleButton_OK.Text = Zaltenor.Toys.Localizer.Ok;
        }

        /// <summary>
        /// Only ticked boxes are registered; an unticked box never removes an existing association,
        /// so unticking has no effect on the system.
        /// </summary>
        private void _Associate()
        {
            if (checkEdit_MSG.Checked)
                fa.SetAssociation(_prog_id, Properties.Resources.FileAssoc_ExtMSG);
            if (checkEdit_EML.Checked)
                fa.SetAssociation(_prog_id, Properties.Resources.FileAssoc_ExtEML);
            if (checkEdit_MBOX.Checked)
                fa.SetAssociation(_prog_id, Properties.Resources.FileAssoc_ExtMBOX);
            if (checkEdit_PST.Checked)
                fa.SetAssociation(_prog_id, Properties.Resources.FileAssoc_ExtPST);
            if (checkEdit_OST.Checked)
                fa.SetAssociation(_prog_id, Properties.Resources.FileAssoc_ExtOST);
            if (checkEdit_MHT.Checked)
                fa.SetAssociation(_prog_id, Properties.Resources.FileAssoc_ExtMHT);
            if (checkEdit_MHTML.Checked)
                fa.SetAssociation(_prog_id, Properties.Resources.FileAssoc_ExtMHTML);

            // Set on every run, even when no box is ticked, so a run of Apply or OK with nothing
            // ticked still marks the popup as not to be shown again.
            AppContext.Settings.FileAssocPopup_DontShowAgain = true;

            // Re-reads the associations just written, so each type that was registered is now
            // locked against further change here.
            _GUIDisableLogic();
        }

        /// <summary>
        /// Locks every box whose type is already associated with _prog_id. Nothing re-enables a
        /// box, so once a type is taken over it can't be unchecked from this dialog.
        /// </summary>
        private void _GUIDisableLogic()
        {
            if (fa.IsAssociated(_prog_id, Properties.Resources.FileAssoc_ExtMSG))
                checkEdit_MSG.Enabled = false;
            if (fa.IsAssociated(_prog_id, Properties.Resources.FileAssoc_ExtEML))
                checkEdit_EML.Enabled = false;
            if (fa.IsAssociated(_prog_id, Properties.Resources.FileAssoc_ExtMBOX))
                checkEdit_MBOX.Enabled = false;
            if (fa.IsAssociated(_prog_id, Properties.Resources.FileAssoc_ExtPST))
                checkEdit_PST.Enabled = false;
            if (fa.IsAssociated(_prog_id, Properties.Resources.FileAssoc_ExtOST))
                checkEdit_OST.Enabled = false;
            if (fa.IsAssociated(_prog_id, Properties.Resources.FileAssoc_ExtMHT))
                checkEdit_MHT.Enabled = false;
            if (fa.IsAssociated(_prog_id, Properties.Resources.FileAssoc_ExtMHTML))
                checkEdit_MHTML.Enabled = false;
        }
        #endregion Misc

        #region GUI Events
        private void simpleButton_Apply_Click(object sender, EventArgs e)
        {
            _Associate();

            // _Associate does not change any Checked value, so no CheckedChanged fires and Apply
            // stays off until the user toggles a box again.
            this.simpleButton_Apply.Enabled = false;
        }

        /// <summary>
        /// Shared handler wired to all seven type boxes; any toggle, including one made in the
        /// constructor, marks the dialog as having unapplied changes.
        /// </summary>
        private void checkEdit_MSG_CheckedChanged(object sender, EventArgs e)
        {
            this.simpleButton_Apply.Enabled = true;
        }

        /// <summary>
        /// OK's DialogResult closes the dialog once this handler has registered the ticked types.
        /// </summary>
        private void simpleButton_OK_Click(object sender, EventArgs e)
        {
            _Associate();
        }

        /// <summary>
        /// Tooltips are read once at load, so after Apply they still show the handler that was
        /// registered before it ran.
        /// </summary>
        private void FileAssocSettings_Load(object sender, EventArgs e)
        {
            this.checkEdit_MSG.ToolTip = fa.GetProgIdByExtension(Properties.Resources.FileAssoc_ExtMSG);
            this.checkEdit_EML.ToolTip = fa.GetProgIdByExtension(Properties.Resources.FileAssoc_ExtEML);
            this.checkEdit_MBOX.ToolTip = fa.GetProgIdByExtension(Properties.Resources.FileAssoc_ExtMBOX);
            this.checkEdit_PST.ToolTip = fa.GetProgIdByExtension(Properties.Resources.FileAssoc_ExtPST);
            this.checkEdit_OST.ToolTip = fa.GetProgIdByExtension(Properties.Resources.FileAssoc_ExtOST);
            this.checkEdit_MHT.ToolTip = fa.GetProgIdByExtension(Properties.Resources.FileAssoc_ExtMHT);
            this.checkEdit_MHTML.ToolTip = fa.GetProgIdByExtension(Properties.Resources.FileAssoc_ExtMHTML);
        }
        #endregion GUI Events
    }
}

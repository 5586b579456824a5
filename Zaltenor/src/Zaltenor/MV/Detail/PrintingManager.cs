/*
 * Builds a printable report from one or more mail messages, and keeps a lock-guarded cache of
 * per-file passwords alongside it. Callers run Begin, then AddMail or AddMailHeader once per
 * message, then End, and only then Print or PrintPreview. Clear resets the report. Each message
 * becomes two Record entries in a shared list: its header converted to RTF, then its body as RTF.
 * A single rich-text label in the Detail band binds its Rtf to each record's Data value. The
 * _allowChange flag, set by Begin and reset by End, decides whether added mails are accepted, and
 * the mail counter picks the printed document name.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace Zaltenor.MV.Detail
{
    /// <summary>
    /// Static caching of passwords of files
    /// </summary>
    static class PasswordCacher
    {
        /// <summary>
        /// Every read and write of the password list below takes this lock, so the cache can be
        /// used from several threads.
        /// </summary>
        static object locker = new object();
        /// <summary>
        /// Holds path/password pairs in insertion order, with at most one pair per path because
        /// AddPassword checks for the path before adding.
        /// </summary>
        static System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> cachedPasswods = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>();

        /// <summary>
        /// Adds password of file if it is not cached yet
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="password"></param>
        public static void AddPassword(string filePath, string password)
        {
            lock (locker)
            {
                // Keeps the first password stored for a path: a later call for the same path is
                // ignored and does not replace it. Paths are compared with case-sensitive string
                // equality.
                if (cachedPasswods.Where(x => x.Key == filePath).Count() == 0)
                    cachedPasswods.Add(new System.Collections.Generic.KeyValuePair<string, string>(filePath, password));
            }
        }

        /// <summary>
        /// Determines whether password of file is cached
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool IsFileAdded(string filePath)
        {
            // Uses the same case-sensitive path match as AddPassword, under its lock.
            lock (locker)
            {
                if (cachedPasswods.Where(x => x.Key == filePath).Count() > 0)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Returns the cached password for the path, or an empty string when the path was never
        /// added.
        /// </summary>
        public static string GetPassword(string filePath)
        {
            // Stays empty unless exactly one matching entry is found.
            string result = "";
            lock (locker)
            {
                // Distinct compares both key and value. Since AddPassword stores one pair per
                // path, the list holds zero or one entry.
                var list = cachedPasswods.Where(x => x.Key == filePath).Distinct().ToList();
                if (list != null && list.Count == 1)
                    result = list[0].Value;
            }
            return result;
        }
    }

    /// <summary>
    /// Manager of printing mails in MailViewer
    /// </summary>
    class PrintingManager : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Allow changing printing document
        /// </summary>
        private bool _allowChange;
        /// <summary>
        /// Name printing document
        /// </summary>
        private string _docName;
        /// <summary>
        /// The mail number
        /// </summary>
        private int mailCounter;
        /// <summary>
        /// The date format
        /// </summary>
        private string dateFormat;
        /// <summary>
        /// Show date fields in local time
        /// </summary>
        private bool showLocalTime;
        /// <summary>
        /// The page break
        /// </summary>
        private DevExpress.XtraReports.UI.XRPageBreak xrPageBreak;

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRControlStyle xrControlStyle1;
        private DevExpress.XtraReports.UI.TopMarginBand topMarginBand1;
        private DevExpress.XtraReports.UI.BottomMarginBand bottomMarginBand1;
        /// <summary>
        /// With BeforeBandExceptFirstEntry set in InitializeComponent, each group after the first
        /// starts on a new page.
        /// </summary>
        private DevExpress.XtraReports.UI.GroupFooterBand groupFooter;
        private DevExpress.XtraReports.UI.GroupHeaderBand groupHeader;

        /// <summary>
        /// Creates bound label
        /// </summary>
        /// <param name="bindingMember"></param>
        private void AddBoundLabel(string bindingMember)
        {
            // Builds the one data-bound control that renders every record. CanGrow and CanShrink
            // let its height follow each record's RTF content.
            DevExpress.XtraReports.UI.XRRichText label = new DevExpress.XtraReports.UI.XRRichText();
            label.CanShrink = true;
            label.CanGrow = true;
            // Swaps only the font family to monospace and keeps the label's current font size.
            label.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, label.Font.Size);
            label.LocationFloat = new DevExpress.Utils.PointFloat(0f, 0f);
            // Fills the printable width minus a further 4 units. For example, a page 850 units
            // wide with the 100 and 50 side margins set in InitializeComponent gives 850 - 100 -
            // 50 - 4 = 696.
            float labeWidth = this.PageSize.Width - this.Margins.Left - this.Margins.Right - 2 * 2;
            label.SizeF = new System.Drawing.SizeF(labeWidth, 1f);
            label.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;

            // Flips the shared page break each time this label prints a record.
            label.BeforePrint += (Label_BeforePrint);
            
            this.Detail.Controls.Add(label);
            // Binds the label's Rtf to the Data property of each Record in the report's data
            // source, so every record is rendered as rich text.
            label.DataBindings.Add("Rtf", null, bindingMember);
        }

        /// <summary>
        /// Default width of enhanced preview image
        /// </summary>
        public int DefaultEmfWidth = 800;

        /// <summary>
        /// Temp folder for images etc
        /// </summary>
        private string _tempFolder = Zaltenor.Toys.TempFolder.CreateFolder();

        /// <summary>
        /// Data source of mail data of records
        /// </summary>
        private System.Collections.ArrayList listDataSource = new System.Collections.ArrayList();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dateFormat">Format of the dates in the mail headers</param>
        /// <param name="showLocalTime">Show date fields in local time</param>
        internal PrintingManager(string dateFormat, bool showLocalTime)
        {
            // Both values are stored before any mail is added because AddMail passes them to the
            // header builder.
            this.dateFormat = dateFormat;
            this.showLocalTime = showLocalTime;
            InitializeComponent();
            // The report is bound to the list object itself, so records added later by AddMail are
            // seen when CreateDocument runs.
            this.DataSource = this.listDataSource;
        }

        /// <summary>
        /// Print Preview Dialog Loading event callback
        /// </summary>
        /// <param name="sender">As PrintPreviewFormEx</param>
        /// <param name="e"></param>
        internal void PreviewFormEx_Load(object sender, EventArgs e)
        {
            using (new Zaltenor.Toys.Log("PrintingManager.PreviewFormEx_Load()"))
            {
                DevExpress.XtraPrinting.Preview.PrintPreviewFormEx form = (DevExpress.XtraPrinting.Preview.PrintPreviewFormEx)sender;
                // Turns on editing-field highlighting in both the printing system and the preview
                // control of the form that raised the event.
                form.PrintingSystem.ExecCommand(DevExpress.XtraPrinting.PrintingSystemCommand.HighlightEditingFields, new object[] { true });
                form.PrintControl.ExecCommand(DevExpress.XtraPrinting.PrintingSystemCommand.HighlightEditingFields, new object[] { true });
            }
        }

        /// <summary>
        /// Document name
        /// </summary>
        private string DocumentName
        {
            get
            {
                return this._docName;
            }
            set
            {
                this._docName = value;
            }
        }

        /// <summary>
        /// Clears document
        /// </summary>
        internal void Clear()
        {
            using (new Zaltenor.Toys.Log("PrintingManager.Clear()"))
            {
                // Removes the label and page break added by Begin, regenerates the now empty
                // document, then resets the counter and the record list.
                this.Detail.Controls.Clear();
                this.CreateDocument();
                this.mailCounter = 0;
                this.listDataSource.Clear();
            }
        }
        /// <summary>
        /// Starts adding documents
        /// </summary>
        internal void Begin()
        {
            using (new Zaltenor.Toys.Log("PrintingManager.Begin()"))
            {
                // Opens the gate that AddMail and AddMailHeader check, so mails are accepted only
                // between Begin and End.
                this._allowChange = true;
                // Groups rows by a field named "ID" in the group header band.
                DevExpress.XtraReports.UI.GroupField groupField = new DevExpress.XtraReports.UI.GroupField("ID");
                                this.groupHeader.GroupFields.Add(groupField);
                // Adds the bound label before the page break, so both share the Detail band at its
                // top-left corner.
                AddBoundLabel("Data");

                // Create a page break and add it to the report's Detail band.
                xrPageBreak = new DevExpress.XtraReports.UI.XRPageBreak();
                xrPageBreak.Name = "PageBreak1";
                xrPageBreak.LocationF = new System.Drawing.PointF(0f, 0f);
                this.Detail.Controls.Add(xrPageBreak);
            }
        }

        /// <summary>
        /// Ends adding documents
        /// </summary>
        internal void End()
        {
            using (new Zaltenor.Toys.Log("PrintingManager.End()"))
            {
                // Builds the pages from the records gathered so far. The list and counter are then
                // reset and the gate closed, so later AddMail calls do nothing until Begin runs
                // again.
                this.CreateDocument();
                this.mailCounter = 0;
                this.listDataSource.Clear();
                this._allowChange = false;
            }
        }
        /// <summary>
        /// Add mail to print
        /// </summary>
        /// <param name="header"></param>
        internal void AddMailHeader(Zaltenor.Mail.MailHeader header)
        {
            using (new Zaltenor.Toys.Log("PrintingManager.AddMailHeader()"))
            {
                if (!this._allowChange)
                    return;
                // The wrapper is disposed right after AddMail, which copies what it needs out of
                // the mail into RTF strings.
                using (Zaltenor.Mail.IMailItem mail = new Zaltenor.MV.Mail.MessageMailItem(header))
                {
                    AddMail(mail);
                }
            }
        }

        /// <summary>
        /// Add mail to print
        /// </summary>
        /// <param name="mail"></param>
        internal void AddMail(Zaltenor.Mail.IMailItem mail)
        {
            using (Zaltenor.Toys.Log log = new Zaltenor.Toys.Log("PrintingManager.AddMail()"))
            {
                if (!this._allowChange)
                    return;

                log.Info("Prepare print objects");
                string data = "";

                log.Info("Prepare header");
                // The header is saved in printable HTML form using the date format and local-time
                // choice given to the constructor. The returned value is used as the path of the
                // HTML file converted to RTF below.
                string header = Zaltenor.Mail.MailHTMLHeader.Save(mail, Zaltenor.Mail.MailHTMLConfiguration.Printable, this.dateFormat, this.showLocalTime);
                data = _AddPartHtmlFile(header);
                // The header record is always added first, before any body handling that could
                // fail or return early.
                this.listDataSource.Add(new Record(data));


                try
                {
                    int number = mail.AttachmentCount;
                    bool isMht = Zaltenor.Mail.Helper.IsMHT(mail);


                    // Plain text is used when the setting asks for it or the body is plain, except
                    // for MHT sources, which always take the HTML branch.
                    if ((AppContext.Settings.UsePlainTextBody || mail.BodyType == Zaltenor.Mail.BodyType.Plain) && !isMht)
                    {
                        log.Info("Prepare text body");
                        data = _AddPartTxt(mail.BodyAsPlainText);
                    }
                    else if (mail.BodyType == Zaltenor.Mail.BodyType.Html || isMht)
                    {
                        log.Info("Prepare html body");
                        // Each HTML or MHT body is written as body.html inside a newly created
                        // temp folder and then read back and converted to RTF.
                        string htmlPath = System.IO.Path.Combine(Zaltenor.Toys.TempFolder.CreateFolder(), "body.html");
                        if (isMht)
                        {
                            Zaltenor.Export.Exporters.HtmlExporterHelper writer = new Zaltenor.Export.Exporters.HtmlExporterHelper();
                            writer.MHT2HTML(mail.Header.SourcePath, htmlPath);
                        }
                        else
                            mail.SaveBody(htmlPath);
                        data = _AddPartHtmlFile(htmlPath);
                    }
                    else if (mail.BodyType == Zaltenor.Mail.BodyType.Rtf)
                    {
                        log.Info("Prepare rtf body");
                        // An RTF body is used as is, with no conversion.
                        data = mail.Body;
                    }
                    else
                    {
                        Zaltenor.Toys.Tracer.TraceLine("Unknown body type");
                        // With an unknown body type, only the header record remains and the
                        // counter is not advanced.
                        return;
                    }
                    

                    // The first mail names the document by its subject for Cdo sources, or by its
                    // file name otherwise. Any later mail switches the name to "Multiple message
                    // printing".
                    if (this.mailCounter == 0)
                    {
                        if (mail.Header.SourceFormat == Zaltenor.Mail.MailFileFormat.Cdo)
                            this._docName = mail.Header.Subject;
                        else
                            this._docName = System.IO.Path.GetFileName(mail.Header.SourcePath);
                    }
                    else
                    {
                        this._docName = "Multiple message printing";
                    }
                    ++this.mailCounter;
                }
                catch (Exception e)
                {
                    // After a caught exception, data keeps its last assigned value, and that value
                    // is still added below as the body record.
                    Zaltenor.Toys.Tracer.TraceException(e);
                }
                // Adds the body record right after its header record, so the list alternates
                // header, body, header, body.
                this.listDataSource.Add(new Record(data));
            }
        }
        /// <summary>
        /// Prints document
        /// </summary>
        /// <param name="print_dialog"></param>
        internal void Print(bool print_dialog)
        {
            using (new Zaltenor.Toys.Log("PrintingManager.Print()"))
            {
                // With no printer installed, a warning is shown and nothing is printed.
                if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count == 0)
                {
                    Zaltenor.Toys.NotifyBox.ShowWarning(Localizer.Action_PrintMail_DefaultPrinterIsAbsent);
                    return;
                }
                Zaltenor.Toys.Context.Yield();
                try
                {
                    // Uses the name chosen in AddMail, falling back to "Message printing" when
                    // none was set.
                    if (string.IsNullOrEmpty(this._docName))
                        this.PrintingSystem.Document.Name = "Message printing";
                    else
                        this.PrintingSystem.Document.Name = this._docName;
                    if (print_dialog)
                    {
                        // The true case shows the print dialog; the false case prints without a
                        // dialog.
                        DevExpress.XtraReports.UI.XtraReportPreviewExtensions.PrintDialog(this);
                    }
                    else
                    {
                        DevExpress.XtraReports.UI.XtraReportPreviewExtensions.Print(this, "");
                    }
                }
                catch (Exception e)
                {
                    Zaltenor.Toys.Tracer.TraceException(e);
                }
            }
        }
        /// <summary>
        /// Print preview
        /// </summary>
        internal void PrintPreview()
        {
            using (new Zaltenor.Toys.Log("PrintingManager.PrintPreview()"))
            {
                Zaltenor.Toys.Context.Yield();
                try
                {
         
                    if (string.IsNullOrEmpty(this._docName))
                        this.PrintingSystem.Document.Name = "Message printing";
                    else
                        this.PrintingSystem.Document.Name = this._docName;
                    DevExpress.XtraReports.UI.ReportPrintTool printTool = new DevExpress.XtraReports.UI.ReportPrintTool(this, false);
                    DevExpress.XtraPrinting.PrintingSystemCommand[] commands = new DevExpress.XtraPrinting.PrintingSystemCommand[]{
                        DevExpress.XtraPrinting.PrintingSystemCommand.PrintDirect,
                        DevExpress.XtraPrinting.PrintingSystemCommand.Print    };
                    // Always hides the Print and PrintDirect commands, so the preview is
                    // view-only.
                    this.PrintingSystem.SetCommandVisibility(commands, DevExpress.XtraPrinting.CommandVisibility.None);
                    // When no printer is installed, Customize and StopPageBuilding are hidden as
                    // well.
                    if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count == 0)
                    {
                        commands = new DevExpress.XtraPrinting.PrintingSystemCommand[]{
                        DevExpress.XtraPrinting.PrintingSystemCommand.Customize,
                        DevExpress.XtraPrinting.PrintingSystemCommand.StopPageBuilding};
                        this.PrintingSystem.SetCommandVisibility(commands, DevExpress.XtraPrinting.CommandVisibility.None);
                    }
                    DevExpress.XtraReports.UI.XtraReportPreviewExtensions.ShowRibbonPreviewDialog(this);
                }
                catch (Exception e)
                {
                    Zaltenor.Toys.Tracer.TraceException(e);
                }
            }
        }
        /// <summary>
        /// Saves text as part of document
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private string _AddPartTxt(string text)
        {
            // Converts plain text to RTF through a temporary rich-text control that is never added
            // to the report.
            DevExpress.XtraReports.UI.XRRichText rich = new DevExpress.XtraReports.UI.XRRichText();
            rich.Text = text;
            return rich.Rtf;
        }
        /// <summary>
        /// Saves from html file as part of document
        /// </summary>
        /// <param name="htmlPath"></param>
        /// <returns></returns>
        private string _AddPartHtmlFile(string htmlPath)
        {
            DevExpress.XtraReports.UI.XRRichText rich = new DevExpress.XtraReports.UI.XRRichText();
            // Loads the file as HTML and returns the control's RTF equivalent, which is the form
            // the bound label expects.
            rich.LoadFile(htmlPath, DevExpress.XtraReports.UI.XRRichTextStreamType.HtmlText);
            return rich.Rtf;
        }

        /// <summary>
        /// Changes page size settings of document accroding to user wish
        /// </summary>
        /// <param name="ps"></param>
        private void _ChangeReportSettings(DevExpress.XtraPrinting.PrintingSystemBase ps)
        {
            using (new Zaltenor.Toys.Log("PrintingManager._ChangeReportSettings()"))
            {
                // Copies the margins, paper kind, paper name and orientation from the printing
                // system back into the report, so the regenerated pages match what was chosen in
                // the preview.
                this.Margins.Top = ps.PageMargins.Top;
                this.Margins.Bottom = ps.PageMargins.Bottom;
                this.Margins.Left = ps.PageMargins.Left;
                this.Margins.Right = ps.PageMargins.Right;
                this.PaperKind = ps.PageSettings.PaperKind;
                this.PaperName = ps.PageSettings.PaperName;
                this.Landscape = ps.PageSettings.Landscape;
                // Resizes every Detail control, the page break included, to the new printable
                // width and keeps each control's height.
                foreach (DevExpress.XtraReports.UI.XRControl label in this.Detail.Controls)
                {
                    float labeWidth = this.PageSize.Width - this.Margins.Left - this.Margins.Right - 2 * 2;
                    label.SizeF = new System.Drawing.SizeF(labeWidth, label.SizeF.Height);
                }
                // Rebuilds the pages so the new page settings and widths take effect.
                this.CreateDocument();
            }
        }

        /// <summary>
        /// Callback of Manager.PreviewForm.PrintingSystem.AfterMarginsChange event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _PrintingSystem_AfterMarginsChange(object sender, DevExpress.XtraPrinting.MarginsChangeEventArgs e)
        {
            // Both handlers pass the sender cast as a PrintingSystemBase, which is null if the
            // sender is of another type.
            _ChangeReportSettings(sender as DevExpress.XtraPrinting.PrintingSystemBase);
        }

        /// <summary>
        /// Callback of Manager.PreviewForm.PrintingSystem.PageSettingsChanged event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _PrintingSystem_PageSettingsChanged(object sender, EventArgs e)
        {
            _ChangeReportSettings(sender as DevExpress.XtraPrinting.PrintingSystemBase);
        }
        /// <summary>
        /// Callback of label.BeforePrint event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_BeforePrint(object sender, CancelEventArgs e)
        {
            // The break starts each call in the state the previous record left it, so its
            // visibility alternates from one printed record to the next.
            xrPageBreak.Visible = !xrPageBreak.Visible;
        }
        /// <summary>
        /// Clears up resources
        /// </summary>
        /// <param name="disposing"><b>true</b> - releases the managed and unmanaged resources; <b>false</b> - releases only the unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose call, and only when
            // it was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Method required for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.xrControlStyle1 = new DevExpress.XtraReports.UI.XRControlStyle();
            this.topMarginBand1 = new DevExpress.XtraReports.UI.TopMarginBand();
            this.bottomMarginBand1 = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.groupFooter = new DevExpress.XtraReports.UI.GroupFooterBand();
            this.groupHeader = new DevExpress.XtraReports.UI.GroupHeaderBand();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.HeightF = 1F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrControlStyle1
            // 
            this.xrControlStyle1.Name = "xrControlStyle1";
            this.xrControlStyle1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            // 
            // topMarginBand1
            // 
            this.topMarginBand1.HeightF = 50F;
            this.topMarginBand1.Name = "topMarginBand1";
            // 
            // bottomMarginBand1
            // 
            this.bottomMarginBand1.HeightF = 50F;
            this.bottomMarginBand1.Name = "bottomMarginBand1";
            // 
            // groupFooter
            // 
            this.groupFooter.HeightF = 0F;
            this.groupFooter.Name = "groupFooter";
            this.groupFooter.PageBreak = DevExpress.XtraReports.UI.PageBreak.BeforeBandExceptFirstEntry;
            // 
            // groupHeader
            // 
            this.groupHeader.HeightF = 1F;
            this.groupHeader.Name = "groupHeader";
            // 
            // PrintingManager
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.topMarginBand1,
            this.Detail,
            this.bottomMarginBand1,
            this.groupFooter,
            this.groupHeader});
            this.Margins = new DevExpress.Drawing.DXMargins(100F, 50F, 50F, 50F);
            this.StyleSheet.AddRange(new DevExpress.XtraReports.UI.XRControlStyle[] {
            this.xrControlStyle1});
            this.Version = "12.2";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

    }

    /// <summary>
    /// Record in list of data source
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    class Record
    {
        /// <summary>
        /// The data
        /// </summary>
        private System.String data;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data"></param>
        public Record(System.String data)
        {
            // Holds one RTF string, either a header or a body, that the label reads through the
            // Data property named in AddBoundLabel.
            this.data = data;
        }
        /// <summary>
        /// Data
        /// </summary>
        public System.String Data
        {
            get
            {
                return this.data;
            }
            set
            {
                this.data = value;
            }
        }
    }
}

/*
 * Parses the program's command line into the option fields of one CommandLineProcessor and runs
 * one command chosen from them: usage, license key actions, language reset, file association,
 * printing, export or, when nothing else is asked for, the GUI. Run(string) splits a raw string,
 * such as the text of a command file, into arguments and hands them to Run(string[]). That
 * overload parses, sets up logging and settings, and dispatches. The -c command reads a file and
 * calls Run(string) again, so the nested run parses into the same fields. Print and export build a
 * MailCollection from the value list, optionally sort it and pass it to an action.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CommandLine;
using CommandLine.Text;

using Zaltenor.Toys;
using Zaltenor.Mail;
using FileAssociation = Zaltenor.Toys.FileAssociation;
using Zaltenor.MV.Actions;
using Zaltenor.MV.License;
using Zaltenor.SmartFormats;
using Zaltenor.MV.Properties;

namespace Zaltenor.MV.Detail
{
	/// <summary>
	/// CommandLineProcessor
	/// </summary>
	internal class CommandLineProcessor
    {
		#region options

		/// <summary>
		/// Flag that shows usage
		/// </summary>
		[Option("h", "help")]
		public bool CommHelp;
		/// <summary>
		/// Association request flag
		/// </summary>
		[Option("a", "associate")]
		public bool CommAssociate;

		/// <summary>
		/// Print request flag
		/// </summary>
		[Option("p", "print")]
		public bool CommPrint;

		/// <summary>
		/// Export request flag
		/// </summary>
		[Option("e", "export")]
		public string CommExport = string.Empty;

		/// <summary>
		/// Sort request flag
		/// </summary>
		[Option("sb", "sortby")]
		public string CommSortBy = string.Empty;

		/// <summary>
		/// SortOrder request flag
		/// </summary>
		[Option("so", "sortorder")]
		public string CommSortOrder = string.Empty;

		/// <summary>
		/// Export profile name
		/// </summary>
		[Option("r", "runprofile")]
		public string CommRunProfile = string.Empty;


		/// <summary>
		/// Load command file request flag
		/// </summary>
		[Option("c", "command")]
		public bool CommLoad;

		/// <summary>
		/// Logger name
		/// </summary>
		[Option("l", "log")]
		public string CommLogFile = string.Empty;

		/// <summary>
		/// NoBrowse mode
		/// </summary>
		[Option("w", "nobrowse")]
		public bool CommNoBrowse;

		/// <summary>
		/// No browse or move in list view allow
		/// </summary>
		[OptionList("g", "gui", ',')]
		public IList<string> CommGuiVisible;

		/// <summary>
		/// Printer name
		/// </summary>
		[Option("i", "printer")]
		public string CommPrinter = string.Empty;

		/// <summary>
		/// Export dir name
		/// </summary>
		[Option("o", "outputdir")]
		public string CommOutputDir = string.Empty;

		/// <summary>
		/// Export config
		/// </summary>
		[Option("x", "exportconfig")]
		public string CommExportConfig = string.Empty;

		/// <summary>
		/// PDF export proxy settings, given only by long name. _InitExportProxy copies all four to
		/// Factory, and only when a host is given, so the port default matters only then.
		/// </summary>
		[Option("","export.pdf.proxy.host")]
		public string CommExportPdfProxyHost = string.Empty;
		[Option("", "export.pdf.proxy.port")]
		public int CommExportPdfProxyPort = 8080;
		[Option("", "export.pdf.proxy.user")]
		public string CommExportPdfProxyUser = string.Empty;
		[Option("", "export.pdf.proxy.password")]
		public string CommExportPdfProxyPassword = string.Empty;


		/// <summary>
		/// Setup key
		/// </summary>
		[Option("k", "key")]
		public string CommKey;

		/// <summary>
		/// Setup master key
		/// </summary>
		[Option("m", "mkey")]
		public string CommMasterKey;

		/// <summary>
		/// Delete key for user
		/// </summary>
		[Option("", "delkey")]
		public bool CommDelKey;

		/// <summary>
		/// Delete master key
		/// </summary>
		[Option("", "delmkey")]
		public bool CommDelMasterKey;

		/// <summary>
		/// Clear Language setting
		/// </summary>
		[Option("", "removelang")]
		public bool CommRemoveLanguage;

        /// <summary>
        /// Working units
        /// </summary>
        [ValueList(typeof(System.Collections.Generic.List<string>))]
		public IList<string> CommValueList;
		#endregion


		/// <summary>
		/// Parse string arguments and init proerties
		/// </summary>
		/// <param name="args">args</param>
		/// <param name="ignore_first">ignore the first agrument</param>
		public void Run(String args, bool ignore_first)
        {
            // Splits on spaces, while a double quote switches to reading up to the next quote, so
            // quoted text keeps its spaces and loses its quotes. For the input a -e "my p" x the
            // tokens are a, -e, my p and x. The empty pieces between a space and a quote are
            // dropped because only lengths above zero are added. An unclosed quote takes the rest
            // of the string as one token, and an empty string yields no tokens.
            List<string> arrArgs = new List<string>();

            int index_start = 0;
            char[] SeparatorsArray = new char[] { ' ', '\"' };
            char curSeparator = ' ';

            while (true)
            {
                int index_end;
                if (curSeparator != '\"')
                {
                    index_end = args.IndexOfAny(SeparatorsArray, index_start);

                    if (index_end < 0)
                    {
                        index_end = args.Length;
                    }
                    else
                    {
                        // The separator found decides the next mode: a quote starts quoted
                        // reading, and a space keeps normal splitting.
                        curSeparator = args[index_end];
                    }
                }
                else
                {
                    index_end = args.IndexOf('\"', index_start);
                    if (index_end < 0)
                    {
                        index_end = args.Length;
                    }
                    else
                    {
                        // The closing quote returns to space splitting, so text right after it
                        // becomes a separate token: "ab"cd gives ab and cd.
                        curSeparator = ' ';
                    }
                }

                int nLen = index_end - index_start;
                if (nLen > 0)
                {
                    arrArgs.Add(args.Substring(index_start, nLen));
                }

                // The loop ends only after the piece that reaches the end of the string has been
                // added.
                if (index_end == args.Length)
                {
                    break;
                }

                index_start = index_end + 1;
            }

            // Drops the program name when the string is a full command line; a command file's text
            // is passed with ignore_first false.
            if (arrArgs.Count > 0 && ignore_first)
            {
                arrArgs.RemoveAt(0);
            }

            Run(arrArgs.ToArray());
        }

		/// <summary>
		/// Parse command line arguments and init proerties
		/// </summary>
		/// <param name="args">command line arguments</param>
		public void Run( string[] args )
		{
            _PrintHeader();

            ICommandLineParser parser = new CommandLineParser();
            try
            {
                // ParseArguments fills this object's option fields. A false return and any
                // exception both become an ErrorException with the same message, with the
                // exception kept as inner.
                if (!parser.ParseArguments(args, this))
				{
					throw new ErrorException( "Unable to parse command line arguments." );
				}
			}
			catch( Exception ex )
			{
				throw new ErrorException( "Unable to parse command line arguments.", ex );
			}

			// init logger; a command file's run (-c) parses into this same object, so the handlers
			// are added once
			if( !string.IsNullOrEmpty( CommLogFile ) && Toys.Tracer.LogFile != CommLogFile )
			{
				Toys.Tracer.LogFile = CommLogFile;
				
				// subscribe for log events:
				Log.LogInformationEvent += new Log.LogDelegate(_Logger_OnInfo);
				Log.LogWarningEvent += new Log.LogDelegate(_Logger_OnWarning);
				Log.LogErrorEvent += new Log.LogDelegate(_Logger_OnError);
			}

			// TreeModeSinglePST is cleared on every run. It is set only when there is exactly one
			// argument whose extension maps to a Microsoft Outlook PST, Veritas PST or Outlook OST
			// format; ExplorerTree reads it as its startup path.
			AppContext.InitSettings();
			AppContext.Settings.TreeModeSinglePST = "";
			if (args.Length == 1)
			{
				string path = args[0];
				var ff = Helper.GetFileTypeByExtension(path);
				if (ff == MailFileFormat.MicrosoftOutlookPST || ff == MailFileFormat.VeritasPST ||
					ff == MailFileFormat.MicrosoftOutlookOST)
					AppContext.Settings.TreeModeSinglePST = path;
			}

			// A command file replaces this run: its nested Run does the dispatch and calls
			// AppContext.Done, and this call returns before either.
			if (this.CommLoad)
			{
                _CommandLoad();
                return;
            }
            else
            {
                _CheckProfileStart();

                // Only the first matching branch runs, in this order. Help wins over everything,
                // key actions win over association, and print wins over export; with no command
                // flag the GUI starts.
                if (this.CommHelp)
                {
                    _PrintUsage();
                }
                else if( !string.IsNullOrEmpty( this.CommKey ) )
                {
                    _CommandKey();
                }
                else if (!string.IsNullOrEmpty(this.CommMasterKey))
                {
                    _CommandMasterKey();
                }
                else if (this.CommDelKey)
                {
                    _CommandDelKey();
                }
                else if (this.CommDelMasterKey)
                {
                    _CommandDelMasterKey();
                }
                else if (CommRemoveLanguage)
                {
                    _CommandRemoveLanguage();
                }
				else if( this.CommAssociate )
				{
					_CommandAssociate();
				}
				else if( this.CommPrint )
				{
					_CommandPrintExecute();
				}
				else if( !string.IsNullOrEmpty( this.CommExport ) )
				{
					_CommandExport();
				}
				else
				{
					_CommandGUIStart();
				}
			}

				// Reached only when the chosen command returns without throwing.
				AppContext.Done();
		}

		private void _CheckProfileStart()
        {
            // When no -r profile is given, CommRunProfile is set to main.
            if ( string.IsNullOrEmpty( this.CommRunProfile ) )
            {
				// If 1 file skip profile changing
				if (CommValueList != null && CommValueList.Count == 1 && Helper.IsMailFile(CommValueList[0], true))
				{
					this.CommRunProfile = "main";
					return;
				}

				this.CommRunProfile = "main";
			}
        }

        /// <summary>
        /// Writes the header to standart output strean
        /// </summary>
        private void _PrintHeader()
        {
			// The header is written before parsing, so it appears even when the arguments fail to
			// parse.
			Console.WriteLine( Application.ProductName + ", version " + Application.ProductVersion.ToString());
            Console.WriteLine(_copyright.ToString());
            Console.WriteLine(" ");
        }

        internal static readonly CopyrightInfo _copyright = new CopyrightInfo(Application.CompanyName, 2009, 2023);

        /// <summary>
        /// Writes usage info to the standart output stream
        /// </summary>
        private void _PrintUsage()
        {
            Console.Write(Resources.ConsoleUsage);
        }

        /// <summary>
        /// Command delegate
        /// </summary>
        private delegate void CommandProc();

        /// <summary>
        /// Apply serial key
        /// </summary>
        private void _CommandKey()
        {
            Console.Write( "Apply serial key for current user [" + this.CommKey + "] ..." );
            // The license activator is set up before the key given with -k is activated for the
            // current user.
            AppContext.InitLicenseActivator();
            Zaltenor.MessageViewer.License.LicManager.Activate(this.CommKey);
        }

        /// <summary>
        /// Apply serial key
        /// </summary>
        private void _CommandMasterKey()
        {
        }


        /// <summary>
        /// Delete key for user
        /// </summary>
        private void _CommandDelKey()
        {
            Console.Write( "Release license for current user ..." );
            Zaltenor.MessageViewer.License.LicManager.Deactivate2();
        }

        /// <summary>
        /// Remove language settings
        /// </summary>
        private void _CommandRemoveLanguage()
        {
            AppContext.Settings.Language = "";
        }


        /// <summary>
        /// Delete key for all users
        /// </summary>
        private void _CommandDelMasterKey()
        {
        }

        /// <summary>
        /// Associate with file type
        /// </summary>
        private void _CommandAssociate()
        {
			string strProgID = Resources.FileAssoc_ProgId;

			if ( this.CommValueList.Count == 0 )
			{
				throw new ErrorException( "You should specify files extensions for association." );
			}

			Console.WriteLine( "Association with file extensions..." );
			FileAssociation.AssociationManager am = new FileAssociation.AssociationManager();

			// Each value is upper-cased and tested in order for the MSG, EML, PST and OST
			// extension constants, and the first one it contains picks the association. A value
			// matching none prints a message, sets the exit code to -1 and stops, leaving
			// associations made for earlier values in place.
			foreach( string fileName in this.CommValueList )
			{
				if( fileName.ToUpper().Contains( Helper.MsgExtension ) )
				{
					am.SetAssociation( strProgID, Resources.FileAssoc_ExtMSG );
				}
				else if( fileName.ToUpper().Contains( Helper.EmlExtension ) )
				{
					am.SetAssociation(strProgID, Resources.FileAssoc_ExtEML);
                }
                else if (fileName.ToUpper().Contains(Helper.PstExtension))
                {
                    am.SetAssociation(strProgID, Resources.FileAssoc_ExtPST);
                }
                else if (fileName.ToUpper().Contains(Helper.OstExtension))
                {
                    am.SetAssociation(strProgID, Resources.FileAssoc_ExtOST);
                }
                else
				{
					Console.WriteLine( "Unsupported format ext" );
					Environment.ExitCode = -1;
					return;
				}
			}
		}

        private void sortMails(string sortByStr, string sortOrderStr, MailCollection collection)
        {
            // An empty sort name leaves the collection unsorted, and so does an unknown name,
            // which keeps SortBy at None. Names match case-insensitively, so -sb subject -so des
            // sorts by subject descending. Any order other than DES, in any case, is ascending.
            if (sortByStr != string.Empty)
            {
                MailSortBy SortBy = MailSortBy.None;
                switch (sortByStr.ToUpper())
                {
                    case "FROM":
                        SortBy = MailSortBy.From;
                        break;
                    case "TO":
                        SortBy = MailSortBy.To;
                        break;
                    case "CC":
                        SortBy = MailSortBy.CC;
                        break;
                    case "BCC":
                        SortBy = MailSortBy.BCC;
                        break;
                    case "SUBJECT":
                        SortBy = MailSortBy.Subject;
                        break;
                    case "SUBMITTIME":
                        SortBy = MailSortBy.SubmitTime;
                        break;
                    case "RECEIVEDTIME":
                        SortBy = MailSortBy.ReceivedTime;
                        break;
                    case "HASATTACHMENTS":
                        SortBy = MailSortBy.HasAttachments;
                        break;
                    case "SIZE":
                        SortBy = MailSortBy.Size;
                        break;
                    case "FILE":
                        SortBy = MailSortBy.File;
                        break;
                    case "INTERNALPATH":
                        SortBy = MailSortBy.InternalPath;
                        break;
                    case "SOURCEFORMAT":
                        SortBy = MailSortBy.SourceFormat;
                        break;
                }
                if (SortBy != MailSortBy.None)
                {
                    MailSortOrder SortOrder = MailSortOrder.Asc;
                    if (sortOrderStr.ToUpper() == "DES")
                    {
                        SortOrder = MailSortOrder.Des;
                    }

                    collection.Sort(SortBy, SortOrder);
                }
            }
        }

		/// <summary>
		/// Execute printing
		/// </summary>
		private void _CommandPrintExecute()
		{
			Context.ConsoleMode = true;
			if( this.CommValueList.Count == 0 )
			{
				throw new ErrorException( "You should specify email files for printing." );
			}

			Console.WriteLine( "Printing messages..." );

			// The license is checked, then settings and smart formats are initialized, before the
			// collection is built.
			new ActionCheckLicense().Run();

			AppContext.InitSettings();
            AppContext.InitSmartFormats();

            MailCollection collection = new MailCollection();
			collection.AddRange( this.CommValueList );
			// Sorting is applied only when there is more than one message.
			if (collection.Count > 1)
			{
                sortMails(CommSortBy, CommSortOrder, collection);
			}

			// Prints without preview or dialog to the printer named with -i, which is empty when
			// not given.
			new ActionPrintMail( collection )
			{
				ShowPreview = false,
				ShowPrintDialog = false,
				PrinterName = this.CommPrinter,
			}.Run();
		}	

		private void _InitExportProxy()
        {
			// Proxy values are copied only when a host is given; otherwise Factory keeps the
			// values it already had.
			if (!string.IsNullOrEmpty(CommExportPdfProxyHost))
            {
				Factory.PdfProxyHost = CommExportPdfProxyHost;
				Factory.PdfProxyPort = CommExportPdfProxyPort;
				Factory.PdfProxyUser = CommExportPdfProxyUser;
				Factory.PdfProxyPassword = CommExportPdfProxyPassword;
            }
        }

        private void _InitSmartFormats()
        {
			AppContext.InitSmartFormats();
        }

		/// <summary>
		/// Execute export
		/// </summary>
		private void _CommandExport()
		{
			if( this.CommValueList.Count == 0 )
			{
				throw new ErrorException( "You should specify email files for exporting." );
			}

			Console.WriteLine( "Export messages with profile <" + this.CommExport + "> ..." );
			new ActionCheckLicense().Run();

			// Setup runs in this order: settings, smart formats, proxy, then exporting with the -x
			// config. Console mode is set last, after the license check above.
			AppContext.InitSettings();
            _InitSmartFormats();
            _InitExportProxy();
            AppContext.InitExporting(CommExportConfig);
            Context.ConsoleMode = true;

			// Build messages list
			MailCollection collection = new MailCollection();
			foreach (string path in this.CommValueList)
			{
				// Parse returns a container path or null. The attributes of the container's file,
				// or of the plain path, tell a file from a folder. A missing path stops the whole
				// export with an ErrorException that names it.
				MailContainerPath cp = MailContainerPath.Parse(path);
                System.IO.FileAttributes attr;
				try
				{
					if (cp != null)
                        attr = System.IO.File.GetAttributes(cp.FilePath);
                    else
                        attr = System.IO.File.GetAttributes(path);
                }
				catch( Exception ex )
				{
					throw new ErrorException( "Unable to open file <" + path + ">", ex );
				}

                if ((attr & System.IO.FileAttributes.Directory) != System.IO.FileAttributes.Directory)
                {
                    // A mail container given by its plain file path gets a suffix appended before
                    // it is added; other files and container paths are added as given.
                    if (Helper.IsMailContainer(path) && cp == null)
                    {
						string mcPath = path + "::\\|T";
						collection.Add(mcPath);
                        Console.WriteLine("Add file to export [" + path + "]");
                    }
                    else
                    {
                        collection.Add(path);
                        Console.WriteLine("Add file to export [" + path + "]");
                    }
				}
                else
                {
                    Console.WriteLine( "Add folder to export [" + path + "] ..." );
                    // A folder's files come from ActionEnumFiles, and each one is added and
                    // echoed.
                    ActionEnumFiles action = new ActionEnumFiles(path, false);
                    action.Run();

                    foreach (string fileName in action.Result)
                    {
                        collection.Add(fileName);
                        Console.WriteLine("Add file to export [" + fileName + "]");
                    }
                }
                
			}

            // With nothing collected, the export ends with a message and no action runs.
            if (collection.Count == 0)
            {
                Console.WriteLine("Nothing to export");
                return;
            }

			// Apply main export action
			string outputDir = string.Empty;
			// The output folder is used only if it already exists; otherwise an empty string is
			// passed.
			if( System.IO.Directory.Exists( this.CommOutputDir ) )
			{
				outputDir = this.CommOutputDir;
			}

            sortMails(CommSortBy, CommSortOrder, collection);

            List<IMailItem> ltFiltered = new List<IMailItem>(collection);
            // The sorted items are copied to a list passed by ref, so the export uses whatever
            // list LimitItemsCheck leaves.
            Restrictions.LimitItemsCheck(ref ltFiltered);

            // Export runs with the profile name given with -e.
            new ActionExportMails(ltFiltered, outputDir)
            {
				ExportProfileName = this.CommExport
            }.Run();
		}

		/// <summary>
		/// Load task from file and execute
		/// </summary>
		private void _CommandLoad()
		{
			Context.ConsoleMode = true;
			// Exactly one value, the command file path, is required.
			if( 1 != this.CommValueList.Count )
			{
				throw new ErrorException( "You should specify file name for loading." );
			}

			// The whole file is read as text before it is parsed.
			System.IO.StreamReader file = System.IO.File.OpenText( this.CommValueList[ 0 ] );
			string strData = file.ReadToEnd();
			file.Close();

			// re-parse command line arguments
			this.CommLoad = false;
			Context.ConsoleMode = false;
			// CommLoad is cleared so the nested run dispatches a command instead of loading again,
			// unless the file itself gives -c. Console mode is reset so the chosen command sets it
			// itself. ignore_first is false because the file holds no program name.
			Run( strData, false );
		}

		/// <summary>
		/// Start the GUI
		/// </summary>
		private void _CommandGUIStart()
		{
			// GUI setup runs in order: settings, base GUI, smart formats, proxy, exporting with
			// the -x config, then the viewer, which runs last.
			Context.ConsoleMode = false;
			AppContext.InitSettings();

			AppContext.InitBaseGUI();
			AppContext.InitSmartFormats();
            _InitExportProxy();
			AppContext.InitExporting(CommExportConfig);
			AppContext.InitViewer();

			AppContext.Viewer.Run();
		}

		#region details
		/// <summary>
		/// Logger event handler
		/// </summary>
		/// <param name="message">text of message</param>
		private void _Logger_OnError(string message)
		{
			// Errors go through TraceDebug, while warnings and information use TraceLine; each
			// message is prefixed with a letter for its level.
			Tracer.TraceDebug("[E] " + message);
		}

		/// <summary>
		/// Logger event handler
		/// </summary>
		/// <param name="message">text of message</param>
		private void _Logger_OnWarning(string message)
		{
			Tracer.TraceLine("[W] " + message);
		}

		/// <summary>
		/// Logger event handler
		/// </summary>
		/// <param name="message">text of message</param>
		private void _Logger_OnInfo(string message)
		{
			Tracer.TraceLine("[I] " + message);
		}
		#endregion
	}
}

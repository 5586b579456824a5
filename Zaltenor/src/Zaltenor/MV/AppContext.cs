/*
 * Holds the application's process-wide state in static fields: the command-line processor, a
 * synchronized settings object and the main viewer. Each is created once by its own Init method
 * and exposed through read-only properties. Startup is expected to call InitContext,
 * InitCommandLineProcessor and InitSettings before anything that reads CommandLine or Settings,
 * such as SettingsPath, InitBaseGUI, InitExporting and InitViewer. Done tears down in a fixed
 * order: it cancels running actions, releases the viewer, saves settings under a global lock and
 * cleans the temp folder. Two static events tell other code when the main form has finished
 * loading and when settings change.
 */
#region USINGS
using DevExpress.Data.Filtering;
using DevExpress.Skins;
using DevExpress.XtraLayout;
using Zaltenor.Toys;
using Zaltenor.MV.Actions;
using Zaltenor.MV.Detail;
using Zaltenor.SmartFormats;
using System;
using System.IO;
using System.Windows.Forms;
#endregion USINGS

namespace Zaltenor.MV
{
    public static class AppContext
    {
        /// <summary>
        /// Both export values read through _settings, so they throw until InitSettings has run, and
        /// again after Done has cleared it.
        /// </summary>
        public static int ExportTimeout
        {
            get { return _settings.ExportTimeout; }
        }

        public static int ExportThreadsCount
        {
            get { return _settings.ExportThreadsCount; }
        }

        public static string DateFormat
        {
            get
            {
                string df = _settings.DateFormat;

                // The check is case-sensitive, so only a 12-hour pattern gets the marker. For
                // example, "dd.MM.yyyy hh:mm:ss" becomes "dd.MM.yyyy hh:mm:ss tt", while
                // "HH:mm:ss", or a format that already holds "tt", is returned unchanged.
                if ((_settings.DateFormat.IndexOf("hh:mm:ss") >= 0)
                    && (_settings.DateFormat.IndexOf("tt") < 0))
                {
                    // "tt" is used to show "AM" or "PM" in date/time displayed using 12 hour clock format.
                    //   see: https://learn.microsoft.com/en-us/dotnet/standard/base-types/custom-date-and-time-format-strings#the-tt-specifier
                    df += " tt";
                }
                return df;
            }
        }

        public static bool ShowPSTPassword
        {
            get 
            { 
                // The registry is read only on first access. The result is false unless the
                // PSTPASS value equals TRUE in any letter case, and it is cached for the rest of
                // the process.
                if (!showPSTPassword.HasValue)
                {
                    showPSTPassword = false;
                    var sValue = Context.ExtractValueFromRegistry("PSTPASS");
                    if (!string.IsNullOrEmpty(sValue) && sValue.ToUpper() == "TRUE")
                        showPSTPassword = true;
                }
                return showPSTPassword.Value; 
            }
        }
        private static bool? showPSTPassword;

        public static string ProductName
        {
            get { return Application.ProductName; }
        }

        public static string ProductVersion
        {
            get { return Application.ProductVersion; }
        }

        public static event EventHandler Initialized;

        public static event EventHandler SettingsChanged;

        public static string SettingsPath
        {
            get
            {
                // Built lazily and cached, so InitCommandLineProcessor must have run first, and
                // the path keeps the first profile's folder even if the run profile changes later.
                // The folder is created on first use so that callers can write into it at once.
                if (string.IsNullOrEmpty(_settings_path))
                {
                    _settings_path = Path.Combine(Folders.DataFolder, CommandLine.CommRunProfile);
                    if (!Directory.Exists(_settings_path))
                        Directory.CreateDirectory(_settings_path);
                }
                return _settings_path;
            }
        }

        internal static CommandLineProcessor CommandLine
        {
            get { return _cmd_line; }
        }

        internal static MV.Properties.Settings Settings
        {
            get { return _settings; }
        }

        internal static Interfaces.IViewer Viewer
        {
            get { return _viewer; }
        }

        /// <summary>
        /// Each of these three is null until its Init method runs; Done sets the viewer and the
        /// settings back to null.
        /// </summary>
        private static CommandLineProcessor _cmd_line = null;

        private static MV.Properties.Settings _settings = null;

        private static Interfaces.IViewer _viewer = null;

        private static string _settings_path = string.Empty;

        public static string LangFolder
        {
            get { return Path.Combine(Folders.ApplicationFolder, "Languages"); }
        }

        public static string HelpFile
        {
            get 
            {
                var name = "PSTViewerLite.chm";
                return Path.Combine(Folders.ApplicationFolder, name);
            }
        }

        public static string WelcomeEmailFile
        {
            get { return Path.Combine(Folders.CommonDataFolder, "Welcome to PSTViewer Lite!.eml"); }
        }

        /// <summary>
        /// Must run before any window exists, because WinForms rejects
        /// SetCompatibleTextRenderingDefault once a window has been created. It leaves the process
        /// in console mode, which InitBaseGUI later switches off.
        /// </summary>
        public static void InitContext()
        {
            // Visual styles are enabled by InitBaseGUI, so that a console command needs no display.
            Application.SetCompatibleTextRenderingDefault(false);

            SkinManager.EnableFormSkins();
            EnumProcessingHelper.RegisterEnum<Ribbon.TaskStatus>();

            Context.Init(); // toys init
            Context.ConsoleMode = true;

            // The report interval constant is taken as milliseconds.
            Toys.Action.DefaultReportTimeout = TimeSpan.FromMilliseconds(Const.ActionReportInterval);

            // The language folder is assigned before the localizers are added; no language is
            // loaded here, since InitViewer does that through LoadLanguage.
            LocalizerContext.SourceFolder = LangFolder;
            LocalizerContext.AddLocalizer(typeof(Localizer));
            LocalizerContext.AddLocalizer(typeof(Zaltenor.Export.Localizer));
            LocalizerContext.AddLocalizer(typeof(Zaltenor.Forms.Localizer));
            LocalizerContext.AddLocalizer(typeof(Zaltenor.LP.Localizer));
            LocalizerContext.AddLocalizer(typeof(Zaltenor.Mail.Localizer));
            LocalizerContext.AddLocalizer(typeof(Toys.Localizer));
            LocalizerContext.AddLocalizer(typeof(SmartFormats.Localizer));
        }

        public static void InitCommandLineProcessor()
        {
            // Only one processor may exist; a second call throws instead of replacing the instance
            // other code may already hold.
            if (_cmd_line != null)
                throw new CriticalException("Oops! CommandLine exists.");

            _cmd_line = new CommandLineProcessor();
        }

        public static void InitSmartFormats()
        {
            // A failed activation is raised to the caller as an ErrorException.
            if (!Factory.Activate("<SMARTFORMATS_ACTIVATION_ID>"))
                throw new ErrorException("SmartFormats activation error");
        }    

        public static void InitLicenseActivator()
        {
        }    

        public static void InitSettings()
        {
            // This upgrade check runs on every call, even when _settings already exists, and it
            // works on the Default instance. It saves at once, so the new instance created below
            // loads the migrated values.
            if (Properties.Settings.Default.UpgradeRequired)
            {
                Properties.Settings.Default.Upgrade();
                Properties.Settings.Default.UpgradeRequired = false;
                Properties.Settings.Default.Save();
            }

            // Later calls keep the existing object. The Synchronized wrapper lets threads share
            // it, and GlobalLocker serializes its creation the same way it serializes the save in
            // Done.
            if (_settings != null)
                return;

            using (new GlobalLocker())
            {
                _settings = (MV.Properties.Settings)global::System.Configuration.SettingsBase.Synchronized(new MV.Properties.Settings());
            }
        }

        public static void InitBaseGUI()
        {
            Context.ConsoleMode = false;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            
            // The splash screen is skipped when the run profile is "cmdline", compared ignoring
            // case; _MainForm_Load hides it again. This needs CommandLine to exist.
            if ((!Context.ConsoleMode) && (string.Compare(CommandLine.CommRunProfile, "cmdline", true) != 0))
                Forms.SplashScreen.ShowIt();
        }

        public static void InitExporting(string config)
        {
            // An explicit config path is used as given; otherwise the profiles file lives in the
            // data folder, under the name held in the settings.
            if (!string.IsNullOrEmpty(config))
            {
                Zaltenor.Export.ExportManager.ConfigPath = config;
            }
            else
            {
                Zaltenor.Export.ExportManager.ConfigPath = Path.Combine(Folders.DataFolder, Settings.ExportProfilesFileName);

                // A new install has none there yet: it gets a copy of the file shipped beside the
                // program.
                string shipped = Path.Combine(Folders.ApplicationFolder, Settings.ExportProfilesFileName);
                if (!File.Exists(Zaltenor.Export.ExportManager.ConfigPath) && File.Exists(shipped))
                    File.Copy(shipped, Zaltenor.Export.ExportManager.ConfigPath);
            }

            // The attachment file types path always points into the data folder, whatever config
            // was passed.
            Zaltenor.Export.ExportManager.AttachmentFileTypesPath = Path.Combine(Folders.DataFolder, Settings.AttachmentFileTypesFileName);
        }

        public static void InitViewer()
        {
            // Like the command-line processor, the viewer is created only once; after Done clears
            // it, this can run again.
            if (_viewer != null)
                throw new CriticalException("Oops! Viewer exists.");

            Zaltenor.Forms.Context.Init();
            var mainForm = new Forms.MainForm();
            // The handler is attached before the form is stored and initialized, and it detaches
            // itself on the first Load.
            mainForm.Load += _MainForm_Load;
            _viewer = mainForm;
            _viewer.Init();

            // With no saved language, the GUILANG registry value is tried first, then
            // INSTALL_LANG. The first non-empty value is stored in settings; if none is found,
            // LoadLanguage receives the still-empty setting.
            if (string.IsNullOrEmpty(Settings.Language))
            {
                string slang = Context.ExtractValueFromRegistry("GUILANG");
                if (string.IsNullOrEmpty(slang))
                    slang = Context.ExtractValueFromRegistry("INSTALL_LANG");
                if (!string.IsNullOrEmpty(slang))
                    Settings.Language = slang;
            }

            LocalizerContext.LoadLanguage(Settings.Language);
        }

        public static void Done()
        {
            // Running actions are cancelled before the viewer and settings they may use are
            // released; temp files are removed last.
            ActionManager.CancelAll();

            if (Viewer != null)
            {
                _viewer.Done();
                _viewer = null;
            }

            // Saving and clearing use the same lock as InitSettings, and the null checks make a
            // repeated Done skip these steps.
            if (Settings != null)
            {
                using (new GlobalLocker())
                {
                    _settings.Save();
                    _settings = null;
                }
            }

            TempFolder.CleanUp();
        }

        public static void SettingsChangedNotify()
        {
            // Raised with a null sender because the class is static, so handlers cannot rely on
            // sender.
            if (SettingsChanged != null)
                SettingsChanged(null, new EventArgs());
        }

        /// <summary>
        /// Detaches itself first, so the post-start action, the Initialized event and hiding the
        /// splash happen only on the first Load. The cast assumes that sender is an XtraForm.
        /// </summary>
        private static void _MainForm_Load(object sender, System.EventArgs e)
        {
            (sender as DevExpress.XtraEditors.XtraForm).Load -= _MainForm_Load;
            new ActionAppPostStart().Run();

            if (Initialized != null)
                Initialized(null, new EventArgs());

            Forms.SplashScreen.HideIt();
        }

        /// <summary>
        /// Shows the alert's message and then ends the process with exit code 300 without running
        /// Done.
        /// </summary>
        private static void _LicenseActivator_ProtectAlert(object sender, Zaltenor.LP.ProtectAlertEventArgs e)
        {
            NotifyBox.ShowError(e.Message);
            Environment.Exit(300);
        }
    }
}

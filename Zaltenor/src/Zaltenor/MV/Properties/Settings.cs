/*
 * Holds the viewer's per-user settings as typed properties over the ApplicationSettingsBase
 * indexer. Each getter reads the stored value by its name and casts it to the property's type, and
 * each setter writes it back under the same name. A property with nothing stored takes the text of
 * its DefaultSettingValue attribute, converted to the property's type by the settings system.
 * Default hands out one shared instance. Changes stay in memory until Save, which the other part
 * of this partial class overrides to assign every property before the base class writes them.
 */
namespace Zaltenor.MV.Properties {
    
    
    /// <summary>
    /// The viewer's user settings, kept per user by the settings provider. Each property's default
    /// is the value a first start works with.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Built once, when the class is first used. Synchronized marks the instance so that its
        /// indexer locks on each access, and returns that same object, which is why the cast back
        /// to Settings holds. A Settings created with new elsewhere would keep its own in-memory
        /// values, apart from the ones seen through Default.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        /// <summary>
        /// Returns the same instance on every call, so a value set through Default is seen by every
        /// later reader of Default, before any Save.
        /// </summary>
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// A bool read back with an unboxing cast. On a first start nothing is stored, so the
        /// default text "True" gives true, and it stays true until a caller sets it to false and
        /// saves.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UpgradeRequired {
            get {
                return ((bool)(this["UpgradeRequired"]));
            }
            set {
                this["UpgradeRequired"] = value;
            }
        }
        
        /// <summary>
        /// The string in the indexer must match the property name exactly. The indexer throws
        /// SettingsPropertyNotFoundException for an unknown name, so renaming a property means
        /// renaming this string along with it.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("120")]
        public int ExportTimeout {
            get {
                return ((int)(this["ExportTimeout"]));
            }
            set {
                this["ExportTimeout"] = value;
            }
        }
        
        /// <summary>
        /// An int setting with a default of 2. Nothing here sets a range, so a stored 0 or a
        /// negative number is returned as it is, and any bounds must come from the code that uses
        /// it.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int ExportThreadsCount {
            get {
                return ((int)(this["ExportThreadsCount"]));
            }
            set {
                this["ExportThreadsCount"] = value;
            }
        }
        
        /// <summary>
        /// The default is a .NET custom date format: MM is the month, dd the day, yyyy the
        /// four-digit year, and hh the hour on the 12-hour clock (01 to 12). The value is only
        /// stored here and is not checked.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("MM/dd/yyyy hh:mm:ss")]
        public string DateFormat {
            get {
                return ((string)(this["DateFormat"]));
            }
            set {
                this["DateFormat"] = value;
            }
        }
        
        /// <summary>
        /// An empty default reads back as the empty string, not null. A caller that wants to know
        /// whether a language was chosen should test for empty text.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Language {
            get {
                return ((string)(this["Language"]));
            }
            set {
                this["Language"] = value;
            }
        }
        
        /// <summary>
        /// The default is a bare file name with no folder part. Which folder it is combined with is
        /// left to the code that opens the file. The same holds for the other layout and list file
        /// names below.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ExportProfiles.xml")]
        public string ExportProfilesFileName {
            get {
                return ((string)(this["ExportProfilesFileName"]));
            }
            set {
                this["ExportProfilesFileName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AttachmentFileTypes.xml")]
        public string AttachmentFileTypesFileName {
            get {
                return ((string)(this["AttachmentFileTypesFileName"]));
            }
            set {
                this["AttachmentFileTypesFileName"] = value;
            }
        }
        
        /// <summary>
        /// The (int) cast unboxes the stored object. If a stored value is of another type, or is
        /// null, the getter throws instead of falling back to the default 5000.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5000")]
        public int WaitBeforeInfoClearTimeout {
            get {
                return ((int)(this["WaitBeforeInfoClearTimeout"]));
            }
            set {
                this["WaitBeforeInfoClearTimeout"] = value;
            }
        }
        
        /// <summary>
        /// A bool setting that defaults to true. A first start therefore has this option on without
        /// any stored value.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool OpenPSTWithExplorerTree {
            get {
                return ((bool)(this["OpenPSTWithExplorerTree"]));
            }
            set {
                this["OpenPSTWithExplorerTree"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DockLayout.xml")]
        public string DockLayoutFileName {
            get {
                return ((string)(this["DockLayoutFileName"]));
            }
            set {
                this["DockLayoutFileName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BarLayout.xml")]
        public string BarLayoutSettingsFileName {
            get {
                return ((string)(this["BarLayoutSettingsFileName"]));
            }
            set {
                this["BarLayoutSettingsFileName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("MailListLayout.xml")]
        public string MailListLayoutSettingsFileName {
            get {
                return ((string)(this["MailListLayoutSettingsFileName"]));
            }
            set {
                this["MailListLayoutSettingsFileName"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to false, so a first start shows the body in its own format, not as plain text.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UsePlainTextBody {
            get {
                return ((bool)(this["UsePlainTextBody"]));
            }
            set {
                this["UsePlainTextBody"] = value;
            }
        }
        
        /// <summary>
        /// The text "Normal" is turned into the FormWindowState member of that name by the enum's
        /// type converter. A stored text that names no member fails to convert.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public global::System.Windows.Forms.FormWindowState MainFormState {
            get {
                return ((global::System.Windows.Forms.FormWindowState)(this["MainFormState"]));
            }
            set {
                this["MainFormState"] = value;
            }
        }
        
        /// <summary>
        /// The Point type converter reads "100, 100" as X 100 and Y 100, and writes the point back
        /// in the same "x, y" form when it is saved.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100, 100")]
        public global::System.Drawing.Point MainFormLocation {
            get {
                return ((global::System.Drawing.Point)(this["MainFormLocation"]));
            }
            set {
                this["MainFormLocation"] = value;
            }
        }
        
        /// <summary>
        /// The Size type converter reads "1024, 700" as Width 1024 and Height 700.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1024, 700")]
        public global::System.Drawing.Size MainFormSize {
            get {
                return ((global::System.Drawing.Size)(this["MainFormSize"]));
            }
            set {
                this["MainFormSize"] = value;
            }
        }
        
        /// <summary>
        /// Empty by default, which leaves the font unset. A name saved here comes back as the same
        /// text, and nothing here checks that such a font exists.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FontFamilyName {
            get {
                return ((string)(this["FontFamilyName"]));
            }
            set {
                this["FontFamilyName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ExportMailFormLastUsedProfile {
            get {
                return ((string)(this["ExportMailFormLastUsedProfile"]));
            }
            set {
                this["ExportMailFormLastUsedProfile"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastOpenFolder {
            get {
                return ((string)(this["LastOpenFolder"]));
            }
            set {
                this["LastOpenFolder"] = value;
            }
        }
        
        /// <summary>
        /// Read the same way as MainFormLocation: "200, 150" becomes X 200 and Y 150.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("200, 150")]
        public global::System.Drawing.Point SearchFormLocation {
            get {
                return ((global::System.Drawing.Point)(this["SearchFormLocation"]));
            }
            set {
                this["SearchFormLocation"] = value;
            }
        }
        
        /// <summary>
        /// This is a plain string, not a typed flags value. The getter returns the whole
        /// comma-separated list "Search, IncludeBody, IncludeSubfolders" as one text, and splitting
        /// it is left to the code that reads it.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Search, IncludeBody, IncludeSubfolders")]
        public string SearchMailIOptions {
            get {
                return ((string)(this["SearchMailIOptions"]));
            }
            set {
                this["SearchMailIOptions"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to false. It becomes true only when a caller sets it and then saves.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FileAssocPopup_DontShowAgain {
            get {
                return ((bool)(this["FileAssocPopup_DontShowAgain"]));
            }
            set {
                this["FileAssocPopup_DontShowAgain"] = value;
            }
        }
        
        /// <summary>
        /// Empty by default. As with the other string settings, an unset value reads back as ""
        /// rather than null.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string TreeModeSinglePST {
            get {
                return ((string)(this["TreeModeSinglePST"]));
            }
            set {
                this["TreeModeSinglePST"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ExplorerStartFolder {
            get {
                return ((string)(this["ExplorerStartFolder"]));
            }
            set {
                this["ExplorerStartFolder"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to false, so a first start has this option off.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool LoadPSTAtStartUp {
            get {
                return ((bool)(this["LoadPSTAtStartUp"]));
            }
            set {
                this["LoadPSTAtStartUp"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to false, so a first start has this option off until a caller turns it on and
        /// saves.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RecursiveFolderReading {
            get {
                return ((bool)(this["RecursiveFolderReading"]));
            }
            set {
                this["RecursiveFolderReading"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ReplyEnabled {
            get {
                return ((bool)(this["ReplyEnabled"]));
            }
            set {
                this["ReplyEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ForwardEnabled {
            get {
                return ((bool)(this["ForwardEnabled"]));
            }
            set {
                this["ForwardEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("300")]
        public int WaitBeforeExploreTimeout {
            get {
                return ((int)(this["WaitBeforeExploreTimeout"]));
            }
            set {
                this["WaitBeforeExploreTimeout"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to false, so a first start has this option off.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DisplayRemoteImages {
            get {
                return ((bool)(this["DisplayRemoteImages"]));
            }
            set {
                this["DisplayRemoteImages"] = value;
            }
        }
        
        /// <summary>
        /// Empty by default. The value is kept here exactly as it was set, with no check on its
        /// form.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ActivationKey {
            get {
                return ((string)(this["ActivationKey"]));
            }
            set {
                this["ActivationKey"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to false. The host, user and password settings beside it all default to empty
        /// text, and each is stored as set.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ActivationProxyEnabled {
            get {
                return ((bool)(this["ActivationProxyEnabled"]));
            }
            set {
                this["ActivationProxyEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ActivationProxyHost {
            get {
                return ((string)(this["ActivationProxyHost"]));
            }
            set {
                this["ActivationProxyHost"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ActivationProxyUser {
            get {
                return ((string)(this["ActivationProxyUser"]));
            }
            set {
                this["ActivationProxyUser"] = value;
            }
        }
        
        /// <summary>
        /// Like every property here, it is user-scoped, so it is saved per user together with the
        /// other settings when Save runs.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ActivationProxyPassword {
            get {
                return ((string)(this["ActivationProxyPassword"]));
            }
            set {
                this["ActivationProxyPassword"] = value;
            }
        }
    }
}

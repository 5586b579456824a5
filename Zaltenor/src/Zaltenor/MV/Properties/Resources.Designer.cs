namespace Zaltenor.MV.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Zaltenor.MV.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ConsoleUsage {
            get {
                return ResourceManager.GetString("ConsoleUsage", resourceCulture);
            }
        }
        
        internal static string Developers {
            get {
                return ResourceManager.GetString("Developers", resourceCulture);
            }
        }
        
        internal static string FileAssoc_ProgId {
            get {
                return ResourceManager.GetString("FileAssoc_ProgId", resourceCulture);
            }
        }
        
        internal static string FileAssoc_ExtMSG {
            get {
                return ResourceManager.GetString("FileAssoc_ExtMSG", resourceCulture);
            }
        }
        
        internal static string FileAssoc_ExtEML {
            get {
                return ResourceManager.GetString("FileAssoc_ExtEML", resourceCulture);
            }
        }
        
        internal static string FileAssoc_ExtPST {
            get {
                return ResourceManager.GetString("FileAssoc_ExtPST", resourceCulture);
            }
        }
        
        internal static string FileAssoc_ExtOST {
            get {
                return ResourceManager.GetString("FileAssoc_ExtOST", resourceCulture);
            }
        }
        
        internal static string FileAssoc_ExtMBOX {
            get {
                return ResourceManager.GetString("FileAssoc_ExtMBOX", resourceCulture);
            }
        }
        
        internal static string FileAssoc_ExtMHT {
            get {
                return ResourceManager.GetString("FileAssoc_ExtMHT", resourceCulture);
            }
        }
        
        internal static string FileAssoc_ExtMHTML {
            get {
                return ResourceManager.GetString("FileAssoc_ExtMHTML", resourceCulture);
            }
        }
        
        internal static string UpdaterFile {
            get {
                return ResourceManager.GetString("UpdaterFile", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon MessageViewer {
            get {
                return ((System.Drawing.Icon)(ResourceManager.GetObject("MessageViewer", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap DefaultActionIcon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("DefaultActionIcon", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap SplashScreen {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SplashScreen", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap AboutScreen1 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("AboutScreen1", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Close16x16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Close16x16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap FileAssociations {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("FileAssociations", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap FolderAdd16x16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("FolderAdd16x16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap EditText16x16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("EditText16x16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Delete16x16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Delete16x16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap _505_key {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("_505_key", resourceCulture)));
            }
        }
    }
}

/*
 * Starts an external update launcher found in the program folder, after making sure the launcher's
 * own registry settings carry an auto-update policy. Each public method passes a different command
 * to _RunUpdater. _RunUpdater first reads the policy from the launcher's per-product key in HKCU,
 * and accepts it only when one of that key's value names contains the program's startup path. If
 * no policy is found there, the policy written at install time under the company and product key
 * is read, mapped to a number and copied into the launcher's key. Registry and launch errors
 * inside these steps are swallowed.
 */
#region USINGS
using System;
using System.Text.RegularExpressions;
using System.IO;
using System.Windows.Forms;
using Zaltenor.Toys;
using Microsoft.Win32;
using System.Diagnostics;
#endregion USINGS

namespace Zaltenor.MV
{
    internal static class Updater
    {
        #region PRIVATES
        /// <summary>
        /// Returns -1 when neither hive holds a non-empty UPDATE_POLICY, 0 for "never", 2 for
        /// "auto" and 1 for any other text. The value is lowered and stripped of everything except
        /// letters, digits, space and dash before the comparison, so "NEVER." yields 0, while "
        /// never" keeps its space and yields 1.
        /// </summary>
        private static int _CheckInstallUpdaterOption()
        {
            int opt = -1;
            try
            {
                var sKey = Path.Combine(@"Software\", Path.Combine(Application.CompanyName, Application.ProductName));
                object oVal = null;
                // HKCU is read before HKLM, and the loop stops at the first non-empty value, so a
                // per-user policy overrides the machine-wide one.
                for (int nKey = 0; nKey < 2; nKey++)
                {
                    if (nKey == 0)
                        oVal = Read64bitRegistryFrom32bitApp.RegistryWOW6432.GetRegKey32(Read64bitRegistryFrom32bitApp.RegHive.HKEY_CURRENT_USER
                            , sKey
                            , "UPDATE_POLICY");
                    else
                        oVal = Read64bitRegistryFrom32bitApp.RegistryWOW6432.GetRegKey32(Read64bitRegistryFrom32bitApp.RegHive.HKEY_LOCAL_MACHINE
                            , sKey
                            , "UPDATE_POLICY");
                    string svOpt = (oVal ?? string.Empty).ToString().ToLower();
                    if (!string.IsNullOrEmpty(svOpt))
                    {
                        // Strip all characters from string except lowercase alphabet, numbers, space and dash.
                        Regex rgx = new Regex("[^a-zA-Z0-9 -]");
                        svOpt = rgx.Replace(svOpt, "");
                        if (svOpt == "never")
                        {
                            opt = 0;
                            break;
                        }
                        else if (svOpt == "auto")
                        {
                            opt = 2;
                            break;
                        }
                        else
                        {
                            opt = 1;
                            break;
                        }
                    }
                }
            }
            catch 
            { }
            return opt;
        }    

        /// <summary>
        /// Both key builders return null when the UpgradeCode value is missing, and callers then
        /// skip the registry work. The second builder points at the Settings subkey below the first
        /// one's key.
        /// </summary>
        private static string _CaphionRootKeyString()
        {
            string RootKeyPath = null;
            string ProductCode = Context.ExtractValueFromRegistry("UpgradeCode");
            if (!string.IsNullOrEmpty(ProductCode))
                RootKeyPath = Path.Combine(@"Software\Caphyon\Advanced Updater", ProductCode);
            return RootKeyPath;
        }

        private static string _CaphionUpdaterKeyString()
        {
            string RootKeyPath = null;
            string ProductCode = Context.ExtractValueFromRegistry("UpgradeCode");
            if (!string.IsNullOrEmpty(ProductCode))
                RootKeyPath = Path.Combine(Path.Combine(@"Software\Caphyon\Advanced Updater", ProductCode), "Settings");
            return RootKeyPath;
        }

        private static int _CheckCaphionUpdaterOption()
        {
            int opt = -1;
            try
            {
                string sRootKey = _CaphionRootKeyString();
                if (!string.IsNullOrEmpty(sRootKey))
                {
                    // A missing root key ends in the catch below, which leaves the result at -1.
                    RegistryKey rootKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(sRootKey);
                    var sPaths = rootKey.GetValueNames();
                    rootKey.Close();
                    bool bFound = false;
                    // The stored policy counts only when some value name under the product key
                    // contains this program's startup folder, that is, when the launcher is
                    // registered for this installation.
                    foreach (string sPath in sPaths)
                    {
                        if (sPath.Contains(Application.StartupPath))
                        {
                            bFound = true;
                            break;
                        }
                    }

                    if (bFound)
                    {
                        string sKey = _CaphionUpdaterKeyString();
                        if (!string.IsNullOrEmpty(sKey))
                        {
                            RegistryKey regKey = null;
                            regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(sKey);
                            if (regKey != null)
                            {
                                object oVal = regKey.GetValue("AutoUpdatePolicy");
                                // Only a DWORD value, which arrives as an int, is accepted; a
                                // value of any other type leaves -1.
                                if ((oVal != null) && (oVal is int))
                                    opt = (int)oVal;
                                regKey.Close();
                            }
                        }
                    }
                }
            }
            catch
            { }
            return opt;
        }

        private static void _SaveCaphionUpdaterOption(int opt)
        {
            try
            {
                string sKey = _CaphionUpdaterKeyString();
                if (!string.IsNullOrEmpty(sKey))
                {
                    RegistryKey regKey = null;
                    // The key is opened for writing, or created with read-write access if absent,
                    // before the policy is stored as a DWORD.
                    regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(sKey, true);
                    if (regKey == null)
                        regKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(sKey, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
                    if (regKey != null)
                    {
                        object oVal = opt;
                        regKey.SetValue("AutoUpdatePolicy", oVal, Microsoft.Win32.RegistryValueKind.DWord);
                        regKey.Close();
                    }
                }
            }
            catch
            { }
        }

        private static void _RunUpdater(string command)
        {
            try
            {
                // The launcher's own setting wins. The install-time policy is copied over only
                // when the launcher has none, so a value already stored for the launcher is not
                // overwritten.
                int iRes = _CheckCaphionUpdaterOption();
                if (iRes == -1)
                {
                    iRes = _CheckInstallUpdaterOption();
                    if (iRes != -1)
                        _SaveCaphionUpdaterOption(iRes);
                }
            }
            catch
            { }

            try
            {
                // The launcher is started only if its file exists, and the call does not wait for
                // it to finish; start failures are ignored.
                if (File.Exists(UpdateLauncher))
                    Process.Start(UpdateLauncher, command);
            }
            catch
            {
            }
        }
        #endregion PRIVATES

        #region PROPERTIES
        /// <summary>
        /// The file name comes from the project resources and is resolved in the application
        /// folder.
        /// </summary>
        public static string UpdateLauncher
        {
            get { return Path.Combine(Folders.ApplicationFolder, Properties.Resources.UpdaterFile); }
        }

        public static bool NoErrors
        {
            get { return _no_errors; }
            set { _no_errors = value; }
        }
        private static bool _no_errors = false;
        #endregion PROPERTIES

        #region METHODS
        /// <summary>
        /// Run and CheckNow differ only in the "/silent" and "/checknow" commands; both go through
        /// the same policy sync first.
        /// </summary>
        public static void CheckNow()
        {
            _RunUpdater("/checknow");
        }    

        public static void Run()
        {
            _RunUpdater("/silent");
        }    

        public static void Configure()
        {
            // The main form's window handle is passed as a decimal number, for example "/configure
            // 263490". It is read outside _RunUpdater's try blocks, so the main form must already
            // exist.
            _RunUpdater("/configure " + Context.MainForm.Handle.ToString());
        }    
        #endregion METHODS
    }
}

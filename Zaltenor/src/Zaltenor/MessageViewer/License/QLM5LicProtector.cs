/*
 * Wraps the QLM license validator to answer license type, days left, activation, release and key
 * storage for the application. Two validators are created lazily, one constructed with true and
 * one with false. Most operations ask the first and fall back to the second when it fails. Key
 * pairs of activation serial and computer key are read through the validators and then from
 * registry values. They are written both to the first validator's store and to HKCU. Init tries to
 * activate a product key taken from Settings.xml, registry values or the version-4 key store when
 * no serial is stored. License and DaysLeft share results that CheckActivation caches until
 * Activate or Deactivate clears _validated.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

using QLM;
using Zaltenor.Toys;
using Microsoft.Win32;


namespace Zaltenor.MessageViewer.License
{
    /// <summary>
    /// One instance holds the two validators and the cached validation result, so callers should
    /// keep using the same instance across Init, Activate and License calls.
    /// </summary>
    class QLM5LicProtector : BaseLicProtector
    {
        /// <summary>
        /// Name of the registry value that holds the product key; also the column read from the
        /// first row of the Settings table in Settings.xml.
        /// </summary>
        const string PidKeyString = "PIDKEY";
        /// <summary>
        /// Second registry value name; it is tried only when the PIDKEY value is empty.
        /// </summary>
        const string PidKeyString2 = "Serial";
        QLM.LicenseValidator _validator = null;
        QLM.LicenseValidator _validatorOld = null;
        /// <summary>
        /// Stays Expired until a CheckActivation run succeeds, and keeps its last value when
        /// validation throws.
        /// </summary>
        LicType _type = LicType.Expired;
        int _daysleft = 0;
        /// <summary>
        /// While true, CheckActivation returns at once and License and DaysLeft report cached
        /// values; Activate and Deactivate reset it to force a new check.
        /// </summary>
        bool _validated = false;

        /// <summary>
        /// Win32 call that adds one folder to the process DLL search path, replacing any folder set
        /// by an earlier call; the retries below call it before constructing the validator again.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern bool SetDllDirectory(string lpPathName);

        /// <summary>
        /// Lazily builds the validator in up to three attempts: the default load path, then a
        /// vendor folder under Common Program Files, then the add-in folder. Failures of the first
        /// two are only logged. If no attempt succeeds and none throws, null is returned and the
        /// next access tries again.
        /// </summary>
        internal QLM.LicenseValidator Validator
        {
            get
            {
                if (_validator == null)
                {
                    using (Log log = new Log("Protector.get_Validator()"))
                    {
                        try
                        {
                            // The first construction uses the default DLL search order; an
                            // exception here is logged and the folder-based retries follow.
                            _validator = new QLM.LicenseValidator(true);
                        }
                        catch (Exception ex)
                        {
                            log.Info("Error loading validator #1", ex);
                        }

                        if (_validator == null)
                        {
                            try
                            {
                                string dll64Path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonProgramFiles), @"Zaltenor, LLC");
                                if (System.IO.Directory.Exists(dll64Path))
                                {
                                    // The folder must be set before the constructor runs so that
                                    // DLLs loaded during construction are searched there.
                                    SetDllDirectory(dll64Path);
                                    _validator = new QLM.LicenseValidator(true);
                                }
                            }
                            catch (Exception ex)
                            {
                                log.Info("Error loading validator #2", ex);
                            }
                        }

                        if (_validator == null)
                        {
                            try
                            {
                                string dllPath = SystemInfoHelper.AddinFolder;
                                log.Info("Trying local path " + dllPath);
                                if (System.IO.Directory.Exists(dllPath))
                                {
                                    SetDllDirectory(dllPath);
                                    _validator = new QLM.LicenseValidator(true);
                                }
                            }
                            catch (Exception ex)
                            {
                                log.Info("Error loading validator #3", ex);
                                // Only the last attempt rethrows, so a failure here reaches
                                // whoever first touched Validator, including Init and
                                // CheckActivation.
                                throw ex;
                            }
                        }
                    }
                }

                return _validator;
            }
        }

        /// <summary>
        /// Follows the same three-step loading sequence as Validator, for the validator constructed
        /// with false; its value is cached in _validatorOld.
        /// </summary>
        internal QLM.LicenseValidator ValidatorOld
        {
            get
            {
                if (_validatorOld == null)
                {
                    using (Log log = new Log("Protector.get_Validator()"))
                    {
                        try
                        {
                            _validatorOld = new QLM.LicenseValidator(false);
                        }
                        catch (Exception ex)
                        {
                            log.Info("Error loading validator #1", ex);
                        }

                        if (_validatorOld == null)
                        {
                            try
                            {
                                string dll64Path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonProgramFiles), @"Zaltenor, LLC");
                                if (System.IO.Directory.Exists(dll64Path))
                                {
                                    SetDllDirectory(dll64Path);
                                    _validatorOld = new QLM.LicenseValidator(true);
                                }
                            }
                            catch (Exception ex)
                            {
                                log.Info("Error loading validator #2", ex);
                            }
                        }

                        if (_validatorOld == null)
                        {
                            try
                            {
                                string dllPath = SystemInfoHelper.AddinFolder;
                                log.Info("Trying local path " + dllPath);
                                if (System.IO.Directory.Exists(dllPath))
                                {
                                    SetDllDirectory(dllPath);
                                    _validatorOld = new QLM.LicenseValidator(false);
                                }
                            }
                            catch (Exception ex)
                            {
                                log.Info("Error loading validator #3", ex);
                                throw ex;
                            }
                        }
                    }
                }

                return _validatorOld;
            }
        }

        /// <summary>
        /// Validates at most once per cycle through CheckActivation, then returns the cached type:
        /// Evaluation, Permanent or Expired.
        /// </summary>
        public override LicType License()
        {
            CheckActivation();
            return _type;
        }

        /// <summary>
        /// Returns evaluation days reported by whichever validator accepted the keys; it is 0 until
        /// a validation succeeds and is not reset when a later one fails.
        /// </summary>
        public override int DaysLeft()
        {
            CheckActivation();
            return _daysleft;
        }

        /// <summary>
        /// Always reports false without touching any license state.
        /// </summary>
        public bool UpdateOldLicense()
        {
            return false;
        }

        /// <summary>
        /// Flag kept as a string value named ManualActivation under HKCU
        /// Software\CompanyName\ProductName. Reading never creates the key, while writing creates
        /// it if needed.
        /// </summary>
        public bool ManualActivation
        {
            get
            {
                bool res = false;
                // Path.Combine inserts the separator, so company "C" and product "P" give
                // "Software\C\P".
                string keypath = "Software\\" + System.IO.Path.Combine(System.Windows.Forms.Application.CompanyName, System.Windows.Forms.Application.ProductName);
                RegistryKey cu = Registry.CurrentUser.OpenSubKey(keypath, false);
                if (cu != null)
                {
                    // A missing value yields the default "false", so an absent setting reads as
                    // false.
                    object manact = cu.GetValue("ManualActivation", "false");
                    try
                    {
                        // A non-string value becomes null through the as cast and an unparsable
                        // string also throws; both are caught and leave the result false.
                        res = bool.Parse(manact as string);
                    }

                    catch
                    {
                    }
                }
                return res;
            }

            set
            {
                RegistryKey key = null;
                try
                {
                    key = GetHKCURegistryKey(RegistryKeyPermissionCheck.ReadWriteSubTree);
                    // bool.ToString writes "True" or "False", which the case-insensitive
                    // bool.Parse in the getter reads back.
                    key.SetValue("ManualActivation", value.ToString());
                }

                catch (Exception)
                {
                }

                finally
                {
                    if (key != null)
                    {
                        key?.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns only the serial half of the pair found by LoadKeys and its fallback chain; the
        /// computer key is discarded.
        /// </summary>
        public override string SerialKey() 
        {
            string res = string.Empty;
            string pc_key = string.Empty;
            LoadKeys(ref res, ref pc_key);
            return res;
        }

        /// <summary>
        /// Static QLM call, so no validator instance has to load; manual activation also uses it in
        /// its log messages.
        /// </summary>
        public override string PcId()
        {
            return QLM.LicenseValidator.GetLicenseLinkId();
        }

        /// <summary>
        /// Returns only the computer key half of the pair found by LoadKeys.
        /// </summary>
        public override string PcKey()
        {
            string res = string.Empty;
            string pc_key = string.Empty;
            LoadKeys(ref res, ref pc_key);
            return pc_key;
        }
        
        /// <summary>
        /// A count of zero or less from the first validator makes the second one answer; for
        /// example, 0 from the first and 3 from the second yields 3.
        /// </summary>
        public int NumberOfLicenses()
        {
            int num = Validator.NumberOfLicenses();
            if (num <= 0)
            {
                num = ValidatorOld.NumberOfLicenses();
            }

            return num;
        }

        /// <summary>
        /// Releases the license on the server and clears local keys when the release is accepted.
        /// With no serial stored, the computer key is sent as the identifier. A failed release
        /// still counts as success when no computer key is stored.
        /// </summary>
        public override bool Deactivate()
        {
            using (Log log = new Log("Protector.Deactivate()"))
            {
                string serial = string.Empty;
                string pc_key = string.Empty;

                LoadKeys(ref serial, ref pc_key);

                if (string.IsNullOrEmpty(serial))
                {
                    // For example, an empty serial with computer key "K" sends "K" to
                    // ReleaseLicense.
                    serial = pc_key;
                }

                bool res;
                string msg;

                res = Validator.ReleaseLicense(serial, out msg);
                if (!res)
                {
                    // msg is overwritten by this call, so the log shows the second validator's
                    // message when both are tried.
                    res = ValidatorOld.ReleaseLicense(serial, out msg);
                }

                // With nothing stored at all, both releases fail, res becomes true and the delete
                // below still runs.
                if (!res && string.IsNullOrEmpty(pc_key))
                {
                    res = true;
                }

                if (res)
                {
                    DeleteKeys();

                    // The flag has to be cleared before CheckActivation, or that call would return
                    // immediately and License() would keep the old type.
                    _validated = false;
                    CheckActivation();
                }

                // Keys are logged through MaskKey, so only their last four characters appear.
                log.Info(string.Format("Result: {0}\nMessage: {1}\nKey: {2}\nMachine Key: {3}", res.ToString(), msg, MaskKey(serial), MaskKey(pc_key)));

                return res;
            }
        }
        
        /// <summary>
        /// Online activation with the first validator, then the second. On success the key is
        /// stored with the computer key the server returned and the license is revalidated. A
        /// double failure or a QLM.LicenseException ends in an EnvironmentException, so the method
        /// either returns true or throws.
        /// </summary>
        public override bool Activate(string key)
        {
            bool retVal = false;
            using (Log log = new Log("Protector.Activate()"))
            {
                try
                {
                    QLM.ActivateLicenseResult res = Validator.ActivateLicense(key);
                    if (res.ActivateOk)
                    {
                        // StoreKeys writes through the first validator and HKCU, also when the
                        // second validator performed the activation.
                        StoreKeys(key, res.LicenseInfo.ComputerKey);
                        log.Info(string.Format("Key {0} is activated for {1}, QLM API Result:{2}", MaskKey(key), Environment.MachineName, res.Message));

                        _validated = false;
                        // Clearing _validated first makes this call revalidate, so License and
                        // DaysLeft reflect the new key at once.
                        CheckActivation();

                        retVal = true;
                    }
                    else
                    {
                        res = ValidatorOld.ActivateLicense(key);
                        if (res.ActivateOk)
                        {
                            StoreKeys(key, res.LicenseInfo.ComputerKey);
                            log.Info(string.Format("Key {0} is activated for {1}, QLM API Result:{2}", MaskKey(key), Environment.MachineName, res.Message));

                            _validated = false;
                            CheckActivation();

                            retVal = true;
                        }
                        else
                        {
                            string message = string.Format("Key {0} activation failed for {1}: {2}", MaskKey(key), Environment.MachineName, res.Message);
                            log.Warning(message);

                            // This message carries the second validator's result text, since res
                            // was replaced by its answer.
                            throw new EnvironmentException("Unable to activate application", message);
                        }
                    }
                }

                catch (QLM.LicenseException ex)
                {
                    log.Warning(ex.ToString());
                    throw new EnvironmentException("Unable to activate application", ex);
                }
            }
            return retVal;
        }
        
        /// <summary>
        /// Manual activation: the serial and computer key pair is validated locally and stored only
        /// when it is valid and needs no online activation. It either returns true or throws
        /// EnvironmentException.
        /// </summary>
        public override bool Activate(string key, string pckey)
        {
            bool retVal = false;
            using( Log log = new Log( "Protector.Activate() // manual mode") )
            {
                try
                {
                    bool need_act = true;
                    // need_act starts true and is passed by reference, so each validator can clear
                    // it.
                    bool valid = Validator.ValidateLicense(key, pckey, ref need_act);
                    if (!valid)
                    {
                        // The second validator sees need_act as the first call left it.
                        valid = ValidatorOld.ValidateLicense(key, pckey, ref need_act);
                    }

                    if (valid && !need_act)
                    {
                        StoreKeys(key, pckey);
                        log.Info(string.Format("Key {0} is valid for {1}", MaskKey(key), PcId()));

                        // Only the flag is reset; revalidation is deferred to the next License or
                        // DaysLeft call.
                        _validated = false;

                        retVal = true;
                    }

                    else
                    {
                        string message;
                        // A pair that is valid but still needs activation lands here and reports
                        // that online activation is required rather than a validation failure.
                        if (need_act)
                        {
                            message = string.Format("Online activation is needed for key {0}", MaskKey(key));
                            log.Warning(message);

                            throw new EnvironmentException("Unable to activate application", message);
                        }

                        message = string.Format("Key {0} validation failed for {1}", MaskKey(key), PcId());
                        log.Warning(message);

                        throw new EnvironmentException("Unable to activate application", message);
                    }
                }

                catch (QLM.LicenseException ex)
                {
                    log.Warning(ex.ToString());
                    throw new EnvironmentException("Unable to activate application", ex);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Runs the same release sequence and success rule as Deactivate, but keeps the stored keys
        /// and the cached validation state.
        /// </summary>
        public bool ReleaseFloatingLicense()
        {
            using( Log log = new Log( "Protector.ReleaseFloatingLicense()" ) )
            {
                string serial = string.Empty;
                string pc_key = string.Empty;

                LoadKeys(ref serial, ref pc_key);

                if (string.IsNullOrEmpty(serial))
                {
                    serial = pc_key;
                }

                bool res;
                string msg;

                res = Validator.ReleaseLicense(serial, out msg);
                if (!res)
                {
                    res = ValidatorOld.ReleaseLicense(serial, out msg);
                }

                if (!res && string.IsNullOrEmpty(pc_key))
                {
                    res = true;
                }

                log.Info( string.Format("Result: {0}\nMessage: {1}\nKey: {2}\nMachine Key: {3}", res.ToString(), msg, MaskKey(serial), MaskKey(pc_key) ) );

                return res;
            }
        }

        /// <summary>
        /// A pointer size of 8 bytes means the process runs as 64-bit.
        /// </summary>
        public static bool Is64BitProcess
        {
            get
            {
                return IntPtr.Size == 8;
            }
        }

        /// <summary>
        /// Keeps the last four characters and replaces the rest with asterisks. For example,
        /// "ABCDEFGH" gives "****EFGH" and "ABC" gives "***". Null and empty pass through
        /// unchanged.
        /// </summary>
        static string MaskKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                return key;
            if (key.Length <= 4)
                return new string('*', key.Length);
            return new string('*', key.Length - 4) + key.Substring(key.Length - 4);
        }

        /// <summary>
        /// Reads the product key from the first row of the Settings table in Settings.xml under the
        /// common data folder. It returns null when the file is missing and an empty string when
        /// the file does not match.
        /// </summary>
        string PidkeyFromFile()
        {
            string pid = string.Empty;
            using(Log log = new Log("QLM5.PidkeyFromFile()" ) )
            {
                string fpath = Path.Combine(Folders.CommonDataFolder, @"Settings.xml");
                if (!System.IO.File.Exists(fpath))
                {
                    return null;
                }

                DataSet ds = new DataSet();
                // ReadXml sits outside the try, so a missing or unreadable file structure error
                // reaches the caller; Init wraps its calls in catch blocks.
                ds.ReadXml(fpath, System.Data.XmlReadMode.InferSchema);
                try
                {
                    // Only a DataSet named PVP, meaning the XML root element, is treated as a
                    // settings file.
                    if (ds != null && ds.DataSetName == "PVP")
                    {
                        DataTable tbl = ds.Tables["Settings"];
                        if (tbl != null && tbl.Rows.Count > 0)
                        {
                            DataRow row = tbl.Rows[0];
                            // A missing PIDKEY column or a DBNull value throws here, so the flag
                            // below is not written and pid stays empty.
                            pid = (string)row[PidKeyString];
                            if (tbl.Columns.IndexOf("PIDKEYLoaded") == -1)
                                tbl.Columns.Add("PIDKEYLoaded");
                            // The file is marked as loaded as soon as the key is read, before Init
                            // attempts any activation with it.
                            row["PIDKEYLoaded"] = "True";
                            // Written with IgnoreSchema, so the file keeps plain XML without an
                            // inline schema.
                            ds.WriteXml(fpath, XmlWriteMode.IgnoreSchema);
                        }
                    }
                }

                catch (Exception ex)
                {
                    log.Warning(ex.Message);
                }
            }
            return pid;
        }

        /// <summary>
        /// Reports whether Settings.xml under Common Application Data, in the vendor folder and
        /// product subfolder, marks the product key as loaded. The first row's PIDKEYLoaded value
        /// must equal "True", compared case-sensitively.
        /// </summary>
        bool IsPidkeyLoaded()
        {
            string fpath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"Zaltenor, LLC\" + System.Windows.Forms.Application.ProductName + @"\Settings.xml");
            if (!System.IO.File.Exists(fpath))
            {
                return false;
            }

            bool res = false;
            DataSet ds = new DataSet();
            // Read outside the try, so XML errors propagate; errors inside the try, such as a
            // DBNull cast, leave the result false.
            ds.ReadXml(fpath);
            try
            {
                if (ds != null && ds.DataSetName == "PVP")
                {
                    DataTable tbl = ds.Tables["Settings"];
                    if (tbl != null && tbl.Rows.Count > 0)
                    {
                        DataRow row = tbl.Rows[0];
                        if (tbl.Columns.IndexOf("PIDKEYLoaded") > -1)
                        {
                            if ((string)row["PIDKEYLoaded"] == "True")
                                res = true;
                            else
                                res = false;
                        }
                    }
                }
            }
            catch
            {

            }
            return res;
        }


        /// <summary>
        /// Activates a product key found during Init and, on success, records PIDKEYLoaded="True"
        /// in the given registry key when one is passed. Both Activate overloads throw on failure,
        /// so the mark is written only after a successful activation.
        /// </summary>
        bool ActivatePidkey(string pidkey, RegistryKey cu)
        {
            bool need_act = true;
            // The second validator is asked only when the first rejects the key. If both reject
            // it, activation is forced online whatever need_act they left; for example, two
            // rejections with need_act false still call Activate(pidkey).
            if (!Validator.ValidateLicense(pidkey, "", ref need_act) && !ValidatorOld.ValidateLicense(pidkey, "", ref need_act) )
            {
                need_act = true;
            }

            // Keys that validate without needing activation go through the manual overload with an
            // empty computer key.
            bool res = need_act ? Activate(pidkey) : Activate(pidkey, "");

            if (res)
            {
                cu?.SetValue("PIDKEYLoaded", "True");
            }

            return res;
        }

        /// <summary>
        /// Enables floating licenses on both validators, which also loads them, and reads the
        /// stored pair. Only when no serial is stored, or the stored serial is QLM's built-in trial
        /// key, does Init look for a product key to activate. Exceptions inside that search are
        /// caught, so Init returns true unless loading the validators or keys throws.
        /// </summary>
        public override bool Init()
        {
            using (Log log = new Log("Protector.Init()"))
            {
                Validator.FloatingLicenses = true;
                ValidatorOld.FloatingLicenses = true;

                string serial = string.Empty;
                string pc_key = string.Empty;

                LoadKeys(ref serial, ref pc_key);

                if (string.IsNullOrEmpty(serial) || serial == QLM.Const.BuiltinTrialKey)
                {
                    log.Info("Load PIDKEY");

                    try
                    {
                        RegistryKey cu = null;

                        try
                        {
                            // A key already marked loaded in Settings.xml ends Init without
                            // looking at the registry.
                            if (IsPidkeyLoaded())
                                return true;
                            serial = PidkeyFromFile();
                            if (!string.IsNullOrEmpty(serial))
                            {
                                // cu is still null here, so a key taken from the file gets no
                                // PIDKEYLoaded registry mark. A failed activation is swallowed
                                // below, and because serial is then non-empty the registry search
                                // is skipped.
                                return ActivatePidkey(serial, cu);
                            }
                        }
                        catch
                        {
                        }

                        if (string.IsNullOrEmpty(serial))
                        {
                            // No pid file found. For backward compatibility need to check registry

                            string keypath = "Software\\" + System.IO.Path.Combine(System.Windows.Forms.Application.CompanyName, System.Windows.Forms.Application.ProductName);
                            try
                            {
                                try
                                {
                                    // Opened writable so that ActivatePidkey can record
                                    // PIDKEYLoaded in it.
                                    cu = Registry.CurrentUser.OpenSubKey(keypath, true);
                                }
                                catch (Exception ex)
                                {
                                    log.Warning("Can't read registry", ex);
                                }

                                if (cu == null)
                                {
                                    try
                                    {
                                        // CreateSubKey returns a writable key, so the loaded mark
                                        // can be stored even on a first run.
                                        cu = Registry.CurrentUser.CreateSubKey(keypath);
                                    }
                                    catch (Exception ex)
                                    {
                                        log.Warning("No CU registry writing rights 1", ex);
                                    }
                                }

                                if (cu != null)
                                {
                                    // Any non-empty PIDKEYLoaded value counts as loaded, unlike
                                    // the file check, which requires exactly "True".
                                    if (!string.IsNullOrEmpty(cu.GetValue("PIDKEYLoaded", "") as string))
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        // Settings.xml is consulted again before the registry
                                        // values PIDKEY and then Serial.
                                        serial = PidkeyFromFile();
                                        if (string.IsNullOrEmpty(serial))
                                        {
                                            serial = cu.GetValue(PidKeyString, "") as string;
                                        }

                                        if (string.IsNullOrEmpty(serial))
                                        {
                                            serial = cu.GetValue(PidKeyString2, "") as string;
                                        }

                                        if (string.IsNullOrEmpty(serial))
                                        {
                                            // The version-4 store is read only when neither
                                            // registry value holds a key. This path activates
                                            // directly and records no PIDKEYLoaded mark.
                                            serial = CheckerVersion4.GetKey();
                                            if (!string.IsNullOrEmpty(serial))
                                            {
                                                bool need_act4 = true;
                                                if (!Validator.ValidateLicense(serial, "", ref need_act4) && !ValidatorOld.ValidateLicense(serial, "", ref need_act4) )
                                                {
                                                    need_act4 = true;
                                                }

                                                // Same choice as in ActivatePidkey: online
                                                // activation unless a validator accepted the key
                                                // without needing activation.
                                                return need_act4 ? Activate(serial) : Activate(serial, "");
                                            }

                                        }
                                        else if (!string.IsNullOrEmpty(serial))
                                        {
                                            // Activation failures thrown here are swallowed by the
                                            // catch below, and the HKLM lookup then runs.
                                            return ActivatePidkey(serial, cu);
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }

                            if (cu == null)
                            {
                                try
                                {
                                    // Gives a key found in HKLM a writable HKCU key in which to
                                    // record the loaded mark.
                                    cu = Registry.CurrentUser.CreateSubKey(keypath);
                                }
                                catch (Exception ex)
                                {
                                    log.Warning("No CU registry writing rights 2", ex);
                                }
                            }

                            // HKLM is opened read-only and checked only for the same path; the
                            // settings file is again tried first, then PIDKEY, then Serial.
                            RegistryKey lm = Registry.LocalMachine.OpenSubKey(keypath);
                            if (lm != null)
                            {
                                serial = PidkeyFromFile();
                                if (string.IsNullOrEmpty(serial))
                                {
                                    serial = lm.GetValue(PidKeyString, "") as string;
                                }

                                if (string.IsNullOrEmpty(serial))
                                {
                                    serial = lm.GetValue(PidKeyString2, "") as string;
                                }

                                if (!string.IsNullOrEmpty(serial))
                                {
                                    return ActivatePidkey(serial, cu);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Warning("Error loading PIDKEY", ex);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Runs startup validation once per cycle and fills _type and _daysleft. A pass by the
        /// first validator gives Evaluation when activation is still needed or the license is an
        /// evaluation, and Permanent otherwise. Otherwise the second validator decides, and Expired
        /// is used when it also fails.
        /// </summary>
        void CheckActivation()
        {
            if( _validated )
                return;

            using (Log log = new Log("Protector._CheckActivation()"))
            {
                bool needactivation = true;
                bool res = false;
                // val selects whose status is logged: the first validator when it accepted the
                // keys, otherwise the second, even if it also failed.
                QLM.LicenseValidator val = Validator;

                string act_key = string.Empty;
                string pc_key = string.Empty;

                try
                {
                    LoadKeys(ref act_key, ref pc_key);

                    // needactivation is passed by reference, so the second validator receives the
                    // value the first call left.
                    res = Validator.ValidateLicenseAtStartup(ref needactivation, act_key, pc_key);
                    if (res)
                    {
                        _daysleft = Validator.EvaluationRemainingDays;
                        if (needactivation)
                            _type = LicType.Evaluation;
                        else if (Validator.IsEvaluation)
                            _type = LicType.Evaluation;
                        else
                            _type = LicType.Permanent;

                        val = Validator;
                    }

                    if (!res)
                    {
                        res = ValidatorOld.ValidateLicenseAtStartup(ref needactivation, act_key, pc_key);
                        if (res)
                        {
                            _daysleft = ValidatorOld.EvaluationRemainingDays;
                            if (needactivation)
                                _type = LicType.Evaluation;
                            else if (ValidatorOld.IsEvaluation)
                                _type = LicType.Evaluation;
                            else
                                _type = LicType.Permanent;
                        }
                        else
                        {
                            _type = LicType.Expired;
                        }

                        val = ValidatorOld;
                    }

                    log.Info(QLM.LicenseValidator.LogValidateKeyStatus("License Key", MaskKey(string.IsNullOrEmpty(pc_key) ? act_key : pc_key), val.ValidateLicenseStatus, val.ValidateLicenseStatusMessage));
                }
                catch (QLM.LicenseException ex)
                {
                    res = false;
                    // On a QLM.LicenseException, _type and _daysleft keep their previous values
                    // and only the log records the failure.
                    string msg = string.Format("{0} - {1}", ex.Message, ex.ToString());
                    Exception inner = ex.InnerException;
                    // Appends every nested inner exception, so the full chain appears in one
                    // warning.
                    while (inner != null)
                    {
                        msg += string.Format(" ( {0} )", inner.ToString());
                        inner = inner.InnerException;
                    }

                    log.Warning(msg);
                }

                log.Info(string.Format("Validate license at startup" +
                  "\nLicenseValid: {0}\nNeedActivation: {1}\nIsEvaluation: {2}" +
                  "\nLicenseValidator StdMachineName: {3}\nLicenseValidator StdMachineID: {4}" +
                  "\nActivationKey: {5}\nComputerKey: {6}\n\n",
                  res, needactivation, val.IsEvaluation, QLM.LicenseValidator.GetStdMachineName(), QLM.LicenseValidator.GetStdMachineID(),
                  MaskKey(act_key), MaskKey(pc_key)
                  ));
            }
            // Set even after a failed or thrown validation, so no retry happens until Activate or
            // Deactivate resets the flag.
            _validated = true;
        }

        /// <summary>
        /// Opens the HKLM product key with the given permission and returns null when it is absent;
        /// it never creates the key.
        /// </summary>
        static RegistryKey GetHKLMRegistryKey(RegistryKeyPermissionCheck permission)
        {
            string keypath = "Software\\" + System.IO.Path.Combine(Application.CompanyName, Application.ProductName);
            RegistryKey res = Registry.LocalMachine.OpenSubKey(keypath, permission);
            return res;
        }

        /// <summary>
        /// Opens the HKCU product key, creating it when absent. A key created here is writable even
        /// when only read permission was requested.
        /// </summary>
        static RegistryKey GetHKCURegistryKey(RegistryKeyPermissionCheck permission)
        {
            string keypath = "Software\\" + System.IO.Path.Combine(Application.CompanyName, Application.ProductName);
            RegistryKey key = Registry.CurrentUser.OpenSubKey(keypath, permission);
            if (key == null)
            {
                key = Registry.CurrentUser.CreateSubKey(keypath);
            }
            return key;
        }

        /// <summary>
        /// Persists the pair through the first validator, reads it back for the log, and mirrors it
        /// into the HKCU LicenseKey and PCKey values. Registry write errors are swallowed, while an
        /// error from GetHKCURegistryKey is thrown before the try.
        /// </summary>
        public void StoreKeys(string serial, string pckey)
        {
            Validator.StoreKeys(serial, pckey);

            using (Log log = new Log("LicenseValidator.StoreKeys()"))
            {
                string sn = "";
                string pc = "";

                // Reading back lets the log show what the validator actually stored next to what
                // was passed in.
                Validator.LoadKeys(ref sn, ref pc);

                log.Info("Saved data: serial = " + MaskKey(serial) + ", pckey = " + MaskKey(pckey));
                log.Info("Loaded data: serial = " + MaskKey(sn) + ", pckey_ = " + MaskKey(pc));
            }

            RegistryKey key = GetHKCURegistryKey(RegistryKeyPermissionCheck.ReadWriteSubTree);
            try
            {
                key.SetValue("LicenseKey", serial);
                key.SetValue("PCKey", pckey);
            }

            catch (Exception)
            {
            }

            finally
            {
                key.Close();
            }
        }

        /// <summary>
        /// Clears both validator stores and the HKCU LicenseKey and PCKey values. With false,
        /// DeleteValue does not throw when a value is missing; HKLM, the ActivationKey value and
        /// Settings.xml are left untouched.
        /// </summary>
        public void DeleteKeys()
        {
            Validator.DeleteKeys();
            ValidatorOld.DeleteKeys();

            try
            {
                RegistryKey key = GetHKCURegistryKey(RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (key != null)
                {
                    key.DeleteValue("LicenseKey", false);
                    key.DeleteValue("PCKey", false);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fills the pair from the first validator, then from the second if either half is empty,
        /// and finally from the registry. Registry values replace a half only when they are
        /// non-empty.
        /// </summary>
        public void LoadKeys(ref string serial, ref string pckey)
        {
            using (Log log = new Log("Protector.LoadKeys()"))
            {
                Validator.LoadKeys(ref serial, ref pckey);
                if (string.IsNullOrEmpty(serial) || string.IsNullOrEmpty(pckey))
                {
                    // The second validator receives the values left by the first call and may
                    // replace either half.
                    ValidatorOld.LoadKeys(ref serial, ref pckey);
                }

                log.Info("serial=" + MaskKey(serial) + ", pckey=" + MaskKey(pckey));

                // Registry fallback runs only when at least one half is still empty.
                if (!string.IsNullOrEmpty(serial) && !string.IsNullOrEmpty(pckey))
                {
                    return;
                }

                string tmp;

                string keypath = "Software\\" + System.IO.Path.Combine(Application.CompanyName, Application.ProductName);
                RegistryKey key = Registry.CurrentUser.OpenSubKey(keypath);
                // When the HKCU product key does not exist, none of the registry fallbacks are
                // tried, including HKLM.
                if (key != null)
                {
                    // The serial is taken from ActivationKey, then HKCU LicenseKey, then HKLM
                    // LicenseKey, stopping at the first non-empty value.
                    tmp = key.GetValue("ActivationKey", "") as string;
                    if (!string.IsNullOrEmpty(tmp))
                    {
                        serial = tmp;
                    }

                    // no ActivationKey? Try other flavor keys
                    else
                    {
                        // try HKCU first
                        RegistryKey new_cu = GetHKCURegistryKey(RegistryKeyPermissionCheck.ReadSubTree);
                        // new_cu points to the same HKCU path as key and is opened again here.
                        tmp = new_cu.GetValue(@"LicenseKey") as string;
                        if (!string.IsNullOrEmpty(tmp))
                        {
                            serial = tmp;
                        }

                        // now try HKLM
                        else
                        {
                            try
                            {
                                // HKLM access errors are logged and leave serial unchanged.
                                RegistryKey new_hklm = GetHKLMRegistryKey(RegistryKeyPermissionCheck.ReadSubTree);

                                if (new_hklm != null)
                                {
                                    tmp = new_hklm.GetValue(@"LicenseKey") as string;
                                    if (!string.IsNullOrEmpty(tmp))
                                    {
                                        serial = tmp;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                log.Error("Failed getting license key value. Message=" + ex.Message);
                            }
                        }

                    }

                    // The computer key comes only from HKCU PCKey and is used only when non-empty.
                    tmp = key.GetValue("PCKey", "") as string;
                    if (!string.IsNullOrEmpty(tmp))
                    {
                        pckey = tmp;
                    }

                    log.Info("serial=" + MaskKey(serial) + ", pckey=" + MaskKey(pckey));
                }
            }
        }


        // Reads license keys stored by version 4 of the product.
        class CheckerVersion4
        {
            private const string _ZaltenorWebServiceUrl = "https://licensing.example/qlmwebservice/qlmservice.asmx";
            private const string _CommunicationEncryptionKey = "<COMMUNICATION_ENCRYPTION_KEY>";
            private const string _ProductName = "PstViewer Pro";
            /// <summary>
            /// Together with the other constants, this is the product identity passed to
            /// DefineProduct.
            /// </summary>
            private const int _ProductID = 6;
            private const int _QlmProductVersionMajor = 7;
            private const int _QlmProductVersionMinor = 0;
            private const string _ProductGUIDPersistenceKey = "<PRODUCT_GUID_PERSISTENCE_KEY>";
            private const string _ProductEncryptionKey = "<PRODUCT_ENCRYPTION_KEY>";

            /// <summary>
            /// Defines the product, sets the communication key and default web service URL, and
            /// sets StoreKeysOptions to ESKO_DontUseFile combined with ESKO_DontUseRegistry before
            /// calling ReadKeys. It returns the activation key when ReadKeys succeeds and null
            /// otherwise; the computer key it reads is discarded.
            /// </summary>
            public static string GetKey()
            {
                QlmLicenseLib.QlmLicense instObj = new QlmLicenseLib.QlmLicense();
                instObj.DefineProduct(_ProductID, _ProductName,
                    _QlmProductVersionMajor, _QlmProductVersionMinor,
                    _ProductEncryptionKey, _ProductGUIDPersistenceKey);
                instObj.CommunicationEncryptionKey = _CommunicationEncryptionKey;
                instObj.DefaultWebServiceUrl = _ZaltenorWebServiceUrl;

                instObj.StoreKeysOptions = QlmLicenseLib.EStoreKeysOptions.ESKO_DontUseFile | QlmLicenseLib.EStoreKeysOptions.ESKO_DontUseRegistry;
                string act_key = "";
                string pc_key = "";

                if (instObj.ReadKeys(ref act_key, ref pc_key))
                {
                    return act_key;
                }

                return null;
            }
        }

    };
};

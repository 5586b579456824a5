/*
 * Wraps the QlmLicenseLib license engine to validate, activate and release the product's license
 * keys, and to ask the license server for newer builds. Each LicenseValidator creates one
 * QlmLicense engine on first use through its QlmLicense property. Its constructors register
 * product data, the public key, key storage options and the web service URL on that engine before
 * any other call. Startup validation passes either the stored keys or the built-in trial key to
 * ValidateLicense, which normalizes the key, reads a status bit set from the library and decodes
 * it with the IsKey helpers. The static LicenseValidatorVersion decides whether the machine is
 * identified by user name or by standard machine ID; the startup fallback sets it to 1 and
 * successful releases reset it to 2. Successful activations are recorded in an optional activation
 * cache file so ReleaseAllLicenses can later release each one, and failures surface as
 * LicenseException subclasses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using QlmLicenseLib;
using System.Text.RegularExpressions;
using System.Security.AccessControl;
using System.Security.Principal;
using Zaltenor.Toys;

namespace QLM {
    /// <summary>
    /// Holds per-instance evaluation state that ValidateLicense fills in, plus the engine object
    /// that every method of this instance goes through.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.Reflection.ObfuscationAttribute(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
    class LicenseValidator {
        /// <summary>
        /// Starts as true; ValidateLicense sets it to true when an evaluation key is reported
        /// expired.
        /// </summary>
        bool _evaluationExpired = true;
        /// <summary>
        /// Stays at -1 until an unexpired evaluation key is validated, after which it holds the
        /// library's DaysLeft value.
        /// </summary>
        int _evaluationRemainingDays = -1;
        string _validateLicenseStatusMessage = string.Empty;
        /// <summary>
        /// Sent as the client version string with each activation request, through the QlmVersion
        /// property.
        /// </summary>
        string qlmVersion = "5.0.00";
        /// <summary>
        /// Extra user data passed to the server on activation through QlmUserData; empty by
        /// default.
        /// </summary>
        string qlmUserData = string.Empty;

        #region Variables

        /// <summary>
        /// Path of the library debug log; applied to the engine when it is created and again
        /// whenever QlmLogFile is set.
        /// </summary>
        private string qlmLogFile = null;
        /// <summary>
        /// Path of the activation cache file; when null or empty, activations are not recorded and
        /// ReleaseAllLicenses throws.
        /// </summary>
        private string activationCache = null;
        /// <summary>
        /// Created on first access of the QlmLicense property and reused for the lifetime of the
        /// instance.
        /// </summary>
        private QlmLicenseLib.QlmLicense license = null;

        /// <summary>
        /// Set by ValidateLicense: true once a key reports the demo flag, false once a permanent
        /// non-demo key validates.
        /// </summary>
        private bool _isEvaluation = false;
        private string _message = null;
        private int _validateLicenseStatus = 0;
        /// <summary>
        /// Value 2 makes the license link ID the user name; any other value, in practice 1, makes
        /// it the standard machine ID.
        /// </summary>
        private const int defaultLicenseValidatorVersion = 2;
        /// <summary>
        /// Static and mutable, so one change affects GetLicenseLinkId for every instance in the
        /// process until ResetValidatorVersion restores 2.
        /// </summary>
        public static int LicenseValidatorVersion = defaultLicenseValidatorVersion;
        /// <summary>
        /// Cache for CurrentProductVersion, filled on the first read.
        /// </summary>
        private Version m_CurrentProductVersion = null;
        #endregion
        #region Initialization


        /// <summary>
        /// Called after a successful release so later activations and validations go back to keying
        /// on the user name.
        /// </summary>
        public static void ResetValidatorVersion()
        {
            LicenseValidatorVersion = defaultLicenseValidatorVersion;
        }

        public string Message
        {
            get { return this._message; }
        }



        /// <summary>
        /// Runs the private constructor that defines the product using the major and minor numbers
        /// from Const directly and stores keys to both the data file and the registry, with no
        /// cache or log path.
        /// </summary>
        public LicenseValidator(bool newVersion)
            : this(string.Empty, string.Empty, newVersion) { }
        public LicenseValidator(string activationCache, string qlmLogFile, bool newVersion)
            : this(activationCache, qlmLogFile, EStoreKeysOptions.StoreKeysToBothDatFileAndRegistry, newVersion)
        {

        }

        /// <summary>
        /// Assigns the paths before touching QlmLicense, because that property reads QlmLogFile
        /// when it first creates the engine; each later line then configures that same engine.
        /// </summary>
        private LicenseValidator(string activationCache, string qlmLogFile, QlmLicenseLib.EStoreKeysOptions storeKeysOptions, bool newVersion)
        {
            this.activationCache = activationCache;
            this.qlmLogFile = qlmLogFile;
            // Registers product ID, name, version, encryption key and persistence key, so the
            // product is defined before any key is read or validated.
            QlmLicense.DefineProduct(Const.ProductID, Const.ProductName, Const.QlmProductVersionMajor, Const.QlmProductVersionMinor, Const.ProductEncryptionKey, Const.ProductGUIDPersistenceKey);
            QlmLicense.PublicKey = Const.PublicKey;
            // Decides where StoreKeys and ReadKeys keep the activation and computer keys; the
            // public constructors pass both data file and registry.
            QlmLicense.StoreKeysOptions = storeKeysOptions;
            QlmLicense.DefaultWebServiceUrl = Const.ZaltenorWebServiceUrl;
            // Process-wide System.Net setting: HTTP posts stop sending an Expect: 100-continue
            // header and waiting for the interim reply, for every request in the process and not
            // only license calls.
            System.Net.ServicePointManager.Expect100Continue = false;

            
            string activationKeyValue = "", computerKeyValue = "";
            QlmLicense.ReadKeys(ref activationKeyValue, ref computerKeyValue);


        }

        /// <summary>
        /// Chains to the two-path constructor with an empty activation cache, so this instance does
        /// not cache activations and its ReleaseAllLicenses throws.
        /// </summary>
        public LicenseValidator(string qlmLogFile)
            : this(string.Empty, qlmLogFile)
        { }

        /// <summary>
        /// Initialize license validator class
        /// </summary>
        /// <param name="activationCache">path to activation cache .xml file to store/retrieve machine ids and activation keys during License Release.</param>
        /// <param name="qlmLogFile">path to custom QLM debug log to write to.</param>
        public LicenseValidator(string activationCache, string qlmLogFile)
            : this(activationCache, qlmLogFile, EStoreKeysOptions.StoreKeysToBothDatFileAndRegistry)
        { }




        /// <summary>
        /// Initialize license validator class
        /// </summary>
        /// <param name="activationCache">path to activation cache .xml file to store/retrieve machine ids and activation keys during License Release.</param>
        /// <param name="qlmLogFile">path to custom QLM debug log to write to.</param>
        /// <param name="storeKeysOptions">option controling where to store activation and/or computer keys</param>
        private LicenseValidator(string activationCache, string qlmLogFile, QlmLicenseLib.EStoreKeysOptions storeKeysOptions)
        {
            // Same set-up as the other private constructor, except that the product is defined
            // with CurrentProductVersion's major and minor. That property also takes them from
            // Const, so both paths register the same numbers.
            this.activationCache = activationCache;
            this.qlmLogFile = qlmLogFile;
            QlmLicense.DefineProduct(Const.ProductID, Const.ProductName, CurrentProductVersion.Major, CurrentProductVersion.Minor, Const.ProductEncryptionKey, Const.ProductGUIDPersistenceKey);
            QlmLicense.PublicKey = Const.PublicKey;
            QlmLicense.StoreKeysOptions = storeKeysOptions;
            QlmLicense.DefaultWebServiceUrl = Const.ZaltenorWebServiceUrl;
            System.Net.ServicePointManager.Expect100Continue = false;

        }
      

        /// <summary>
        /// QlmVersion defaults to "5.0.00"; ActivateLicense reads it, together with QlmUserData,
        /// when it builds the request.
        /// </summary>
        public string QlmVersion
        {
            get { return qlmVersion; }
            set { qlmVersion = value; }
        }

        public string QlmUserData
        {
            get { return qlmUserData; }
            set { qlmUserData = value; }
        }

        /// <summary>
        /// Setting the path also pushes it to an engine that already exists; if the engine does not
        /// exist yet, the QlmLicense property applies the path when it creates it.
        /// </summary>
        public string QlmLogFile
        {
            get { return qlmLogFile; }
            set
            {
                qlmLogFile = value;
                if (license != null)
                    license.LogFile = qlmLogFile;
            }
        }

        #endregion


        #region Method: public static string CorrectActivationKey(string activationKey)
        /// <summary>
        /// Removes all non-alphabetic and non-numeric characters in the string
        /// </summary>
        /// <param name="activationKey"></param>
        /// <returns></returns>
        public static string CorrectActivationKey(string activationKey)
        {
            // Null or empty input yields an empty string, which callers treat as a missing key and
            // reject.
            if (string.IsNullOrEmpty(activationKey))
                return string.Empty;
            // Upper-cased first, then every character outside A–Z, a–z and 0–9 is dropped, so
            // "abcd-12 34" becomes "ABCD1234" and a key made only of dashes becomes empty.
            activationKey = activationKey.ToUpperInvariant();
            activationKey = Regex.Replace(activationKey, @"[^A-Za-z0-9]", string.Empty);
            return activationKey;
        }
        #endregion
        #region Method: public static string GenerateQLMLogFilePath(string logsDir)

        /// <summary>
        /// Generates qlm log file path using provided root directory
        /// </summary>
        /// <param name="logsDir"></param>
        /// <returns></returns>
        internal static string GenerateQLMLogFilePath(string logsDir)
        {
            return QLMLogFilePath.Generate(logsDir);
        }
        #endregion


        #region Method: public static Version GetProductVersion(string moduleName)

        /// <summary>
        /// These static helpers forward to SystemInfoHelper; GetUserName and GetStdMachineID supply
        /// the two kinds of license link ID that GetLicenseLinkId chooses between.
        /// </summary>
        internal static Version GetProductVersion(string moduleName)
        {
            return Zaltenor.Toys.SystemInfoHelper.GetProductVersion(moduleName);
        }

        /// <summary>
        /// Used as the machine name on activation and to match cached activation entries to this
        /// computer when releasing.
        /// </summary>
        internal static string GetStdMachineName()
        {
            return Zaltenor.Toys.SystemInfoHelper.GetStdMachineName();
        }

        internal static string GetStdMachineID()
        {
            return Zaltenor.Toys.SystemInfoHelper.GetStdMachineID();
        }

        internal static string GetUserName()
        {
            return Zaltenor.Toys.SystemInfoHelper.GetUserName();
        }

        internal static string GetUserSID()
        {
            return Zaltenor.Toys.SystemInfoHelper.GetUserSID();
        }

        internal static string GetMachineName()
        {
            return Zaltenor.Toys.SystemInfoHelper.GetMachineName();
        }

        internal static string GetUserDomainName()
        {
            return Zaltenor.Toys.SystemInfoHelper.GetUserDomainName();
        }

        internal static string GetOSVersion()
        {
            return Zaltenor.Toys.SystemInfoHelper.GetOSVersion();
        }

        internal static string GetProcessorIdentifier()
        {
            return Zaltenor.Toys.SystemInfoHelper.GetProcessorIdentifier();
        }

        #endregion
        #region Trial Key

        /// <summary>
        /// Trial key built in the product.
        /// </summary>
        /// <returns>trial key string</returns>

        public static string GetBuiltinTrialKey()
        {
            // Keys equal to this value are handled specially: ValidateLicense ignores the computer
            // key, and release refuses to send the key to the server.
            return Const.BuiltinTrialKey;
        }

        public static bool IsBuiltinTrialKey(string key)
        {
            // Exact, case-sensitive comparison on the raw string, so a trial key that differs only
            // in case or punctuation does not match.
            return key == GetBuiltinTrialKey();
        }

        #endregion
        #region Method: void SetProxySettings(...)

        public void SetProxySettings(string ProxyDomain, string ProxyUser,
                        string ProxyPassword)
        {
            // Proxy settings are applied only when a domain or user is given; with both empty,
            // earlier proxy settings on the engine are left as they are and the proxy is not
            // switched off.
            if (!string.IsNullOrEmpty(ProxyDomain) || !string.IsNullOrEmpty(ProxyUser))
            {
                QlmLicense.ProxyDomain = ProxyDomain;
                QlmLicense.ProxyUser = ProxyUser;
                QlmLicense.ProxyPassword = ProxyPassword;
                QlmLicense.UseProxyServer = true;
            }
        }
        #endregion
        #region Method: bool ValidateLicenseAtStartup(...)


        public bool ValidateLicenseAtStartup(ref bool needsActivation, string storedActivationKey, string storedComputerKey)
        {
            return doValidateLicenseAtStartup(ref needsActivation, storedActivationKey, storedComputerKey);
        }

        /// <summary>
        /// Chooses between the stored keys and the built-in trial key, validates against the
        /// current license link ID, and retries with the standard machine ID before giving up.
        /// </summary>
        private bool doValidateLicenseAtStartup(ref bool needsActivation, string storedActivationKey, string storedComputerKey)
        {
            using (Log log = new Log("LicenseValidator.doValidateLicenseAtStartup()"))
            {
                // Cleared up front so a false result never carries a stale activation request.
                needsActivation = false;
                bool result = false;
                string computerID = null;
                string activationKey = null;
                string computerKey = null;

                try
                {
                    // Empty stored keys stay null, so the empty checks below treat null and empty
                    // alike.
                    if (!string.IsNullOrEmpty(storedActivationKey))
                        activationKey = storedActivationKey;
                    if (!string.IsNullOrEmpty(storedComputerKey))
                        computerKey = storedComputerKey;

                    // User name or standard machine ID, depending on LicenseValidatorVersion.
                    computerID = GetLicenseLinkId();

                    bool activationKeyIsEmpty = string.IsNullOrEmpty(activationKey);
                    bool computerKeyIsEmpty = string.IsNullOrEmpty(computerKey);
                    bool isOldTrialKey = false;
                    string oldTrialKey = string.Empty;
                    // A match on either stored key marks an old trial key; each round checks the
                    // computer key first, and the loop stops at the first match.
                    foreach (string trialKey in Const.OldTrialKeys)
                    {
                        if (string.Equals(computerKey, trialKey, StringComparison.Ordinal))
                        {
                            oldTrialKey = trialKey;
                            isOldTrialKey = true;
                            break;
                        }
                        if (string.Equals(activationKey, trialKey, StringComparison.Ordinal))
                        {
                            oldTrialKey = trialKey;
                            isOldTrialKey = true;
                            break;
                        }
                    }

                    // Stored keys are logged only as [Empty] or [Set]; the old-trial-key line
                    // below does print the matched key.
                    log.Info(string.Format("Stored activation key is {0}", activationKeyIsEmpty ? "[Empty]" : "[Set]"));
                    log.Info(string.Format("Stored computer key is {0}", computerKeyIsEmpty ? "[Empty]" : "[Set]"));
                    if (isOldTrialKey)
                        log.Info(string.Format("The key {0} is old trial key.\nUse new trial key {1}", oldTrialKey, GetBuiltinTrialKey()));

                    // & binds tighter than |, so this reads as (both keys empty) or old trial key.
                    // Either case validates the built-in trial key with an empty computer ID. An
                    // old trial key held as the computer key is then dropped inside
                    // ValidateLicense, which ignores the computer key whenever the activation key
                    // is the built-in trial key.
                    if (activationKeyIsEmpty & computerKeyIsEmpty | isOldTrialKey)
                    {
                        computerID = string.Empty;
                        activationKey = GetBuiltinTrialKey();
                    }

                    // The first attempt uses the license link ID, or the empty ID on the trial
                    // path.
                    result = ValidateLicense(activationKey, computerKey, computerID, ref needsActivation);
                    // Fallback for keys bound to the standard machine ID. On success the static
                    // version drops to 1, so every later GetLicenseLinkId call in the process also
                    // uses the machine ID. The fallback's needsActivation replaces the first
                    // attempt's value.
                    if (!result)
                    {
                        bool needsActivationStd = false;
                        if (ValidateLicense(activationKey, computerKey, GetStdMachineID(),
                                            ref needsActivationStd))
                        {
                            LicenseValidatorVersion = 1;
                            result = true;
                            needsActivation = needsActivationStd;
                        }
                    }
                }
                catch (Exception ex)
                {
                    result = false;
                    // Any failure, including an empty key from ValidateLicense or a library error,
                    // is rethrown as ValidateLicenseException. Its text carries the activation
                    // key, computer key, computer ID and trial key, and the original exception is
                    // kept as the inner exception.
                    throw new ValidateLicenseException(string.Format(
                            LVLocalizableStrings.LV_Err_ValidateLicenseFailedBecauseFormat +
                            ". ActivationKey:\"{1}\" ComputerKey:\"{2}\" ComputerID:\"{3}\" " +
                            "InternalTrialKey:\"{4}\" ",
                            ex.Message, activationKey, computerKey, computerID,
                            GetBuiltinTrialKey()), ex);
                }

                return result;
            }
        }

        #endregion


        #region Method: public bool ValidateLicense(...)

        /// <summary>
        /// Validates against the current license link ID: the user name while
        /// LicenseValidatorVersion is 2, otherwise the standard machine ID.
        /// </summary>
        public bool ValidateLicense(string activationKey, string computerKey, ref bool needsActivation)
        {
            return ValidateLicense(activationKey,
                                   computerKey,
                                   GetLicenseLinkId(),
                                   ref needsActivation);
        }
        /// <summary>
        /// Validate license
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        /// <param name="computerID"></param>
        /// <param name="needsActivation">returns whether user needs to activate license</param>
        /// <returns>false if validation failed</returns>
        public bool ValidateLicense(string activationKey, string computerKey, string computerID, ref bool needsActivation)
        {
            bool result = false;
            needsActivation = false;

            // With the built-in trial key the computer key is discarded, so the trial key itself
            // is what gets validated.
            if (IsBuiltinTrialKey(activationKey))
                computerKey = null;

            string key = null;

            // The computer key takes precedence; the activation key is used only when the computer
            // key is null or empty. With neither present the method returns false without calling
            // the library.
            key = computerKey;
            if (string.IsNullOrEmpty(key))
            {
                key = activationKey;
                if (string.IsNullOrEmpty(key))
                {
                    return false;
                }
            }

            // A key made only of punctuation normalizes to empty and is reported by an exception
            // rather than a false result.
            key = CorrectActivationKey(key);
            if (string.IsNullOrEmpty(key))
                throw new ValidateLicenseException(LVLocalizableStrings.LV_Err_LicenseKeyIsEmpty);

            // The validation outcome is read back afterwards from the engine's status, not from
            // this call.
            QlmLicense.ValidateLicenseEx(key, computerID);

            // The status is a bit set of ELicenseStatus flags, decoded by the IsKey helpers below.
            int validateStatus = (int)QlmLicense.GetStatus(); ;

            // Invalid flags override everything else. Otherwise a demo key succeeds only if it is
            // not expired, and a non-demo key succeeds only if it carries the permanent flag. A
            // status with neither the demo nor the permanent flag therefore yields false.
            if (IsKeyInvalid(validateStatus))
            {
                result = false;
            }
            else
            {
                if (IsKeyEvaluation(validateStatus))
                {
                    this._isEvaluation = true;
                    if (IsKeyExpired(validateStatus))
                    {
                        result = false;
                        this._evaluationExpired = true;
                    }
                    else
                    {
                        result = true;
                        // DaysLeft is read from the engine right after the check, so it reflects
                        // this key.
                        this._evaluationRemainingDays = QlmLicense.DaysLeft;
                    }
                }
                else
                {
                    if (IsKeyPermanent(validateStatus))
                    {
                        this._isEvaluation = false;
                        result = true;
                    }
                }
            }

            // After a successful check, a key whose license type is Activation sets
            // needsActivation and is not stored. Any other type has its keys stored as they were
            // passed in, with a null computer key for the trial key.
            if (result)
            {
                if (IsKeyNeedActivation(QlmLicense))
                {
                    needsActivation = true;
                }
                else
                {
                    StoreKeys(activationKey, computerKey);
                }
            }

            return result;
        }

        #endregion
        #region Method: public bool ActivateLicense(...)

        /// <summary>
        /// Activates for the current license link ID and the standard machine name.
        /// </summary>
        public ActivateLicenseResult ActivateLicense(string activationKey)
        {
            return ActivateLicense(GetLicenseLinkId(),
                GetStdMachineName(),
                activationKey);
        }

        public ActivateLicenseResult ActivateLicense(string machineID,
                                            string machineName,
                                            string activationKey)
        {
            // The key is normalized before sending. An empty result throws
            // ValidateLicenseException outside the try block, so it is not wrapped as an
            // activation failure.
            activationKey = CorrectActivationKey(activationKey);
            if (string.IsNullOrEmpty(activationKey))
                throw new ValidateLicenseException(LVLocalizableStrings.LV_Err_LicenseKeyIsEmpty);

            ActivateLicenseResult result = null;
            try
            {
                string _response = string.Empty;
                // Sends the key, machine ID and name, QlmVersion and QlmUserData to the web
                // service URL constant; the raw server reply comes back in _response.
                QlmLicense.ActivateLicense(Const.ZaltenorWebServiceUrl,
                                              activationKey,
                                              machineID,
                                              machineName,
                                              QlmVersion,
                                              QlmUserData, ref _response);

                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.LicenseInfo();
                string message = string.Empty;
                // ParseResults fills licenseInfo and message from the reply, and its boolean
                // becomes ActivateOk on the result; this method does not store the keys.
                bool r = this.QlmLicense.ParseResults(_response, ref licenseInfo, ref message);

                result = new ActivateLicenseResult(machineID,
                                                    _response,
                                                    message,
                                                    licenseInfo,
                                                    r);


                //keep a list of all computer keys retrieved on this machine
                //so we can retrieve the activation list should we decide
                //to release all of them later
                if (result.ActivateOk)
                {


                    // Only a successful activation with a configured cache path is recorded. The
                    // entry keeps machine name and ID, both keys, version, server date and
                    // customer details, which ReleaseAllLicenses later uses to release it.
                    if (!string.IsNullOrEmpty(activationCache))
                    {
                        using (ActivationInfoCache aic =
                            new ActivationInfoCache(activationCache))
                        {
                            ActivationInfoItem item =
                                new ActivationInfoItem(machineName,
                                                machineID,
                                                activationKey,
                                                result.LicenseInfo.ComputerKey,
                                                CurrentProductVersion.Major,
                                                CurrentProductVersion.Minor,
                                                licenseInfo.ServerDate,
                                                licenseInfo.Email,
                                                licenseInfo.FullName,
                                                QlmLicense.ProductID,
                                                Const.ProductGUIDPersistenceKey);

                            // Each activation appends a new entry; an earlier entry for the same
                            // key and machine is not replaced.
                            aic.ActivationInfo.Items.Add(item);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Failures in the request, the parsing or the cache update surface as
                // ActivateLicenseException wrapping the original.
                throw new ActivateLicenseException(string.Format(LVLocalizableStrings.LV_Err_ActivateLicenseFailedBecauseFormat, ex.Message), ex);
            }

            return result;
        }


        #endregion
        #region Method: public bool DeleteKeys()

        /// <summary>
        /// Cleanup activation and computer key values and the storage
        /// </summary>
        /// <returns>True</returns>
        public bool DeleteKeys()
        {
            // Clears the stored keys through the engine; a library failure propagates as an
            // exception, otherwise the result is true.
            QlmLicense.DeleteKeys();

            return true;
        }



        #endregion
       
        #region Method: public bool ReleaseAllLicenses(...)

        /// <summary>
        /// Convenience overload that discards the report text.
        /// </summary>
        public bool ReleaseAllLicenses()
        {
            string msg = string.Empty;
            return ReleaseAllLicenses(out msg);
        }

        /// <summary>
        /// This method goes through a stored list of computer keys
        /// (which are computer specific and stored upon activation.)
        /// and releases them all from the license server.
        /// </summary>
        /// <returns></returns>
        public bool ReleaseAllLicenses(out string msg)
        {
            msg = string.Empty;
            StringBuilder sb = new StringBuilder();
            // Releases run only when a cache path is set and the file exists; otherwise the checks
            // after this block throw ReleaseLicenseException with a matching message.
            if (!string.IsNullOrEmpty(activationCache))
            {
                if (File.Exists(activationCache))
                {
                    using (ActivationInfoCache aic =
                        new ActivationInfoCache(activationCache))
                    {
                        List<ActivationInfoItem> releaseItems = new List<ActivationInfoItem>();
                        // Each entry is released on its own. A failure is written into the report
                        // with the exception text, and the entry stays in the cache so a later
                        // call can retry it.
                        foreach (ActivationInfoItem item in
                                 aic.ActivationInfo.Items)
                        {
                            sb.AppendLine(string.Format(LVLocalizableStrings.LV_Info_ReleaseLicenseForFormat, item.ComputerID));
                            string thisReleaseMsg = string.Empty;
                            try
                            {

                                // The boolean result is not checked, so an entry with an empty or
                                // trial activation key, which returns false without throwing, is
                                // still collected for removal from the cache.
                                doReleaseLicense(item, out thisReleaseMsg);
                                sb.AppendLine(thisReleaseMsg);
                                releaseItems.Add(item);
                            }
                            catch (Exception ex)
                            {
                                sb.AppendLine(string.Format(LVLocalizableStrings.LV_Err_FailedFormat, ex.Message));
                                sb.AppendLine(ex.ToString());
                                sb.AppendLine(thisReleaseMsg);
                            }
                            sb.AppendLine(" ");

                        }
                        // Removal happens in a second loop so the entry list is not changed while
                        // the first loop enumerates it.
                        foreach (ActivationInfoItem item in releaseItems)
                        {
                            sb.AppendLine(string.Format(LVLocalizableStrings.LV_Info_RemoveActivationInfoFromCache,
                                item.ComputerID));
                            aic.ActivationInfo.Items.Remove(item);
                        }
                        msg = sb.ToString();
                    }
                }
            }
            // Reached after the release loop; a missing path or file is reported by throwing, so
            // the method never returns false.
            if (string.IsNullOrEmpty(activationCache))
            {
                msg = LVLocalizableStrings.LV_Err_ActivationCacheIsNotSpecified;
                throw new ReleaseLicenseException(msg);
            }
            else if (!File.Exists(activationCache))
            {
                msg = string.Format(LVLocalizableStrings.LV_Err_ActivationCacheWasNotFound,
                            activationCache);
                throw new ReleaseLicenseException(msg);
            }
            // After the whole cache has been processed, the link ID goes back to the user name
            // even if some entries failed.
            ResetValidatorVersion();

            return true;
        }

        #endregion
        #region Method: public int NumberOfLicenses()
        public int NumberOfLicenses()
        {
            return QlmLicense.NumberOfLicenses;
        }
        #endregion

        #region Method: public bool ReleaseLicense(...)

        /// <summary>
        /// Releases the key for this computer and returns whether either the cached release or the
        /// direct release succeeded, with the combined report in releaseLicenseStatus.
        /// </summary>
        public bool ReleaseLicense(string activationKey, out string releaseLicenseStatus)
        {
            bool retVal = doReleaseLicense(activationKey, out releaseLicenseStatus);
            return retVal;
        }

        #region Method: private bool doReleaseLicense(string activationKey, out string releaseLicenseStatus)
        private bool doReleaseLicense(string activationKey, out string releaseLicenseStatus)
        {
            // The current license link ID, used to decide whether a cached entry matches this
            // identity and for the direct release.
            string ComputerId = GetLicenseLinkId();
            releaseLicenseStatus = string.Empty;
            bool r = false;
            bool releaseFromCache = false;
            string releaseStatus = string.Empty;
            string fromCacheStatus = string.Empty;
            bool activationCacheItemWasRemoved = false;
            if (!string.IsNullOrEmpty(activationCache))
            {

                using (ActivationInfoCache aic =
                    new ActivationInfoCache(activationCache))
                {
                    // Only the first cache entry that has the same activation key and this
                    // computer's standard machine name is considered.
                    foreach (ActivationInfoItem item in aic.ActivationInfo.Items)
                    {
                        if (item.ActivationKey == activationKey &&
                            item.ComputerName == GetStdMachineName())
                        {
                            try
                            {
                                // Set before releasing: if the cached entry was activated under
                                // the current link ID, the direct release for that same ID is
                                // skipped below, even when the cached release fails.
                                activationCacheItemWasRemoved =
                                    string.Equals(item.ComputerID, ComputerId,
                                                    StringComparison.Ordinal);

                                releaseFromCache = doReleaseLicense(item, out fromCacheStatus);
                            }
                            catch (Exception ex)
                            {
                                // Exceptions are folded into the status text as type and message
                                // instead of propagating.
                                string exStr = ex.GetType().ToString() + " " +
                                    ex.Message;
                                if (string.IsNullOrEmpty(fromCacheStatus))
                                    fromCacheStatus = exStr;
                                else
                                    fromCacheStatus = fromCacheStatus + Environment.NewLine + exStr;
                                releaseFromCache = false;
                            }
                            // A failed release leaves the entry in the cache. A successful one
                            // removes it, and the immediate break ends enumeration so the removal
                            // does not disturb the loop.
                            if (!releaseFromCache)
                                break;
                            aic.ActivationInfo.Items.Remove(item);
                            break;

                        }
                    }
                }
            }

            // The direct release runs when there is no cache, no matching entry, or the entry was
            // stored under a different ID, for example a machine ID recorded while
            // LicenseValidatorVersion was 1 when the link ID is now the user name.
            if (!activationCacheItemWasRemoved)
            {
                try
                {
                    // Builds a temporary entry from the key, the current link ID and the standard
                    // machine name for a single release call.
                    ActivationInfoItem item = new ActivationInfoItem(activationKey,
                                                                     string.Empty,
                                                                     ComputerId,
                                                                     GetStdMachineName());
                    r = doReleaseLicense(item, out releaseStatus);

                }
                catch (Exception ex)
                {
                    // just let the status be returned below rather than throwing.
                    string exStr = ex.GetType().ToString() + " " +
                        ex.Message;
                    if (string.IsNullOrEmpty(releaseStatus))
                        releaseStatus = exStr;
                    else
                        releaseStatus = releaseStatus + Environment.NewLine + exStr;
                    r = false;
                }
            }


            // Success of either path counts; for example, a cached release under an old machine ID
            // followed by a failed direct release still yields true.
            bool ok = r | releaseFromCache;
            // The report lists the cache attempt first and the direct attempt second, separated by
            // a newline when both exist.
            if (!string.IsNullOrEmpty(releaseStatus) ||
                !string.IsNullOrEmpty(fromCacheStatus))
            {
                if (!string.IsNullOrEmpty(fromCacheStatus))
                    releaseLicenseStatus = fromCacheStatus;

                if (!string.IsNullOrEmpty(releaseStatus))
                {
                    if (!string.IsNullOrEmpty(releaseLicenseStatus))
                        releaseLicenseStatus = releaseLicenseStatus + Environment.NewLine;
                    releaseLicenseStatus = releaseLicenseStatus + releaseStatus;
                }
            }

            // After any successful release the link ID returns to the user name, and the built-in
            // trial key, with no computer key, replaces the released key in storage.
            if (ok)
            {
                ResetValidatorVersion();
                StoreKeys(GetBuiltinTrialKey(), null);
            }

            return ok;
        }
        #endregion
        #region Method: private bool doReleaseLicense(ActivationInfoItem activationInfo, out string msg)

        /// <summary>
        /// Releases one activation on the server and returns true, unless the server both failed
        /// the release and still reports the key active for that computer ID; in that case it
        /// throws.
        /// </summary>
        private bool doReleaseLicense(ActivationInfoItem activationInfo, out string msg)
        {
            msg = string.Empty;
            QlmLicenseLib.ILicenseInfo licenseInfo = null;

            string activationKey = activationInfo.ActivationKey;
            string computerId = activationInfo.ComputerID;

            // An empty or built-in trial key is refused with a message and false, without
            // contacting the server.
            if (string.IsNullOrEmpty(activationKey))
            {
                msg = LVLocalizableStrings.LV_Err_ActivationKeyDoesNotExist;
                return false;
            }

            if (IsBuiltinTrialKey(activationKey))
            {
                msg = LVLocalizableStrings.LV_Err_ActivationKeyIsTrialKey;
                return false;
            }

            // The report lists the entry's details first; the server's parsed message is appended
            // after the call.
            msg = "ActivationKey: " + activationKey + Environment.NewLine;
            msg = msg + "ComputerKey: " + activationInfo.ComputerKey + Environment.NewLine;
            msg = msg + "ComputerName: " + activationInfo.ComputerName + Environment.NewLine;
            msg = msg + "ComputerID: " + computerId + Environment.NewLine;
            msg = msg + "UserEmail: " + activationInfo.UserEmail + Environment.NewLine;
            msg = msg + "UserFullName: " + activationInfo.UserFullName + Environment.NewLine;

            string s = string.Empty;

            try
            {
                string _response = string.Empty;

                // Uses the engine's DefaultWebServiceUrl, which the constructors and the
                // QlmLicense property set from the same constant used for activation.
                QlmLicense.ReleaseLicense(QlmLicense.DefaultWebServiceUrl,
                                          activationKey,
                                          computerId,
                                          ref _response);


                licenseInfo = new QlmLicenseLib.LicenseInfo();
                QlmLicense.ParseResults(_response, ref licenseInfo, ref s);


                msg = msg + s;

            }
            catch (Exception ex)
            {

                // Transport or parsing failures are rethrown with the computer ID in the message.
                throw new ReleaseLicenseException(string.Format(
                    LVLocalizableStrings.LV_Err_FailToReleaseLicenseForFormat01,
                    computerId, ex.Message), ex);
            }


            bool licenseIsStillActivated = false;
            // Any non-success reply triggers a second query. The release counts as failed only if
            // the server still reports the key activated for this ID, so an error reply for a key
            // no longer active on this ID still returns true.
            if (licenseInfo == null ||
                licenseInfo.Status != ReturnStatus.rcNoError)
            {
                string resp;
                licenseIsStillActivated = QlmLicense.IsLicenseKeyActivated(
                                                QlmLicense.DefaultWebServiceUrl,
                                                activationKey,
                                                computerId,
                                                out resp);
            }

            if (licenseIsStillActivated)
            {
                if (licenseInfo == null)
                {
                    throw new ReleaseLicenseException(
                        string.Format(
                            LVLocalizableStrings.LV_Err_FailToReleaseLicenseForFormat02,
                            computerId));
                }

                if (licenseInfo.Status != ReturnStatus.rcNoError)
                {


                    // The server's own message is used instead of the generic text when it exists.
                    if (string.IsNullOrEmpty(s))
                        throw new ReleaseLicenseException(
                                             LVLocalizableStrings.
                                             LV_Err_FailToReleaseLicense);
                    else
                        throw new ReleaseLicenseException(s);
                }
            }
            return true;

        }
        #endregion
        #endregion
        #region Method: public bool CheckForUpdates(...)

        /// <summary>
        /// Asks the server for the latest build of this product's major and minor version and pairs
        /// it with the running version.
        /// </summary>
        public Updates CheckForUpdates()
        {
            Updates updates = null;

            try
            {
                string _downloadURL = string.Empty;
                string _notes = string.Empty;
                string _message = string.Empty;

                string newBuild = QlmLicense.GetLatestVersion(
                            QlmLicense.DefaultWebServiceUrl, Const.ProductID,
                            CurrentProductVersion.Major, CurrentProductVersion.Minor,
                                    ref _downloadURL, ref _notes, ref _message);
                Version current = this.CurrentProductVersion;

                Version available = null;
                if (newBuild.Length > 0)
                {
                    available = new Version(newBuild);
                }
                else
                {
                    available = current;
                }

                updates = new Updates(
                                         current, available,
                                         _downloadURL, _notes);

            }
            catch(Exception ex)
            {
                // All failures, including a malformed version string, become
                // UpdatesCheckException.
                throw new UpdatesCheckException(string.Format(LVLocalizableStrings.LV_Err_CheckForUpdatesFailed, ex.Message), ex);
            }

            return updates;
        }
        #endregion

        #region properties: CurrentProductVersion
        /// <summary>
        /// return version of the product.
        /// </summary>
        public Version CurrentProductVersion
        {
            get
            {
                if (m_CurrentProductVersion == null)
                {
                    try
                    {

                        // Throws when there is no entry assembly, such as under an unmanaged host,
                        // or when the version lookup fails; the catch then falls back to a
                        // two-part version.
                        Version info = GetProductVersion(System.IO.Path.GetFileName(
                            System.Reflection.Assembly.GetEntryAssembly().Location));
                        m_CurrentProductVersion = new Version(
                                                Const.QlmProductVersionMajor,
                                                Const.QlmProductVersionMinor,
                                                info.Build,
                                                info.Revision);

                    }
                    catch
                    {
                        // A two-part Version leaves Build and Revision at -1.
                        m_CurrentProductVersion = new Version(
                                                Const.QlmProductVersionMajor,
                                                Const.QlmProductVersionMinor);
                    }

                }
                return m_CurrentProductVersion;
            }
        }
        #endregion

      

        #region Method:  internal void StoreKeys(string activationKey, string computerKey)

        /// <summary>
        /// Both key helpers go through the engine, which writes or reads according to its
        /// StoreKeysOptions and StoreKeysLocation.
        /// </summary>
        internal void StoreKeys(string activationKey, string computerKey)
        {
            QlmLicense.StoreKeys(activationKey, computerKey);
        }
        #endregion
        #region Method:  internal void LoadKeys(ref string activationKey, ref string computerKey)

        internal void LoadKeys(ref string activationKey, ref string computerKey)
        {
            QlmLicense.ReadKeys(ref activationKey, ref computerKey);
        }
        #endregion

        #region Method:  public System.Data.DataSet GetCustomerEmails()
        public System.Data.DataSet GetCustomerEmails()
        {
            return QlmLicense.GetCustomerEmails(QlmLicense.DefaultWebServiceUrl);
        }
        #endregion


        #region Method: public static bool IsKeyInvalid(int validateStatus)
        /// <summary>
        /// True when the status matches any of five invalid flags, as judged by IsTrue.
        /// </summary>
        public static bool IsKeyInvalid(int validateStatus)
        {
            return IsTrue(validateStatus, (int)ELicenseStatus.EKeyInvalid) ||
                   IsTrue(validateStatus, (int)ELicenseStatus.EKeyProductInvalid) ||
                   IsTrue(validateStatus, (int)ELicenseStatus.EKeyVersionInvalid) ||
                   IsTrue(validateStatus, (int)ELicenseStatus.EKeyMachineInvalid) ||
                   IsTrue(validateStatus, (int)ELicenseStatus.EKeyTampered);
        }

        #endregion

        #region Method: public static bool IsKeyEvaluation(int validateStatus)
        public static bool IsKeyEvaluation(int validateStatus)
        {
            return IsTrue(validateStatus, (int)ELicenseStatus.EKeyDemo);
        }
        #endregion
        #region Method: public static bool IsKeyVersionInvalid(int validateStatus)
        public static bool IsKeyVersionInvalid(int validateStatus)
        {
            return IsTrue(validateStatus, (int)ELicenseStatus.EKeyVersionInvalid);
        }
        #endregion
        #region Method: public static bool IsKeyMachineInvalid(int validateStatus)
        public static bool IsKeyMachineInvalid(int validateStatus)
        {
            return IsTrue(validateStatus, (int)ELicenseStatus.EKeyMachineInvalid);
        }
        #endregion
        #region Method: public static bool IsKeyExpired(int validateStatus)
        public static bool IsKeyExpired(int validateStatus)
        {
            return IsTrue(validateStatus, (int)ELicenseStatus.EKeyExpired);
        }
        #endregion
        #region Method: public static bool IsKeyPermanent(int validateStatus)
        public static bool IsKeyPermanent(int validateStatus)
        {
            return IsTrue(validateStatus, (int)ELicenseStatus.EKeyPermanent);
        }

        #endregion
        #region Method: public static bool IsKeyNeedActivation(int validateStatus)
        /// <summary>
        /// Status-flag variant; ValidateLicense uses the overload below instead, which looks at the
        /// engine's license type.
        /// </summary>
        public static bool IsKeyNeedActivation(int validateStatus)
        {
            return IsTrue(validateStatus, (int)ELicenseStatus.EKeyNeedsActivation);
        }

        public static bool IsKeyNeedActivation(QlmLicenseLib.QlmLicense license)
        {
            // Decides from the license type the engine reports after validation, not from status
            // bits.
            return license.LicenseType == ELicenseType.Activation;
        }

        #endregion

        #region Properties: evaluation and validation status

        /// <summary>
        /// These reflect the latest ValidateLicense call on this instance; before any call,
        /// IsEvaluation is false, EvaluationExpired is true and EvaluationRemainingDays is -1.
        /// </summary>
        public bool IsEvaluation
        {
            get { return _isEvaluation; }
        }

        public bool EvaluationExpired
        {
            get { return _evaluationExpired; }
        }

        public int EvaluationRemainingDays
        {
            get { return _evaluationRemainingDays; }
        }

        public string ValidateLicenseStatusMessage
        {
            get { return _validateLicenseStatusMessage; }
        }

        public int ValidateLicenseStatus
        {
            get { return _validateLicenseStatus; }
        }

        #endregion

        #region Method: public static string LogValidateKeyStatus(...)
        /// <summary>
        /// Turns a status bit set into one readable line for logging.
        /// </summary>
        public static string LogValidateKeyStatus(string keyType, string key, int nStatus, string errorMsg)
        {
            return doLogValidateKeyStatus(keyType, key, nStatus, errorMsg);
        }

        /// <summary>
        /// For keyType "Computer", key "K1" and the permanent and needs-activation flags, this
        /// builds "Computer K1 validation status: EKeyPermanent | EKeyNeedsActivation ", then a
        /// newline and errorMsg. Flags appear in a fixed order, each followed by a space, with "| "
        /// before every flag after the first.
        /// </summary>
        private static string doLogValidateKeyStatus(string keyType, string key, int nStatus, string errorMsg)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(keyType);
            sb.Append(" ");
            sb.Append(key);
            sb.Append(" validation status: ");
            bool firstItemSet = false;

            if (IsTrue(nStatus, (int)ELicenseStatus.EKeyPermanent))
            {
                if (firstItemSet) sb.Append("| ");
                sb.Append("EKeyPermanent ");
                firstItemSet = true;
            }
            if (IsTrue(nStatus, (int)ELicenseStatus.EKeyDemo))
            {
                if (firstItemSet) sb.Append("| ");
                sb.Append("EKeyDemo ");
                firstItemSet = true;
            }
            if (IsTrue(nStatus, (int)ELicenseStatus.EKeyInvalid))
            {
                if (firstItemSet) sb.Append("| ");
                sb.Append("EKeyInvalid ");
                firstItemSet = true;
            }
            if (IsTrue(nStatus, (int)ELicenseStatus.EKeyProductInvalid))
            {
                if (firstItemSet) sb.Append("| ");
                sb.Append("EKeyProductInvalid ");
                firstItemSet = true;
            }
            if (IsTrue(nStatus, (int)ELicenseStatus.EKeyVersionInvalid))
            {
                if (firstItemSet) sb.Append("| ");
                sb.Append("EKeyVersionInvalid ");
                firstItemSet = true;
            }
            if (IsTrue(nStatus, (int)ELicenseStatus.EKeyExpired))
            {
                if (firstItemSet) sb.Append("| ");
                sb.Append("EKeyExpired ");
                firstItemSet = true;
            }
            if (IsTrue(nStatus, (int)ELicenseStatus.EKeyTampered))
            {
                if (firstItemSet) sb.Append("| ");
                sb.Append("EKeyTampered ");
                firstItemSet = true;
            }
            if (IsTrue(nStatus, (int)ELicenseStatus.EKeyMachineInvalid))
            {
                if (firstItemSet) sb.Append("| ");
                sb.Append("EKeyMachineInvalid ");
                firstItemSet = true;
            }
            if (IsTrue(nStatus, (int)ELicenseStatus.EKeyNeedsActivation))
            {
                if (firstItemSet) sb.Append("| ");
                sb.Append("EKeyNeedsActivation ");
                firstItemSet = true;
            }

            if (IsTrue(nStatus, (int)ELicenseStatus.EKeyExceededAllowedInstances))
            {
                if (firstItemSet) sb.Append("| ");
                sb.Append("EKeyExceededAllowedInstances ");
                firstItemSet = true;
            }

            // A bare line feed ends the flag line, while AppendLine adds errorMsg followed by the
            // environment's newline.
            sb.Append("\n");
            sb.AppendLine(errorMsg);

            return sb.ToString();
        }

        #endregion

        /// <summary>
        /// Maps to the engine's LimitTerminalServerInstances through the field. Every constructor
        /// has already created the engine through QlmLicense, so the field is set by the time this
        /// property is used.
        /// </summary>
        public bool FloatingLicenses
        {
            get
            {
                return this.license.LimitTerminalServerInstances;
            }
            set
            {
                this.license.LimitTerminalServerInstances = value;
            }
        }


        #region Method: QlmLicenseLib.QlmLicense QlmLicense {get;}

        /// <summary>
        /// On first access, builds the engine and applies the log file if one is set, the
        /// communication encryption key, the default web service URL and the default key storage
        /// location. Every later call returns the same object.
        /// </summary>
        internal QlmLicenseLib.QlmLicense QlmLicense
        {
            get
            {
                if (this.license == null)
                {
                    this.license = new QlmLicenseLib.QlmLicense();
                    if (!string.IsNullOrEmpty(this.QlmLogFile))
                        this.license.LogFile = this.QlmLogFile;
                    this.license.CommunicationEncryptionKey =
                        Const.CommunicationEncryptionKey;
                    this.license.DefaultWebServiceUrl =
                        Const.ZaltenorWebServiceUrl;

                    license.StoreKeysLocation = EStoreKeysTo.QLMKeysStoreDefault;
                }
                return this.license;
            }
        }
        #endregion


        #region Method: private static string GetLicenseLinkId()

        /// <summary>
        /// With LicenseValidatorVersion at 2 the user name is the ID. After the startup fallback
        /// sets it to 1, the standard machine ID is used until a release resets it.
        /// </summary>
        internal static string GetLicenseLinkId()
        {
            if (LicenseValidatorVersion == 2)
                return GetUserName();

            return GetStdMachineID();
        }

        #endregion

        #region Method: public static bool IsTrue(int nVal1, int nVal2)
        /// <summary>
        /// True when one value's set bits are all contained in the other's, checked in both
        /// directions.
        /// </summary>
        public static bool IsTrue(int nVal1, int nVal2)
        {
            return doIsTrue(nVal1, nVal2);
        }

        private static bool doIsTrue(int nVal1, int nVal2)
        {
            // Example: status 18 (bits 2 and 16) against flag 2 gives 18 & 2 = 2, equal to the
            // flag, so true; status 16 against flag 2 gives 16 & 2 = 0, equal to neither value, so
            // false.
            if (((nVal1 & nVal2) == nVal1) ||
                ((nVal1 & nVal2) == nVal2))
                return true;
            return false;
        }
        #endregion
    }

    /// <summary>
    /// Base for every license error here, derived from InvalidOperationException so that one catch
    /// of LicenseException covers validation, activation, release and update checks.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class LicenseException : System.InvalidOperationException
    {
        public LicenseException(string message)
            : base(message)
        { }

        public LicenseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Thrown by the release paths, including a missing activation cache and a server that still
    /// reports the key active.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class ReleaseLicenseException : LicenseException
    {
        public ReleaseLicenseException(string message)
            : base(message)
        { }

        public ReleaseLicenseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

    }

    /// <summary>
    /// Thrown for an empty normalized key and, wrapping the cause, for any startup validation
    /// failure.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class ValidateLicenseException : LicenseException
    {
        public ValidateLicenseException(string message)
            : base(message)
        { }

        public ValidateLicenseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Wraps any failure in the activation request, the result parsing or the cache update.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class ActivateLicenseException : LicenseException
    {
        public ActivateLicenseException(string message)
            : base(message)
        { }

        public ActivateLicenseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Wraps failures from the latest-version query or from parsing its version string.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class UpdatesCheckException : LicenseException
    {
        public UpdatesCheckException(string message)
            : base(message)
        { }

        public UpdatesCheckException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Immutable result of CheckForUpdates; when the server reports no build, AvailableVersion
    /// equals CurrentVersion.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    class Updates
    {
        Version m_CurrentVersion;
        Version m_AvailableVersion;
        string m_DownloadUrl;
        string m_Notes;

        /// <summary>
        /// Describes the no-update case: available equals current, with an empty URL and empty
        /// notes.
        /// </summary>
        public Updates(Version currentVersion)
        {
            m_CurrentVersion = currentVersion;
            m_AvailableVersion = currentVersion;
            m_DownloadUrl = string.Empty;
            m_Notes = string.Empty;
        }
        public Updates(Version currentVersion, Version availableVersion,
                            string downloadUrl, string notes)
        {
            m_CurrentVersion = currentVersion;
            m_AvailableVersion = availableVersion;
            m_DownloadUrl = downloadUrl;
            m_Notes = notes;
        }

        public Version CurrentVersion
        {
            get { return m_CurrentVersion; }
        }
        public Version AvailableVersion
        {
            get { return m_AvailableVersion; }
        }
        public string DownloadUrl
        {
            get { return m_DownloadUrl; }
        }
        public string Notes
        {
            get { return m_Notes; }
        }


    }
    /// <summary>
    /// Immutable record of one activation attempt, returned by ActivateLicense. It holds the raw
    /// reply, the parsed message and license info, and the ParseResults outcome as ActivateOk.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    class ActivateLicenseResult
    {
        string m_MachineID;
        string m_Response;
        string m_Message;
        QlmLicenseLib.ILicenseInfo m_LicenseInfo;
        bool m_Ok;
        public ActivateLicenseResult(string machineID,
                                        string response, string message,
                                        ILicenseInfo licenseInfo,
                                        bool activateOk)
        {
            m_MachineID = machineID;
            m_Response = response;
            m_Message = message;
            m_LicenseInfo = licenseInfo;
            m_Ok = activateOk;
        }

        public string MachineID
        {
            get { return m_MachineID; }
        }
        public string Response
        {
            get { return m_Response; }
        }

        public string Message
        {
            get { return m_Message; }
        }

        public QlmLicenseLib.ILicenseInfo LicenseInfo
        {
            get { return m_LicenseInfo; }

        }

        public bool ActivateOk
        {
            get { return m_Ok; }
        }
    }
}

using QlmLicenseLib;
using Zaltenor.LP;
using Zaltenor.Toys;

namespace QLM {
	//----------------------------------------------------------------------------------------
	[System.Runtime.InteropServices.ComVisible(false)]
	static internal class LVLocalizableStrings {
		//------------
		//
		// localizable strings
		//

		// license info - release license action
		public static string LV_Info_ReleaseLicenseForFormat = "Release license for ComputerID:{0}";
		/// <summary>
		/// Takes the failure reason as {0}. The field is a static field rather than a const, so
		/// code can assign a translated text to it at run time.
		/// </summary>
		public static string LV_Err_FailedFormat = "Failed: {0}";
		// license info - before overwrite
		public static string LV_Info_RemoveActivationInfoFromCache = "Remove ComputerID:{0} activation info from cache";
		public static string LV_Err_ActivationKeyDoesNotExist = "Activation key does not exist";
		public static string LV_Err_ActivationKeyIsTrialKey = "Activation key is trial key";
		// license info - releasing license
		public static string LV_Err_FailToReleaseLicense = "Fail to release license. The QlmLicense does not return error message.";
		/// <summary>
		/// Needs two arguments: {0} is the computer ID and {1} the reason. Passing only one makes
		/// string.Format throw a FormatException.
		/// </summary>
		public static string LV_Err_FailToReleaseLicenseForFormat01 = "Fail to release license for ComputerID:{0} because {1}";
		/// <summary>
		/// The embedded newline puts the explanation on its own line below the computer ID.
		/// </summary>
		public static string LV_Err_FailToReleaseLicenseForFormat02 = "Fail to release license for ComputerID:{0}\nThe QlmLicense does not construct the LicenseInfo object.";
		// license info - determine whether internet connection is available or not / checking if product key is revoked
		public static string LV_Err_CheckForUpdatesFailed = "Check for updates failed because {0}";
		// license info - license validation related
		public static string LV_Err_ValidateLicenseFailedBecauseFormat = "Validate license failed because {0}";
		// license info - license activation related
		public static string LV_Err_LicenseKeyIsEmpty = "License key is empty";
		public static string LV_Err_ActivateLicenseFailedBecauseFormat = "Activate license failed because {0}";
		public static string LV_Err_ActivationCacheIsNotSpecified = "activation cache is not specified";
		/// <summary>
		/// The escaped quotes show the cache name given as {0} in quotation marks.
		/// </summary>
		public static string LV_Err_ActivationCacheWasNotFound = "activation cache \"{0}\" was not found";
	}
	//----------------------------------------------------------------------------------------
}

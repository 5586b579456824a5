// Stands in for the licence-server client library (QlmLicenseLib). It stands for a licence server
// that always refuses: no key validates, every web-service call (activation, release, status,
// updates, customer data) fails with a message, and no key is stored or read back.
using System;
using System.Data;
using System.Net;

namespace QlmLicenseLib
{
	[Flags]
	public enum ELicenseStatus
	{
		EKeyPermanent = 1,
		EKeyDemo = 2,
		EKeyInvalid = 4,
		EKeyProductInvalid = 8,
		EKeyVersionInvalid = 16,
		EKeyExpired = 32,
		EKeyTampered = 64,
		EKeyMachineInvalid = 128,
		EKeyNeedsActivation = 256,
		EKeyExceededAllowedInstances = 512,
	}

	public enum ELicenseType
	{
		None,
		Activation,
	}

	[Flags]
	public enum EStoreKeysOptions
	{
		StoreKeysToBothDatFileAndRegistry = 0,
		ESKO_DontUseFile = 1,
		ESKO_DontUseRegistry = 2,
	}

	public enum EStoreKeysTo
	{
		QLMKeysStoreDefault,
	}

	public enum ReturnStatus
	{
		rcNoError,
		rcError,
	}

	public interface ILicenseInfo
	{
		string ComputerKey { get; }
		DateTime ServerDate { get; }
		string Email { get; }
		string FullName { get; }
		ReturnStatus Status { get; }
	}

	public class LicenseInfo : ILicenseInfo
	{
		public string ComputerKey { get; } = string.Empty;
		public DateTime ServerDate { get; }
		public string Email { get; } = string.Empty;
		public string FullName { get; } = string.Empty;
		public ReturnStatus Status { get; set; } = ReturnStatus.rcNoError;
	}

	public class QlmLicense
	{
		public int ProductID { get; private set; }
		public string DefaultWebServiceUrl { get; set; } = string.Empty;
		public string CommunicationEncryptionKey { get; set; }
		public string PublicKey { get; set; }
		public string LogFile { get; set; }
		public EStoreKeysOptions StoreKeysOptions { get; set; }
		public EStoreKeysTo StoreKeysLocation { get; set; }
		public bool LimitTerminalServerInstances { get; set; }
		public bool UseProxyServer { get; set; }
		public string ProxyDomain { get; set; }
		public string ProxyUser { get; set; }
		public string ProxyPassword { get; set; }

		/// <summary>
		/// Nothing validates, so there is no licence type, no day left and no licence.
		/// </summary>
		public ELicenseType LicenseType { get { return ELicenseType.None; } }
		public int DaysLeft { get { return 0; } }
		public int NumberOfLicenses { get { return 0; } }

		public void DefineProduct(int productID, string productName, int major, int minor, string encryptionKey, string guidPersistenceKey)
		{
			ProductID = productID;
		}

		/// <summary>
		/// Every key is refused: the status that follows is EKeyInvalid.
		/// </summary>
		public void ValidateLicenseEx(string key, string computerID)
		{
		}

		public ELicenseStatus GetStatus()
		{
			return ELicenseStatus.EKeyInvalid;
		}

		/// <summary>
		/// No key is ever stored: reading finds none and leaves the arguments as they are.
		/// </summary>
		public bool ReadKeys(ref string activationKey, ref string computerKey)
		{
			return false;
		}

		public void StoreKeys(string activationKey, string computerKey)
		{
		}

		public void DeleteKeys()
		{
		}

		public void ActivateLicense(string webServiceUrl, string activationKey, string computerID, string computerName, string qlmVersion, string userData, ref string response)
		{
			throw _Refused(webServiceUrl, "activation of the key");
		}

		public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, ref string response)
		{
			throw _Refused(webServiceUrl, "release of the key");
		}

		public bool IsLicenseKeyActivated(string webServiceUrl, string activationKey, string computerID, out string response)
		{
			throw _Refused(webServiceUrl, "activation status of the key");
		}

		public string GetLatestVersion(string webServiceUrl, int productID, int major, int minor, ref string downloadUrl, ref string notes, ref string message)
		{
			throw _Refused(webServiceUrl, "update information");
		}

		public DataSet GetCustomerEmails(string webServiceUrl)
		{
			throw _Refused(webServiceUrl, "customer data");
		}

		/// <summary>
		/// No server answer is a licence: the result is false, the message tells so, and the status is
		/// an error.
		/// </summary>
		public bool ParseResults(string response, ref ILicenseInfo licenseInfo, ref string message)
		{
			licenseInfo = new LicenseInfo { Status = ReturnStatus.rcError };
			message = string.IsNullOrEmpty(response) ? "The licence server gave no answer." : response;
			return false;
		}

		private static WebException _Refused(string webServiceUrl, string what)
		{
			return new WebException("The licence server " + webServiceUrl + " refused the request (" + what + ").");
		}
	}
}

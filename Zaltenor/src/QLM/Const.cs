/*
 * Gathers fixed licensing settings into one static class: a trial key, a web service address,
 * communication, product and public keys, and the product name, ID and version. Each value is
 * exposed through a read-only static property. All of them except OldTrialKeys are compile-time
 * constants, so changing one requires a rebuild.
 */
using Zaltenor.Toys;

namespace QLM {
	//----------------------------------------------------------------------------
	[System.Runtime.InteropServices.ComVisible(false), System.Reflection.Obfuscation(Feature = "renaming", Exclude = false, ApplyToMembers = true)]
	static internal class Const {
		const string _BuiltinTrialKey = "YOUR_BUILTIN_TRIAL_KEY";
		const string _ZaltenorWebServiceUrl = "https://license.example/qlmwebservice/qlmservice.asmx";
		const string _CommunicationEncryptionKey = "YOUR_COMMUNICATION_ENCRYPTION_KEY";
		const string _ProductName = "PstViewer Lite";
		const int _ProductID = 7;
		const string _ProductEncryptionKey = "YOUR_PRODUCT_ENCRYPTION_KEY";
		const string _PublicKey = "YOUR_PUBLIC_KEY";
		const string _ProductGUIDPersistenceKey = "YOUR_PRODUCT_GUID_PERSISTENCE_KEY";
		/// <summary>
		/// Major and minor are separate integers with their own properties, so any caller that
		/// needs both combines them itself.
		/// </summary>
		const int _QlmProductVersionMajor = 4;
		const int _QlmProductVersionMinor = 6;
		/// <summary>
		/// This is a static array rather than a const because C# constants cannot be arrays. It is
		/// empty, so a loop over it does nothing.
		/// </summary>
		static string[] _OldTrialKeys = { };

		#region Properties
		static public string BuiltinTrialKey { get { return _BuiltinTrialKey; } }
		static public string CommunicationEncryptionKey { get { return _CommunicationEncryptionKey; } }
		static public string ZaltenorWebServiceUrl { get { return _ZaltenorWebServiceUrl; } }
		static public int ProductID { get { return _ProductID; } }
		static public string ProductName { get { return _ProductName; } }
		static public string ProductEncryptionKey { get { return _ProductEncryptionKey; } }
		static public string ProductGUIDPersistenceKey { get { return _ProductGUIDPersistenceKey; } }
		static public string PublicKey { get { return _PublicKey; } }
		static public int QlmProductVersionMajor { get { return _QlmProductVersionMajor; } }
		static public int QlmProductVersionMinor { get { return _QlmProductVersionMinor; } }
		/// <summary>
		/// Returns the shared array itself, so a caller could change its elements even though the
		/// property has no setter.
		/// </summary>
		static public string[] OldTrialKeys { get { return _OldTrialKeys; } }
		#endregion
	}
	//----------------------------------------------------------------------------
}

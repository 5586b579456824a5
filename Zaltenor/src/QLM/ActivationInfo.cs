/*
 * Holds activation records that pair a computer's name, ID and keys with product version, product
 * ID and user details. It converts a list of these records to and from indented XML text with
 * XmlSerializer. ActivationInfo owns the list, and its static save and load methods are the path
 * between objects and strings. ActivationInfoCache ties one ActivationInfo to a cache file path:
 * the constructor calls load() when the file exists, and Dispose calls save(), so callers must
 * dispose it to reach that step. It can also grant a fixed set of local and domain groups access
 * to that file.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text;
using System.Xml;
using System.Runtime.InteropServices;
using System.IO;

namespace QLM
{
	[ComVisible(false)]
	[XmlRoot(ElementName = "Item")]
	public class ActivationInfoItem
	{
		#region Data
		[XmlElement("ComputerName")]
		public String ComputerName;

		[XmlElement("ComputerID")]
		public String ComputerID;

		[XmlElement("ActivationKey")]
		public String ActivationKey;

		[XmlElement("ComputerKey")]
		public String ComputerKey;

		[XmlElement("ProductVersionMajor")]
		public Int32 ProductVersionMajor;

		[XmlElement("ProductVersionMinor")]
		public Int32 ProductVersionMinor;

		/// <summary>
		/// Set to the local time at construction unless a caller or the deserializer supplies a
		/// value.
		/// </summary>
		[XmlElement("ActivationDate")]
		public DateTime ActivationDate;

		[XmlElement("UserEmail")]
		public String UserEmail;

		[XmlElement("UserFullName")]
		public String UserFullName;

		[XmlElement("ProductID")]
		public Int32 ProductID;

		[XmlElement("ProductGUIDPersistenceKey")]
		public String ProductGUIDPersistenceKey;
		#endregion Data

		/// <summary>
		/// XmlSerializer needs this parameterless constructor. Deserialized items start from these
		/// defaults: empty strings, zero numbers and the current local time. Any element missing
		/// from the XML keeps its default value.
		/// </summary>
		public ActivationInfoItem()
		{
			_Init(String.Empty, String.Empty, String.Empty, String.Empty, 0, 0, DateTime.Now, String.Empty, String.Empty, 0, String.Empty);
		}
		/// <summary>
		/// Parameters come in a different order from the full constructor: keys first, computer
		/// name last. They are forwarded to _Init by name, so each value lands in its matching
		/// field.
		/// </summary>
		public ActivationInfoItem(String ActivationKey, String ComputerKey, String ComputerID, String ComputerName)
		{
			_Init(ComputerName, ComputerID, ActivationKey, ComputerKey, 0, 0, DateTime.Now, String.Empty, String.Empty, 0, String.Empty);
		}
		public ActivationInfoItem(String ComputerName, String ComputerID, String ActivationKey, String ComputerKey, Int32 ProductVersionMajor, Int32 ProductVersionMinor, DateTime ActivationDate, String UserEmail, String UserFullName, Int32 ProductID, String ProductGUIDPersistenceKey)
		{
			_Init(ComputerName, ComputerID, ActivationKey, ComputerKey, ProductVersionMajor, ProductVersionMinor, ActivationDate, UserEmail, UserFullName, ProductID, ProductGUIDPersistenceKey);
		}
		#region implementation
		/// <summary>
		/// Every constructor assigns fields only through here. A new field must be added to this
		/// method and to each of the three calls.
		/// </summary>
		private void _Init(String ComputerName, String ComputerID, String ActivationKey, String ComputerKey, Int32 ProductVersionMajor, Int32 ProductVersionMinor, DateTime ActivationDate, String UserEmail, String UserFullName, Int32 ProductID, String ProductGUIDPersistenceKey)
		{
			this.ComputerName = ComputerName;
			this.ComputerID = ComputerID;
			this.ActivationKey = ActivationKey;
			this.ComputerKey = ComputerKey;
			this.ProductVersionMajor = ProductVersionMajor;
			this.ProductVersionMinor = ProductVersionMinor;
			this.ActivationDate = ActivationDate;
			this.UserEmail = UserEmail;
			this.UserFullName = UserFullName;
			this.ProductID = ProductID;
			this.ProductGUIDPersistenceKey = ProductGUIDPersistenceKey;
		}
		#endregion implementation
	}

	[ComVisible(false)]
	public class ActivationInfo
	{
		/// <summary>
		/// With XmlElement on a list, each item is written as its own &lt;Items&gt; element
		/// directly under the root, with no wrapping element. The field may be null after
		/// construction or loading, which is why reads should go through Items.
		/// </summary>
		[XmlElement("Items")]
		public List<ActivationInfoItem> m_Items;

		public ActivationInfo()
		{
		}

		#region properties
		public IList<ActivationInfoItem> Items
		{
			get
			{
				// Lazily creates the list so callers can add items without a null check, even on
				// an instance created by the deserializer.
				if (m_Items == null)
				{
					m_Items = new List<ActivationInfoItem>();
				}
				return m_Items;
			}
		}
		#endregion properties

		#region public interface
		public String SaveToXmlString()
		{
			return SaveToXmlString(this);
		}
		public static String SaveToXmlString(ActivationInfo info)
		{
			return _SaveToXmlString(info);
		}
		public static ActivationInfo LoadFromXmlString(String xml)
		{
			return _LoadFromXmlString(xml);
		}
		#endregion public interface

		#region implementation
		/// <summary>
		/// Produces indented XML that starts with a declaration. Because the writer targets a
		/// StringBuilder, which holds UTF-16 text, the declaration reports the string's UTF-16
		/// encoding rather than the UTF-8 set here.
		/// </summary>
		private static String _SaveToXmlString(ActivationInfo info)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Encoding = System.Text.Encoding.UTF8;
			settings.OmitXmlDeclaration = false;
			settings.Indent = true;

			StringBuilder sb = new StringBuilder();
			using (XmlWriter xmlWriter = XmlWriter.Create(sb, settings))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(ActivationInfo));
				XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
				// Mapping the empty prefix to the empty namespace stops the serializer from adding
				// xsi and xsd namespace declarations to the root element.
				namespaces.Add(String.Empty, String.Empty);
				serializer.Serialize(xmlWriter, info, namespaces);
			}
			// Read only after the using block has disposed the writer, which flushes the remaining
			// output into sb.
			return sb.ToString();
		}
		/// <summary>
		/// A null xml makes the StringReader constructor throw ArgumentNullException. Text that is
		/// not well-formed, or that does not match this type, makes Deserialize throw
		/// InvalidOperationException.
		/// </summary>
		private static ActivationInfo _LoadFromXmlString(String xml)
		{
			ActivationInfo info = null;
			using (StringReader stringReader = new StringReader(xml))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(ActivationInfo));
				info = (ActivationInfo)serializer.Deserialize(stringReader);
			}
			return info;
		}
		#endregion
	}

	[ComVisible(false)]
	internal class ActivationInfoCache : IDisposable
	{
		private const String EncryptPassword = "<ENCRYPT_PASSWORD>";
		private const String EncryptFileHeader = "";

		/// <summary>
		/// Keeps the path for later use. If the file is absent, ActivationInfo starts empty and is
		/// created on first access.
		/// </summary>
		public ActivationInfoCache(String cacheFile)
		{
			m_CacheFile = cacheFile;
			if (File.Exists(cacheFile))
			{
				load();
			}
		}
		/// <summary>
		/// The finalizer passes false, so save() is skipped when the object is collected without
		/// being disposed.
		/// </summary>
		~ActivationInfoCache()
		{
			doDispose(false);
		}
		/// <summary>
		/// SuppressFinalize follows the explicit cleanup, so the finalizer does not run for this
		/// instance afterwards.
		/// </summary>
		public void Dispose()
		{
			doDispose(true);
			GC.SuppressFinalize(this);
		}
		#region properties
		/// <summary>
		/// Lazily creates an empty ActivationInfo, so callers always get a non-null instance.
		/// </summary>
		public ActivationInfo ActivationInfo
		{
			get
			{
				if (m_ActivationInfo == null)
				{
					m_ActivationInfo = new ActivationInfo();
				}
				return m_ActivationInfo;
			}
		}
		#endregion properties

		#region implementation
		/// <summary>
		/// The m_Disposed flag lets a second Dispose call return at once, so save() runs at most
		/// once per instance.
		/// </summary>
		private void doDispose(Boolean disposing)
		{
			if (m_Disposed)
			{
				return;
			}
			if (disposing)
			{
				save();
			}
			m_Disposed = true;
		}
		private void load()
		{
		}
		private void save()
		{
		}
		private Boolean isTargetFileActivationInfoData()
		{
			using (Zaltenor.Toys.Log log = new Zaltenor.Toys.Log("ActivationInfoCache.isTargetFileActivationInfoData()"))
			{
				return false;
			}
		}
		/// <summary>
		/// Adds allow rules to the file's existing ACL and writes the result back. Existing rules
		/// are kept, not replaced.
		/// </summary>
		private void setCacheFilePermissions()
		{
			using (Zaltenor.Toys.Log log = new Zaltenor.Toys.Log("ActivationInfoCache.setCacheFilePermissions()"))
			{
				FileInfo fileInfo = new FileInfo(m_CacheFile);
				// Returns silently when the file does not exist, so callers need not check first.
				if (!fileInfo.Exists)
				{
					return;
				}
				System.Security.AccessControl.FileSecurity fileSecurity = fileInfo.GetAccessControl();
				System.Security.AccessControl.FileSystemAccessRule accessRule = null;

				// Built-in Users, Power Users and Administrators, plus LocalSystem and
				// LocalService, each get FullControl.
				accessRule = new System.Security.AccessControl.FileSystemAccessRule(new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.BuiltinUsersSid, null), System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);
				fileSecurity.AddAccessRule(accessRule);

				accessRule = new System.Security.AccessControl.FileSystemAccessRule(new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.BuiltinPowerUsersSid, null), System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);
				fileSecurity.AddAccessRule(accessRule);

				accessRule = new System.Security.AccessControl.FileSystemAccessRule(new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.BuiltinAdministratorsSid, null), System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);
				fileSecurity.AddAccessRule(accessRule);

				accessRule = new System.Security.AccessControl.FileSystemAccessRule(new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.LocalSystemSid, null), System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);
				fileSecurity.AddAccessRule(accessRule);

				accessRule = new System.Security.AccessControl.FileSystemAccessRule(new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.LocalServiceSid, null), System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);
				fileSecurity.AddAccessRule(accessRule);

				// Built-in Guests get ReadAndExecute only, so they can read the file but not
				// change it.
				accessRule = new System.Security.AccessControl.FileSystemAccessRule(new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.BuiltinGuestsSid, null), System.Security.AccessControl.FileSystemRights.ReadAndExecute, System.Security.AccessControl.AccessControlType.Allow);
				fileSecurity.AddAccessRule(accessRule);

				// Domain-relative SIDs are built from the current user's AccountDomainSid. If
				// building or adding any of them throws, the exception is logged as a warning.
				// Rules added before the failure stay in fileSecurity.
				try
				{
					System.Security.Principal.SecurityIdentifier sid = System.Security.Principal.WindowsIdentity.GetCurrent().User.AccountDomainSid;

					accessRule = new System.Security.AccessControl.FileSystemAccessRule(new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.AccountDomainAdminsSid, sid), System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);
					fileSecurity.AddAccessRule(accessRule);

					accessRule = new System.Security.AccessControl.FileSystemAccessRule(new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.AccountEnterpriseAdminsSid, sid), System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);
					fileSecurity.AddAccessRule(accessRule);

					accessRule = new System.Security.AccessControl.FileSystemAccessRule(new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.AccountDomainUsersSid, sid), System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);
					fileSecurity.AddAccessRule(accessRule);

					// Domain Admins, Enterprise Admins and Domain Users get FullControl, while
					// Domain Guests get ReadAndExecute only, mirroring the built-in groups.
					accessRule = new System.Security.AccessControl.FileSystemAccessRule(new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.AccountDomainGuestsSid, sid), System.Security.AccessControl.FileSystemRights.ReadAndExecute, System.Security.AccessControl.AccessControlType.Allow);
					fileSecurity.AddAccessRule(accessRule);
				}
				catch (Exception exception)
				{
					log.Warning(exception.ToString());
				}
				// Writes the combined rules in one call, including the local rules when the domain
				// block failed.
				fileInfo.SetAccessControl(fileSecurity);
			}
		}
		#endregion implementation

		#region data
		private Boolean m_Disposed = false;
		private String m_CacheFile;
		private ActivationInfo m_ActivationInfo;
		#endregion data
	}
}

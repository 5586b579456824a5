/*
 * Gathers facts about the running machine and user (names, SID, OS version, processor, Windows
 * product ID and the folder this assembly was loaded from) and combines some of them into a hashed
 * machine ID. Each public member is a thin wrapper over a private implementation. Every
 * implementation except the product-version lookup wraps its work in a Log scope, writes any
 * exception as a warning, and returns null or empty instead of throwing. The machine ID is built
 * from three of these lookups: the OS version, the machine-and-user name and the registry
 * ProductId. The only shared state is the cached add-in folder.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Text;
using System.Reflection;

using Zaltenor.Toys;

namespace Zaltenor.Toys
{
	[ComVisible(false)]
	[Obfuscation(Feature = "renaming", Exclude = false, ApplyToMembers = true)]
	internal static class SystemInfoHelper
	{
		/// <summary>
		/// Registry path under HKEY_LOCAL_MACHINE from which the Windows product ID is read.
		/// </summary>
		private const String hklmCurrentVersion = "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion";
		private const String KeyProductId = "ProductId";

		#region public interface
		/// <summary>
		/// Computed on first use and cached in m_AddinFolder. CodeBase is a file URI, so LocalPath
		/// turns it into a file-system path before the file name is stripped. This getter throws if
		/// the folder does not exist.
		/// </summary>
		public static String AddinFolder
		{
			get
			{
				if (String.IsNullOrEmpty(m_AddinFolder))
				{
					Uri p = new Uri(typeof(SystemInfoHelper).Assembly.CodeBase);
					m_AddinFolder = Path.GetDirectoryName(p.LocalPath);

					if (!Directory.Exists(m_AddinFolder))
					{
						throw new InvalidOperationException(String.Format("Directory \"{0}\" does not exist", m_AddinFolder));
					}
				}
				return m_AddinFolder;
			}
		}
		/// <summary>
		/// On failure, GetStdMachineName, GetStdMachineID and GetWindowsProductID return an empty
		/// string. The other string getters return null. GetProductVersion lets exceptions through
		/// to the caller.
		/// </summary>
		internal static Version GetProductVersion(String moduleName)
		{
			return doGetProductVersion(moduleName);
		}
		internal static String GetStdMachineName()
		{
			return doGetStdMachineName();
		}
		internal static String GetStdMachineID()
		{
			return doGetStdMachineID();
		}
		internal static String GetUserName()
		{
			return doGetUserName();
		}
		internal static String GetUserSID()
		{
			return doGetUserSID();
		}
		internal static String GetMachineName()
		{
			return doGetMachineName();
		}
		internal static String GetUserDomainName()
		{
			return doGetUserDomainName();
		}
		internal static String GetOSVersion()
		{
			return doGetOSVersion();
		}
		internal static String GetProcessorIdentifier()
		{
			return doGetProcessorIdentifier();
		}
		internal static String GetWindowsProductID()
		{
			return doGetWindowsProductID(hklmCurrentVersion);
		}
		#endregion public interface

		#region implementation
		private static Version doGetProductVersion(String moduleName)
		{
			// moduleName is resolved against AddinFolder. LoadFrom loads the assembly into the
			// current process just to read its version, and it stays loaded.
			Assembly assembly = Assembly.LoadFrom(Path.Combine(AddinFolder, moduleName));
			AssemblyName assemblyName = assembly.GetName();
			return assemblyName.Version;
		}

		private static String doGetStdMachineName()
		{
			using (Log log = new Log("SystemInfoHelper.doGetStdMachineName()"))
			{
				String machineName = String.Empty;
				try
				{
					// A null user name yields the machine name followed by a space, e.g. "PC01 ".
					String machine = doGetMachineName();
					// The bare machine name is stored first, so if formatting the combined name
					// throws, the machine name alone is returned.
					machineName = machine;
					String user = doGetUserName();
					machineName = String.Format("{0} {1}", machine, user);
				}
				catch (Exception exception)
				{
					log.Warning(exception.ToString());
				}
				return machineName;
			}
		}

		/// <summary>
		/// Builds a text from the OS version, machine-and-user name and Windows product ID,
		/// skipping empty parts, then hashes its UTF-16 bytes. Changing any label, separator, the
		/// encoding or the truncation below changes the result on every machine, so it no longer
		/// matches IDs computed before.
		/// </summary>
		private static String doGetStdMachineID()
		{
			using (Log log = new Log("SystemInfoHelper.doGetStdMachineID()"))
			{
				String machineID = String.Empty;
				try
				{
					StringBuilder sb = new StringBuilder();

					String osVersion = doGetOSVersion();
					if (!String.IsNullOrEmpty(osVersion))
					{
						sb.Append("OSVersion is " + osVersion);
						sb.Append(" \r\n");
					}

					String machineName = doGetStdMachineName();
					if (!String.IsNullOrEmpty(machineName))
					{
						sb.Append("MachineName is " + machineName);
						sb.Append(" \r\n");
					}

					String productID = doGetWindowsProductID(hklmCurrentVersion);
					if (!String.IsNullOrEmpty(productID))
					{
						sb.Append("WindowsProductID is " + productID);
					}

					// The text is only assigned here, so any exception above leaves it empty, and
					// the hash of an empty string is still produced below.
					machineID = sb.ToString();
				}
				catch (Exception exception)
				{
					log.Warning(exception.ToString());
				}
				try
				{
					byte[] hashBytes = CRC.GetSHA256Hash(Encoding.Unicode.GetBytes(machineID));

					StringBuilder sb = new StringBuilder();
					int i = 0;
					foreach (byte b in hashBytes)
					{
						// A dash goes before every even byte index from 2 on. 16 bytes give 8
						// groups of 4 hex digits, 39 characters in all, e.g. "0A1B-2C3D-...".
						if (i >= 2 && (i % 2) == 0)
						{
							sb.Append("-");
						}
						sb.Append(b.ToString("X2"));
						i += 1;
						// Only the first 16 bytes of the hash are used.
						if (i >= 16)
						{
							break;
						}
					}
					// If hashing throws, this line is never reached and the readable, unhashed
					// text built above is returned instead. If the hash has fewer than 16 bytes,
					// the result is correspondingly shorter.
					machineID = sb.ToString();
				}
				catch (Exception exception)
				{
					log.Warning(exception.ToString());
				}
				return machineID;
			}
		}

		private static String doGetUserName()
		{
			using (Log log = new Log("SystemInfoHelper.doGetUserName()"))
			{
				String userName = null;
				try
				{
					// Falls back to this raw name if the SID round trip below throws.
					userName = Environment.UserName;
					NTAccount ntAccount = getNtAccount(getSecurityIdentifier(userName).Value);
					userName = ntAccount.Value;
				}
				catch (Exception exception)
				{
					log.Warning(exception.ToString());
				}
				return userName;
			}
		}

		private static String doGetUserSID()
		{
			using (Log log = new Log("SystemInfoHelper.doGetUserSID()"))
			{
				String userSid = null;
				try
				{
					// Translation throws if the account cannot be mapped. The exception is logged
					// and the result stays null.
					userSid = getSecurityIdentifier(Environment.UserName).Value;
				}
				catch (Exception exception)
				{
					log.Warning(exception.ToString());
				}
				return userSid;
			}
		}

		private static String doGetMachineName()
		{
			using (Log log = new Log("SystemInfoHelper.doGetMachineName()"))
			{
				String machineName = null;
				try
				{
					machineName = Environment.MachineName;
				}
				catch (Exception exception)
				{
					log.Warning(exception.ToString());
				}
				return machineName;
			}
		}

		private static String doGetUserDomainName()
		{
			using (Log log = new Log("SystemInfoHelper.doGetUserDomainName()"))
			{
				String userDomainName = null;
				try
				{
					userDomainName = Environment.UserDomainName;
				}
				catch (Exception exception)
				{
					log.Warning(exception.ToString());
				}
				return userDomainName;
			}
		}

		private static String doGetOSVersion()
		{
			using (Log log = new Log("SystemInfoHelper.doGetOSVersion()"))
			{
				String version = null;
				try
				{
					// If the formatted version on the next line throws, this full OSVersion text,
					// including the build number, is returned instead.
					version = Environment.OSVersion.ToString();
					// Keeps only the upper-cased platform plus the major and minor version, e.g.
					// "WIN32NT-10.0". Build numbers therefore do not enter the machine ID.
					version = String.Format("{0}-{1}.{2}", Environment.OSVersion.Platform.ToString().ToUpper(), Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor);
				}
				catch (Exception exception)
				{
					log.Warning(exception.ToString());
				}
				return version;
			}
		}

		private static String doGetProcessorIdentifier()
		{
			using (Log log = new Log("SystemInfoHelper.doGetProcessorIdentifier()"))
			{
				String processorIdentifier = null;
				try
				{
					// Returns null when the variable is not set. This value is not part of the
					// machine ID.
					processorIdentifier = Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER");
				}
				catch (Exception exception)
				{
					log.Warning(exception.ToString());
				}
				return processorIdentifier;
			}
		}

		private static String doGetWindowsProductID(String hklmSubKey)
		{
			using (Log log = new Log("SystemInfoHelper.doGetSystemID()"))
			{
				String systemId = String.Empty;
				Microsoft.Win32.RegistryKey key = null;
				try
				{
					// ExecuteKey asks for read access only. A missing key or ProductId value
					// leaves the result empty rather than null.
					key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(hklmSubKey, Microsoft.Win32.RegistryKeyPermissionCheck.Default, System.Security.AccessControl.RegistryRights.ExecuteKey);
					if (key != null)
					{
						// The value's type is not checked, so whatever is stored is converted with
						// ToString.
						Object systemIdValue = key.GetValue(KeyProductId);
						if (systemIdValue != null)
						{
							systemId = systemIdValue.ToString();
						}
					}
				}
				catch (Exception exception)
				{
					log.Warning(exception.ToString());
				}
				finally
				{
					// Closes the key whether or not the read succeeded.
					if (key != null)
					{
						key.Close();
						key = null;
					}
				}
				return systemId;
			}
		}

		/// <summary>
		/// The string must be in SID form. The SecurityIdentifier constructor throws otherwise, and
		/// callers catch that.
		/// </summary>
		private static NTAccount getNtAccount(String userSid)
		{
			SecurityIdentifier sid = new SecurityIdentifier(userSid);
			return getNtAccount(sid);
		}

		private static NTAccount getNtAccount(SecurityIdentifier Sid)
		{
			NTAccount account = (NTAccount)Sid.Translate(typeof(NTAccount));
			return account;
		}

		/// <summary>
		/// Translate throws IdentityNotMappedException when the name has no account. The
		/// do-prefixed callers catch it.
		/// </summary>
		private static SecurityIdentifier getSecurityIdentifier(String userName)
		{
			NTAccount ntAccount = new NTAccount(userName);
			return getSecurityIdentifier(ntAccount);
		}
		private static SecurityIdentifier getSecurityIdentifier(NTAccount Account)
		{
			SecurityIdentifier sid = (SecurityIdentifier)Account.Translate(typeof(SecurityIdentifier));
			return sid;
		}
		#endregion implementation

		#region data
		/// <summary>
		/// Empty until AddinFolder is first read. After that, the getter returns this value without
		/// looking at the assembly again.
		/// </summary>
		private static String m_AddinFolder;
		#endregion data
	}
}

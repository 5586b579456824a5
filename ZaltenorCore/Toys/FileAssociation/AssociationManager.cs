using System;
using System.Reflection;
using Microsoft.Win32;

namespace Zaltenor.Toys.FileAssociation
{
	/// <summary>
	/// File associations of the current user: HKCU\Software\Classes\&lt;.ext&gt; names the ProgId,
	/// HKCU\Software\Classes\&lt;ProgId&gt;\shell\open\command starts this program with the file.
	/// </summary>
	public class AssociationManager
	{
		private const string _classes = @"Software\Classes\";

		public bool IsAssociated(string progId, string extension)
		{
			return string.Equals(GetProgIdByExtension(extension), progId, StringComparison.OrdinalIgnoreCase);
		}

		public void SetAssociation(string progId, string extension)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_classes + _Ext(extension)))
				key.SetValue("", progId);

			string exe = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location;
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_classes + progId + @"\shell\open\command"))
				key.SetValue("", "\"" + exe + "\" \"%1\"");
		}

		/// <summary>The ProgId the extension opens with (the user's choice first), or null.</summary>
		public string GetProgIdByExtension(string extension)
		{
			string ext = _Ext(extension);
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(_classes + ext) ?? Registry.ClassesRoot.OpenSubKey(ext))
				return key == null ? null : key.GetValue("") as string;
		}

		private static string _Ext(string extension)
		{
			return extension.StartsWith(".") ? extension : "." + extension;
		}
	}
}

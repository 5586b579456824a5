using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;

namespace Zaltenor.Toys
{
	/// <summary>
	/// Hands files and links to the desktop shell (Process.Start with shell execute). Mono 6.8
	/// does not reach xdg-open ("Cannot find the specified file", "Access denied"), so on Unix a
	/// file, folder or link it refuses goes to xdg-open directly.
	/// </summary>
	public static class ShellExecute
	{
		private static readonly string[] _execExtensions =
		{
			".exe", ".com", ".bat", ".cmd", ".pif", ".scr", ".msi", ".vbs", ".vbe", ".js", ".jse", ".wsf", ".wsh", ".ps1", ".hta", ".cpl", ".lnk"
		};

		public static void Open(string path)
		{
			Open(path, null);
		}

		public static void Open(string path, string arguments)
		{
			var info = new ProcessStartInfo(path) { UseShellExecute = true };
			if (!string.IsNullOrEmpty(arguments))
				info.Arguments = arguments;
			_Start(info);
		}

		/// <summary>Asks the shell to let the user choose the program for the file.</summary>
		public static void OpenWith(string path)
		{
			_Start(new ProcessStartInfo(path) { UseShellExecute = true, Verb = "openas" });
		}

		private static void _Start(ProcessStartInfo info)
		{
			try
			{
				using (Process.Start(info)) { }
			}
			catch (Win32Exception) when (Environment.OSVersion.Platform == PlatformID.Unix)
			{
				using (Process.Start(new ProcessStartInfo("xdg-open", "\"" + info.FileName.Replace("\"", "\\\"") + "\"") { UseShellExecute = false })) { }
			}
		}

		/// <summary>True when the file name's extension makes the shell run it as a program or script.</summary>
		public static bool IsExecFileName(string fileName)
		{
			string ext = Path.GetExtension(fileName ?? "");
			return Array.Exists(_execExtensions, e => string.Equals(e, ext, StringComparison.OrdinalIgnoreCase));
		}
	}
}

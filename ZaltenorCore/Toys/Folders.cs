using System;
using System.IO;
using System.Windows.Forms;

namespace Zaltenor.Toys
{
	/// <summary>The application's folders and helpers for file names.</summary>
	public static class Folders
	{
		/// <summary>Per-user data: &lt;AppData&gt;\&lt;company&gt;\&lt;product&gt;, created on first use.</summary>
		public static string DataFolder
		{
			get
			{
				string path = _ProductFolder(Environment.SpecialFolder.ApplicationData);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>Data shared by all users: &lt;CommonAppData&gt;\&lt;company&gt;\&lt;product&gt; (not created).</summary>
		public static string CommonDataFolder
		{
			get { return _ProductFolder(Environment.SpecialFolder.CommonApplicationData); }
		}

		/// <summary>The folder the program was started from.</summary>
		public static string ApplicationFolder
		{
			get { return AppDomain.CurrentDomain.BaseDirectory; }
		}

		public static bool IsThisDirectory(string path)
		{
			return !string.IsNullOrEmpty(path) && Directory.Exists(path);
		}

		/// <summary>The path itself if free, else "name (1).ext", "name (2).ext", ... the first one free.</summary>
		public static string GetUniquePathWithIndex(string path)
		{
			string dir = Path.GetDirectoryName(path);
			string name = Path.GetFileNameWithoutExtension(path);
			string ext = Path.GetExtension(path);
			string result = path;
			for (int i = 1; File.Exists(result) || Directory.Exists(result); i++)
				result = Path.Combine(dir, name + " (" + i + ")" + ext);
			return result;
		}

		private static string _ProductFolder(Environment.SpecialFolder root)
		{
			return Path.Combine(Environment.GetFolderPath(root), Application.CompanyName, Application.ProductName);
		}
	}
}

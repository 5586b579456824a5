using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Zaltenor.Forms.Controls
{
	/// <summary>What a shortcut points to: the target, its arguments and the folder to start in.</summary>
	public class ShortcutInfo
	{
		public string TargetPath { get; set; } = string.Empty;
		public string Arguments { get; set; } = string.Empty;
		public string WorkingDirectory { get; set; } = string.Empty;

		public void CopyTo(ShortcutInfo other)
		{
			other.TargetPath = TargetPath;
			other.Arguments = Arguments;
			other.WorkingDirectory = WorkingDirectory;
		}
	}

	/// <summary>
	/// A shortcut file of this application (".lnk"): UTF-8 lines "TargetPath=...", "Arguments=...",
	/// "WorkingDirectory=..." (line breaks in values written as \n). The shell's own link format
	/// needs the Windows shell, which is not at hand on every platform.
	/// </summary>
	public class ShortcutFile : ShortcutInfo
	{
		public const string Extension = ".lnk";

		readonly string _path;

		ShortcutFile(string path)
		{
			_path = path;
		}

		/// <summary>A new, empty shortcut; Save writes it to path.</summary>
		public static ShortcutFile Create(string path)
		{
			return new ShortcutFile(path);
		}

		/// <summary>Reads the shortcut at path.</summary>
		/// <exception cref="IOException">If the file cannot be read</exception>
		public static ShortcutFile Open(string path)
		{
			ShortcutFile file = new ShortcutFile(path);
			Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				int eq = line.IndexOf('=');
				if (eq > 0 && !values.ContainsKey(line.Substring(0, eq)))
					values.Add(line.Substring(0, eq), Toys.LocalizerContext.UnescapeLine(line.Substring(eq + 1)));
			}
			string value;
			if (values.TryGetValue("TargetPath", out value))
				file.TargetPath = value;
			if (values.TryGetValue("Arguments", out value))
				file.Arguments = value;
			if (values.TryGetValue("WorkingDirectory", out value))
				file.WorkingDirectory = value;
			return file;
		}

		public void Save()
		{
			File.WriteAllLines(_path, new[]
			{
				"TargetPath=" + Toys.LocalizerContext.EscapeLine(TargetPath),
				"Arguments=" + Toys.LocalizerContext.EscapeLine(Arguments),
				"WorkingDirectory=" + Toys.LocalizerContext.EscapeLine(WorkingDirectory)
			}, new UTF8Encoding(false));
		}
	}
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using MimeKit;
using Zaltenor.MailDex.Lib.Messaging;
using Zaltenor.MailDex.Lib.PST.Messaging;
using Zaltenor.Toys;

namespace Zaltenor.MailDex.Lib.Readers
{
	/// <summary>
	/// A PST or OST file, read by the readpst program (pst-utils): it writes every mail as an EML
	/// file into a folder tree, which is the container's folder tree. The tree of one file version
	/// is written once and kept (in a temp folder) until ReleaseExtraction or the end of the program.
	/// A message's entry id is the path of its EML file in that tree ("Top/Inbox/3.eml").
	/// </summary>
	internal class PstReader : ReaderBase
	{
		private static readonly Dictionary<string, string> _extracted = new Dictionary<string, string>();
		private static readonly object _lock = new object();

		private readonly string _dir;

		public PstReader(string path)
			: base(path)
		{
			_dir = _Extract(Path.GetFullPath(path));
		}

		protected override Folder BuildRoot()
		{
			Folder root = base.BuildRoot();
			_AddSubFolders(root, _dir);
			return root;
		}

		private static void _AddSubFolders(Folder folder, string dir)
		{
			foreach (string sub in Directory.GetDirectories(dir).OrderBy(d => d, StringComparer.OrdinalIgnoreCase))
			{
				string name = Path.GetFileName(sub);
				var child = new Folder(name, folder.Path.TrimEnd('/') + "/" + name);
				folder.SubFolders.Add(child);
				_AddSubFolders(child, sub);
			}
		}

		protected override IEnumerable<Message> ReadFolder(Folder folder, bool headersOnly)
		{
			string dir = Path.Combine(_dir, folder.Path.TrimStart('/'));
			if (!Directory.Exists(dir))
				yield break;
			// readpst numbers the messages 1.eml, 2.eml ...: shorter names first keeps that order.
			foreach (string file in Directory.GetFiles(dir, "*.eml").OrderBy(f => f.Length).ThenBy(f => f, StringComparer.Ordinal))
			{
				if (closed)
					yield break;
				yield return _Load(file, headersOnly);
			}
		}

		public override Message ReadMessage(string id)
		{
			if (string.IsNullOrEmpty(id))
				return null;
			string file = Path.GetFullPath(Path.Combine(_dir, id));
			if (!file.StartsWith(_dir + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(file))
				return null;
			return _Load(file, false);
		}

		private Message _Load(string file, bool headersOnly)
		{
			Message m = MessageLoader.FromMime(MimeMessage.Load(file), headersOnly, new FileInfo(file).Length);
			string id = file.Substring(_dir.Length + 1).Replace(Path.DirectorySeparatorChar, '/');
			m.EntryId = id;
			m.FolderPath = "/" + (id.Contains('/') ? id.Substring(0, id.LastIndexOf('/')) : string.Empty);
			return m;
		}

		/// <summary>The folder tree of this version of the file, written by readpst when not yet there.</summary>
		private static string _Extract(string path)
		{
			var info = new FileInfo(path);
			if (!info.Exists)
				throw new FileNotFoundException("Mail file not found: " + path, path);
			string key = path + "|" + info.Length + "|" + info.LastWriteTimeUtc.Ticks;

			lock (_lock)
			{
				if (_extracted.TryGetValue(key, out string dir) && Directory.Exists(dir))
					return dir;

				dir = Path.GetFullPath(TempFolder.CreateFolder()).TrimEnd(Path.DirectorySeparatorChar);
				// -e: one EML file per mail in a folder tree; -b: no rtf-body.rtf attachments;
				// -8: UTF-8 bodies; -te: mails only; -q: quiet.
				var start = new ProcessStartInfo("readpst", "-e -b -8 -q -te -o \"" + dir + "\" \"" + path + "\"")
				{
					UseShellExecute = false,
					CreateNoWindow = true,
					RedirectStandardOutput = true,
					RedirectStandardError = true
				};
				Process process;
				try
				{
					process = Process.Start(start);
				}
				catch (System.ComponentModel.Win32Exception e)
				{
					throw new IOException("PST and OST files are read by readpst (package pst-utils), which could not be started: " + e.Message, e);
				}
				using (process)
				{
					var error = process.StandardError.ReadToEndAsync();
					process.StandardOutput.ReadToEnd();
					process.WaitForExit();
					if (process.ExitCode != 0)
					{
						TempFolder.CleanUp(dir);
						throw new IOException("readpst could not read " + path + " (exit code " + process.ExitCode + "): " + error.Result.Trim());
					}
				}
				_extracted[key] = dir;
				return dir;
			}
		}

		/// <summary>Deletes the folder trees written for the file at path.</summary>
		public static void ReleaseExtraction(string path)
		{
			string prefix = Path.GetFullPath(path) + "|";
			lock (_lock)
			{
				foreach (string key in _extracted.Keys.Where(k => k.StartsWith(prefix, StringComparison.Ordinal)).ToList())
				{
					TempFolder.CleanUp(_extracted[key]);
					_extracted.Remove(key);
				}
			}
		}
	}
}

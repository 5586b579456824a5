using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Zaltenor.Toys;

namespace Zaltenor.SmartFormats.Converters
{
	/// <summary>
	/// Packs files into a ZIP file; the data to convert is not read. Properties: BasePath (the
	/// folder the entry names are relative to), FileList (names or wildcards under BasePath, see
	/// Property.ArrayToValueString), ProcessSubfolders (the wildcards also match in subfolders).
	/// The result is a file of its own temp folder.
	/// </summary>
	internal class Files2Zip : BaseConverter
	{
		public override IConvData Convert(IConvData data)
		{
			string basePath = this.Properties.GetPropertyValue("BasePath");
			if (string.IsNullOrEmpty(basePath) || !Directory.Exists(basePath))
				throw new DirectoryNotFoundException(string.Format(Localizer.Error_ZipNoFolder, basePath));
			basePath = Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar);
			bool subfolders;
			bool.TryParse(this.Properties.GetPropertyValue("ProcessSubfolders"), out subfolders);

			string zipFile = Path.Combine(TempFolder.CreateFolder(), "files.zip");
			List<string> added = new List<string>();
			using (ZipArchive zip = new ZipArchive(File.Create(zipFile), ZipArchiveMode.Create))
			{
				foreach (string pattern in Property.ValueStringToArray(this.Properties.GetPropertyValue("FileList")))
				{
					foreach (string file in Directory.GetFiles(basePath, pattern,
						subfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
					{
						string entryName = file.Substring(basePath.Length + 1).Replace(Path.DirectorySeparatorChar, '/');
						if (added.Contains(entryName))
							continue;
						added.Add(entryName);
						ZipArchiveEntry entry = zip.CreateEntry(entryName);
						entry.LastWriteTime = File.GetLastWriteTime(file);
						using (Stream to = entry.Open())
						using (FileStream from = File.OpenRead(file))
							from.CopyTo(to);
					}
				}
			}
			return ConvData.CreateFromResultFile(zipFile);
		}
	}
}

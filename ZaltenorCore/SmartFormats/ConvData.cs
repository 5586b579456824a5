using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Zaltenor.Toys;

namespace Zaltenor.SmartFormats
{
	/// <summary>
	/// Outcome of a conversion. NeedsFileName: the result is held in the file FileName (in a temp
	/// folder of its own) rather than in memory, and may be moved away by the caller.
	/// </summary>
	[Flags]
	public enum ConvertStatus
	{
		Ok = 1,
		NeedsFileName = 2,
	}

	/// <summary>
	/// Data given to and returned by a converter.
	/// </summary>
	public interface IConvData : IDisposable
	{
		ConvertStatus Status { get; }

		/// <summary>
		/// The file holding the data, or null when it is held in memory.
		/// </summary>
		string FileName { get; }

		void Save(string path);
	}

	/// <summary>
	/// Data held in memory (bytes or text) or in a file.
	/// </summary>
	public class ConvData : IConvData
	{
		private byte[] _bytes;
		private string _text;
		private string _file;
		private bool _ownsFile;

		private ConvData(ConvertStatus status)
		{
			this.Status = status;
		}

		/// <summary>
		/// Refers to an existing file, which stays where it is and is never deleted.
		/// </summary>
		public static ConvData CreateFromFile(string path)
		{
			if (!File.Exists(path))
				throw new FileNotFoundException(string.Format(Localizer.Error_FileNotFound, path), path);
			return new ConvData(ConvertStatus.Ok) { _file = Path.GetFullPath(path) };
		}

		internal static ConvData CreateFromBytes(byte[] bytes)
		{
			return new ConvData(ConvertStatus.Ok) { _bytes = bytes };
		}

		internal static ConvData CreateFromText(string text)
		{
			return new ConvData(ConvertStatus.Ok) { _text = text ?? string.Empty };
		}

		/// <summary>
		/// A result file alone in its own temp folder; Dispose deletes the folder.
		/// </summary>
		internal static ConvData CreateFromResultFile(string path)
		{
			return new ConvData(ConvertStatus.Ok | ConvertStatus.NeedsFileName) { _file = path, _ownsFile = true };
		}

		public ConvertStatus Status { get; private set; }

		public string FileName
		{
			get { return this._file; }
		}

		public void Save(string path)
		{
			if (this._file != null)
			{
				if (!string.Equals(Path.GetFullPath(path), this._file, StringComparison.OrdinalIgnoreCase))
					File.Copy(this._file, path, true);
			}
			else
				File.WriteAllBytes(path, this.GetBytes());
		}

		public void Dispose()
		{
			this._bytes = null;
			this._text = null;
			if (this._ownsFile && this._file != null)
			{
				TempFolder.CleanUp(Path.GetDirectoryName(this._file));
				this._ownsFile = false;
			}
		}

		internal byte[] GetBytes()
		{
			if (this._bytes != null)
				return this._bytes;
			if (this._text != null)
				return Encoding.UTF8.GetBytes(this._text);
			return File.ReadAllBytes(this._file);
		}

		/// <summary>
		/// The data as text: a byte order mark decides the encoding, else an HTML meta charset,
		/// else UTF-8.
		/// </summary>
		internal string GetText()
		{
			if (this._text != null)
				return this._text;
			byte[] bytes = this.GetBytes();
			Encoding enc = new UTF8Encoding(false);
			Match m = Regex.Match(Encoding.ASCII.GetString(bytes, 0, Math.Min(bytes.Length, 2048)),
				@"<meta[^>]+charset\s*=\s*[""']?([\w.:-]+)", RegexOptions.IgnoreCase);
			if (m.Success)
			{
				try { enc = Encoding.GetEncoding(m.Groups[1].Value); }
				catch (ArgumentException) {}
			}
			using (StreamReader reader = new StreamReader(new MemoryStream(bytes), enc, true))
				return reader.ReadToEnd();
		}

		internal static ConvData Of(IConvData data)
		{
			ConvData d = data as ConvData;
			if (d == null)
				throw new ArgumentException(Localizer.Error_NoData);
			return d;
		}
	}
}

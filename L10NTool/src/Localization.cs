/*
 * Holds a key-to-string table kept sorted by key. It reads and writes the table as UTF-16 text
 * with one "key:value" line per entry, passing values through LocalizerContext escaping. The copy
 * constructor and CopyTo duplicate only the entries, not the file name, and IsEqual compares
 * entries, which is how ListControl detects unsaved edits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;

using Zaltenor.Toys;

namespace L10NTool
{
public class Localization
{
	private IDictionary<string, string> _dict = new SortedDictionary<string, string>();
	public IDictionary<string, string> Dictionary { get { return _dict; } }

	private string _filename = String.Empty;
	public string Filename { get { return _filename; } set { _filename = value; } }

	public Localization()
	{
	}
	public Localization(Localization copy)
	{
		copy.CopyTo(this);
	}
	public void Clear()
	{
		_dict.Clear();
		_filename = String.Empty;
	}
	public void CopyTo(Localization loc)
	{
		loc.Dictionary.Clear();
		foreach (KeyValuePair<string, string> pair in Dictionary)
			loc.Dictionary.Add(pair);
	}
	/// <summary>
	/// Equal counts, plus every key of loc found here with the same value, means the two tables
	/// match exactly.
	/// </summary>
	public bool IsEqual(Localization loc)
	{
		if (loc.Dictionary.Count != Dictionary.Count)
			return false;

		foreach (KeyValuePair<string, string> pair in loc.Dictionary)
		{
			string str;
			if (!_dict.TryGetValue(pair.Key, out str))
				return false;
			
			if (str != pair.Value)
				return false;
		}
		return true;
	}

	/// <summary>
	/// Entries are added to the existing table rather than replacing it.
	/// </summary>
	public void Load(string file)
	{
		FileStream fs = File.Open(file, FileMode.Open, FileAccess.Read);
		StreamReader sr = new StreamReader(fs, Encoding.Unicode);

		string text = sr.ReadToEnd();
		sr.Close();

		// Because . does not match a newline, each match is one line split at its first colon.
		// Lines with no colon are skipped, and a trailing \r is trimmed from the value.
		Regex r = new Regex(@"(.*?):(.*)");
		for (Match m = r.Match(text); m.Success; m = m.NextMatch())
		{
			var g = m.Groups;
			try
			{
				string str_key = g[1].Captures[0].ToString();
				string str_val = LocalizerContext.UnescapeLine(g[2].Captures[0].ToString());
				// Add throws on a repeated key, so the first occurrence wins; the empty catch also
				// swallows any exception raised while unescaping.
				_dict.Add(str_key, str_val.TrimEnd(_trimValue));
			}
			catch
			{
			}
		}

		_filename = file;
	}
	static private char[] _trimValue = { '\r' };

	public void Save()
	{
		Save(_filename);
	}
	public void Save(string file)
	{
		// FileMode.Create truncates an existing file, and the finally block closes the writer even
		// if writing throws.
		FileStream fs = File.Open(file, FileMode.Create, FileAccess.Write);
		StreamWriter sw = new StreamWriter(fs, Encoding.Unicode);

		try
		{
			foreach (KeyValuePair<string, string> pair in _dict)
			{
				sw.WriteLine(pair.Key + ":" + LocalizerContext.EscapeLine(pair.Value));
			}
		}
		finally
		{
			sw.Close();
		}

		_filename = file;
	}
}

}

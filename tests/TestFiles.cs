using System;
using System.IO;
using System.Text;

// The viewer's actions share ActionManager's static state, so test classes run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Zaltenor.Tests
{
	/// <summary>A temp folder per test class, removed on dispose.</summary>
	public class TestFolder : IDisposable
	{
		public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ztest-" + Guid.NewGuid().ToString("N"));

		public TestFolder()
		{
			Directory.CreateDirectory(Path);
		}

		public string File(string name)
		{
			return System.IO.Path.Combine(Path, name);
		}

		/// <summary>Writes a language file as the tools read it: UTF-16, one key:value a line.</summary>
		public string WriteLang(string name, params string[] lines)
		{
			string file = File(name);
			System.IO.File.WriteAllText(file, string.Join("\r\n", lines) + "\r\n", Encoding.Unicode);
			return file;
		}

		public void Dispose()
		{
			try { Directory.Delete(Path, true); } catch { }
		}
	}
}

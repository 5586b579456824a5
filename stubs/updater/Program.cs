// Stands in for the external updater program that the viewer starts (MV/Updater.cs): it writes the
// arguments it got to its output and appends them as one line to the file named by the environment
// variable ZALTENOR_UPDATER_LOG, when that is set.
using System;
using System.IO;

namespace Updater
{
	internal static class Program
	{
		private static void Main(string[] args)
		{
			string line = string.Join(" ", args);
			Console.WriteLine(line);
			string log = Environment.GetEnvironmentVariable("ZALTENOR_UPDATER_LOG");
			if (!string.IsNullOrEmpty(log))
				File.AppendAllText(log, line + Environment.NewLine);
		}
	}
}

// Stands in for the command-line parser library, version 1.8 API: the copyright line of the
// program's header.
using System;
using System.Linq;

namespace CommandLine.Text
{
	public class CopyrightInfo
	{
		private readonly string _company;
		private readonly int[] _years;

		public CopyrightInfo(string company, params int[] years)
		{
			_company = company;
			_years = years;
		}

		/// <summary>
		/// "Copyright (C) 2009 - 2023 Company": one year as it is, several as the range they span.
		/// </summary>
		public override string ToString()
		{
			string years = _years.Length == 1 ? _years[0].ToString() : _years.Min() + " - " + _years.Max();
			return "Copyright (C) " + years + " " + _company;
		}
	}
}

using System;

namespace Zaltenor.Mail
{
	/// <summary>
	/// Search flags of the search dialog. Include{Eml,Msg,Pst} are set when the type is left OUT
	/// (the dialog's convention).
	/// </summary>
	[Flags]
	public enum SearchOptions
	{
		/// <summary>Search the header fields (from, to, cc, subject).</summary>
		Search = 1,
		/// <summary>Search the body and the transport header.</summary>
		IncludeBody = 2,
		IncludeSubfolders = 4,
		IncludeEml = 8,
		IncludeMsg = 16,
		IncludePst = 32,
		UseRegExp = 64,
		RegEx = UseRegExp,
		MatchCase = 128,
		MatchWord = 256,
		/// <summary>Containers met while scanning a folder are not opened.</summary>
		DontSearchInSubMailContainers = 512
	}
}

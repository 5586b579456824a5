using Zaltenor.Mail;

namespace Zaltenor.MailDex.Lib.Actions
{
	/// <summary>
	/// The search flags under the names the search action uses; they are Zaltenor.Mail.SearchOptions
	/// values, so they combine with the dialog's options.
	/// </summary>
	public static class SearchOption
	{
		public const SearchOptions None = 0;
		/// <summary>Search the header fields.</summary>
		public const SearchOptions FindHeader = SearchOptions.Search;
		/// <summary>Search the body and the transport header.</summary>
		public const SearchOptions FindMessage = SearchOptions.IncludeBody;
		public const SearchOptions CaseSensitive = SearchOptions.MatchCase;
		public const SearchOptions Recursive = SearchOptions.IncludeSubfolders;
	}
}

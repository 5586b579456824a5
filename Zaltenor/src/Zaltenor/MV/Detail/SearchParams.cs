namespace Zaltenor.MV.Detail
{
    /// <summary>
    /// Search options extended <see cref="Zaltenor.Mail.SearchOptions"/>
    /// </summary>
    class SearchParams
    {
        /// <summary>
        /// The regular expression to search in body
        /// </summary>
        public System.Text.RegularExpressions.Regex bodyRegex;

        /// <summary>
        /// The regular expression to search in 'from' field
        /// </summary>
        public System.Text.RegularExpressions.Regex fromRegex;

        /// <summary>
        /// The regular expression to search in 'to' field
        /// </summary>
        public System.Text.RegularExpressions.Regex toRegex;

        /// <summary>
        /// The regular expression to search in 'cc' field
        /// </summary>
        public System.Text.RegularExpressions.Regex ccRegex;

        /// <summary>
        /// The regular expression to search in 'subj' field
        /// </summary>
        public System.Text.RegularExpressions.Regex subjectRegex;

        /// <summary>
        /// The regular expression to search in mail headers
        /// </summary>
        public System.Text.RegularExpressions.Regex headerRegex;

        /// <summary>
        /// The regular expression to search in whole mail
        /// </summary>
        public System.Text.RegularExpressions.Regex maskRegex;

        /// <summary>
        /// Search options
        /// </summary>
        public Zaltenor.Mail.SearchOptions options;

        /// <summary>
        /// Specifies the type of search: normal/advanced
        /// </summary>
        public bool isAdvancedSearch;

        /// <summary>
        /// Specifies whether extended search is used
        /// </summary>
        public bool isExtendedSearch;
    }
}

/*
 * Search variant of the folder job: it reads full messages, turns on filtering and keeps a message
 * only when the supplied filter accepts it with the given options.
 */
using System;

using Zaltenor.Mail;

using Zaltenor.MailDex.Lib.Messaging;

using Zaltenor.MV.Detail;

namespace Zaltenor.MV.Jobs
{
    class SearchJob : OpenFolder
    {
        private Func<MailHeader, IMailItem, SearchParams, bool> searchFilter_;

        private SearchParams options_;
        
        public SearchJob(string path, bool recursively, Func<MailHeader, IMailItem, SearchParams, bool> filter, SearchParams options)
            : base(path, recursively)
        {
            // Full messages are read so the filter can look at more than headers.
            HeadersOnly = false;
            searchFilter_ = filter;
            options_ = options;
        }
        
        protected override bool IsSearchEnabled => true;
        /// <summary>
        /// Containers met inside scanned folders are skipped when DontSearchInSubMailContainers is
        /// set.
        /// </summary>
        protected override bool ProcessContainers => (options_.options & SearchOptions.DontSearchInSubMailContainers) == 0;

        protected override bool ApplySearch(MailHeader header, IMailItem item)
        {
            // Without a filter every message matches.
            if (searchFilter_ == null)
                return true;
            
            return searchFilter_(header, item, options_);
        }

        protected override string GetProgressMessage(int nMsg, int nFiles)
        {
            return string.Format(Localizer.Action_SearchMail_Progress, nMsg, nFiles);
        }
    }
}

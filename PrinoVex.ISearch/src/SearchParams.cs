/*
 * Holds one Search call's inputs. Defaults are general search, no duplicate removal and no thread
 * safety; itemType is not set, so it stays MAIL.
 */
using System.Collections.Generic;

namespace PrinoVex.ISearch
{
    public class SearchParams
    {
        public Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]> DicFilterObj;
        public string IndexPath;
        public ISearch.SearchMode objSearchMode;
        public bool RemoveDuplicateResults;
        public ISearch.MessagingItemType itemType;
        public bool ThreadSafe;

        public SearchParams()
        {
            DicFilterObj = null;
            IndexPath = null;
            objSearchMode = ISearch.SearchMode.GeneralSearch;
            RemoveDuplicateResults = false;
            ThreadSafe = false;
        }
    }
}

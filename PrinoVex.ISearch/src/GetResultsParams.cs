/*
 * Parameters for one GetResult call; paging defaults to on and itemType to MAIL, its zero value.
 */
using System;

namespace PrinoVex.ISearch
{
    [Serializable]
    public class GetResultsParams
    {

        public ISearch.MessagingItemType itemType;
        public int StartCount;
        public bool ConsiderPaging;

        public GetResultsParams()
        {
            ConsiderPaging = true;
        }

    }
}

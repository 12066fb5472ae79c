/*
 * Bundles everything a single Index call needs: the document's string and date fields, the index
 * type for each field, its id and attachments, the shared worker counter, and the attachment and
 * field-concatenation options. The constructor leaves every reference null and sets both
 * attachment flags to true, so a caller must fill in whatever the plugin reads.
 */
using System.Collections.Generic;
using System.Collections;

namespace PrinoVex.ISearch
{
    public class IndexParams
    {        
        public string FilePath;
        public string FolderID;
        public string AttachFolderPath;
        public bool IsDeleteAttachFile;
        public bool IsCreate_Unsupported_Attach;
        public Hashtable Fields;
        public Hashtable DateFields;
        public Dictionary<string, ISearch.IndexType> FieldAndItsIndexType;

        public object Id;
        public ISearch.AttachField[] AttachmentObj;
        public WorkerCounter objWorkerCount;

        public bool ConcatAllSearchableFieldsIntoNewField;
        public List<string> SearchableFieldNames;

        /// <summary>
        /// IndexParams
        /// </summary>
        public IndexParams()
        {
            FilePath = null;
            FolderID = null;
            AttachFolderPath = null;
            IsDeleteAttachFile = true;
            IsCreate_Unsupported_Attach = true;
            Fields = null;
            DateFields = null;
            FieldAndItsIndexType = null;

            Id = null;
            AttachmentObj = null;
            objWorkerCount = null;

            ConcatAllSearchableFieldsIntoNewField = false;
            SearchableFieldNames = null;
        }
    }
}

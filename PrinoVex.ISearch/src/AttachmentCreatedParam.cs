namespace PrinoVex.ISearch
{
    public class AttachmentCreatedParam
    {
        /// <summary>
        /// Empty string rather than null by default, so handlers can use these without null checks.
        /// </summary>
        public string p_UniqAttachId;
        public string p_AttachFilePath;

        /// <summary>
        /// false means attachment created from actual data.
        /// true means attachment created from unique attcahment id present in index
        /// </summary>
        public bool IsIndexed;


        public AttachmentCreatedParam()
        {

            p_UniqAttachId = string.Empty;
            p_AttachFilePath = string.Empty;
            IsIndexed = false;
        }
    }
}

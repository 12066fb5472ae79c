/*
 * Builds a vCardWriter from the path in the creation parameters and returns it as a generic
 * writer.
 */
namespace TORTEZA.VcardWriter
{
    using TORTEZA.Writer.SysWriterCommon;
    using log4net;
    using System;

    internal class vCardWriterFactory : TORTEZA.Writer.IWriterFactory
    {
        private const string CLASS_NAME = "vCardWriterFactory";
        /// <summary>
        /// When the vCardWriter constructor throws, the error is logged rather than rethrown, so
        /// this returns null and callers must check for it.
        /// </summary>
        public override TORTEZA.Writer.IWriter CreateInstance(TORTEZA.Writer.SysWriterCommon.CreateWriterParams p_objCreateParam)
        {
            string strMethodName = "CreateInstance";
            vCardWriter objVCardWriter = null;
            try
            {
                objVCardWriter = new vCardWriter(p_objCreateParam.p_strPath);
            }
            catch (Exception ex)
            {
                // The message and stack trace are logged separately, and then control falls
                // through to return null.
                MessageClass.m_ObjLogger.Error("vCardWriterFactory->" + strMethodName + " :: " + ex.Message);
                MessageClass.m_ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                p_objCreateParam = null;
            }
            return objVCardWriter;
        }
    }

}

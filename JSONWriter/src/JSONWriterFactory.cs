/*
 * Creates JSONWriter instances for the writer framework through the IWriterFactory contract.
 */
using System;
using System.Diagnostics;
using TORTEZA.Writer;
using TORTEZA.SysMessagingItems;
using log4net;
using log4net.Config;
using TORTEZA.Writer.SysWriterCommon;

namespace JSONWriter
{
   public class JSONWriterFactory : IWriterFactory
    {
        #region Constructor
        public JSONWriterFactory()
        {
        }
        #endregion

        #region Member Variables
         public const string CLASS_NAME = "TxtWriterFactory";

        #endregion

        #region ImplementsFunctions
        /// <summary>
        /// Any exception from the JSONWriter constructor, such as one caused by a null parameter
        /// object, is logged and null is returned, so callers must check the result before using
        /// it.
        /// </summary>
        public override IWriter CreateInstance( CreateWriterParams p_objCreateParam)
        {
            string f_strMethodName = "CreateInstance";
            JSONWriter writer = null;
            try
            {
                writer = new JSONWriter(p_objCreateParam);
            }
            catch (Exception f_objEx)
            {
                Message.m_objLogger.Error("TxtWriterFactory->" + f_strMethodName + "::" + f_objEx.Message);
                Message.m_objLogger.Error("TxtWriterFactory->" + f_strMethodName + "::" + f_objEx.StackTrace);
            }
            return writer;
        }
        #endregion
    }
}

/*
 * Provides the factory that turns writer creation parameters into an MboxWriterExecution instance.
 */
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.MboxWriter
{
    public class MboxWriterFactory : IWriterFactory
    {
        /// <summary>
        /// The parameters go unchanged to the writer's constructor, and nothing is checked here.
        /// </summary>
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            // Each call builds a separate writer.
            return new MboxWriterExecution(p_objCreateParam);
        }
    }
}

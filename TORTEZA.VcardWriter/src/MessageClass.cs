/*
 * Exposes a single static log4net logger shared across this assembly.
 */
namespace TORTEZA.VcardWriter
{
    internal class MessageClass
    {
        internal static log4net.ILog m_ObjLogger = log4net.LogManager.GetLogger("");

    }
}

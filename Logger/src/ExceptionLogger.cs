/*
 * Sends the program's messages through a log4net logger in this assembly's repository, which gets
 * one file appender the first time any instance is built. Each constructor calls Configure, which
 * holds a static lock and sets up a pattern layout and a minimal-lock file appender only if the
 * static flag is still false. The instance then keeps a named logger from that repository. The Log
 * methods add the class and function names in front of the text and pass exceptions to log4net.
 * The Logger.ExceptionLogger subclass only passes its name on to the base constructor.
 */
using System;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace TORTEZA.Logger
{
    /// <summary>
    /// Writes the program's error, debug and information messages to Logs\ErrorLog.txt in the program's folder, through log4net.
    /// </summary>
    public class ExceptionLogger
    {
        #region Declarations
        private const string LOG_FILE = "ErrorLog.txt";
        private static readonly object m_objLock = new object();
        private static bool m_bConfigured;
        private readonly ILog m_objLog;
        #endregion

        #region Constructor
        public ExceptionLogger(string strName)
        {
            Configure();
            // A null or empty name becomes "ExceptionLogger". Configure runs first, so the
            // repository has its appender before any message is logged.
            m_objLog = LogManager.GetLogger(typeof(ExceptionLogger).Assembly, string.IsNullOrEmpty(strName) ? "ExceptionLogger" : strName);
        }
        #endregion

        #region Public Methods
        public void LogError(string className, string functionName, Exception ex)
        {
            // The exception goes to log4net as a separate argument, so the layout's %exception
            // part prints it after the message line.
            m_objLog.Error(className + "->" + functionName + "()", ex);
        }

        public void LogError(string className, string functionName, string message)
        {
            // For example, ("Mail", "Send", "timeout") writes "Mail->Send() timeout".
            m_objLog.Error(className + "->" + functionName + "() " + message);
        }

        public void LogDebug(string message)
        {
            m_objLog.Debug(message);
        }

        public void LogDebug(string className, string functionName, Exception ex)
        {
            m_objLog.Debug(className + "->" + functionName + "()", ex);
        }

        public void LogInformation(string message)
        {
            m_objLog.Info(message);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Sets up the log file once per process; several processes may append to it.
        /// </summary>
        private static void Configure()
        {
            lock (m_objLock)
            {
                if (m_bConfigured)
                    return;
                PatternLayout objLayout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline%exception");
                objLayout.ActivateOptions();
                FileAppender objAppender = new FileAppender();
                objAppender.File = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs"), LOG_FILE);
                objAppender.AppendToFile = true;
                // MinimalLock opens the file only for each write, so other processes can append
                // between writes.
                objAppender.LockingModel = new FileAppender.MinimalLock();
                objAppender.Layout = objLayout;
                // ActivateOptions applies the properties set above, so it must come after them.
                objAppender.ActivateOptions();
                Hierarchy objHierarchy = (Hierarchy)LogManager.GetRepository(typeof(ExceptionLogger).Assembly);
                objHierarchy.Root.AddAppender(objAppender);
                // Level All also lets LogDebug messages through.
                objHierarchy.Root.Level = log4net.Core.Level.All;
                objHierarchy.Configured = true;
                // The flag is set only after every step has succeeded, so if a step above throws,
                // the next constructor tries again.
                m_bConfigured = true;
            }
        }
        #endregion
    }
}

namespace Logger
{
    /// <summary>
    /// The logger the program's parts create by name; it is the TORTEZA one, so it can be stored where that one is expected.
    /// </summary>
    public class ExceptionLogger : TORTEZA.Logger.ExceptionLogger
    {
        public ExceptionLogger(string strName) : base(strName)
        {
        }
    }
}

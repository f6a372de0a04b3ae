/*
 * Supplies the application's dependency container and a logger backed by Enterprise Library.
 * FrameworkContainer hands out a single Unity container and wraps resolution, so a failure is
 * logged and a default value is returned. EnterpriseLogger turns each severity call into a
 * LogEntry with a fixed priority and event id. It writes the entry on the calling thread or on the
 * thread pool, depending on LogHelper.Synchronous. The obsolete extension methods adapt an
 * exception to the logger's severity methods, using the exception message as the title and packing
 * state data into extended properties.
 */
using Privifen.Aurora.Core;
using Old = Privifen.Logging;
using LogEntry = Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry;

namespace Privifen.Aurora.Framework
{
    using Unity;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Framework Container that holds the main Unity container for the application.
    /// </summary>
    public static class FrameworkContainer
    {
        /// <summary>
        /// Indication of whether the container was already configured.
        /// </summary>
        private static bool configured = false;

        /// <summary>
        /// The main Unity container.
        /// </summary>
        private static IUnityContainer unityContainer = new UnityContainer();

        /// <summary>
        /// Provide the Unity Container.
        /// </summary>
        public static IUnityContainer Container 
        {
            // The first read runs ConfigureContainer, which only sets the flag, so every read
            // returns the same container that was created when the class was initialized.
            get 
            {
                if (!configured)
                {
                    ConfigureContainer();
                }

                return unityContainer;
            }
        }

        /// <summary>
        /// Resolves T from the container. If resolution throws, it returns default(T), which is
        /// null for reference types. The failure goes to Trace and to the verbose log and is not
        /// rethrown.
        /// </summary>
        public static T TryResolve<T>()
        {
            try
            {
                return Container.Resolve<T>();
            }
            catch (Exception ex)
            {
                // typeof(T) in the interpolation prints the full type name, for example "Unable to
                // resolve System.String.".
                string message = $"Unable to resolve {typeof(T)}.";
                Trace.WriteLine("FrameworkContainer - " + message + " " + ex.Message);
                LogHelper.LogVerbose(ex, message, null);
                return default(T);
            }
        }

        /// <summary>
        /// Variant for a named registration. Its log message names the registration rather than the
        /// type, and its Trace line uses the "Framework - " prefix.
        /// </summary>
        public static T TryResolve<T>(string name)
        {
            try
            {
                return Container.Resolve<T>(name);
            }
            catch (Exception ex)
            {
                string message = $"Unable to resolve {  name }.";
                Trace.WriteLine("Framework - " + message + " " + ex.Message);
                LogHelper.LogVerbose(ex, message, null);
                return default(T);
            }
        }

        
        /// <summary>
        /// Configure the container.
        /// </summary>
        private static void ConfigureContainer() 
        {
            // No registrations are made here; setting the flag is all this method does.
            configured = true;
        }
    }

    /// <summary>
    /// Basic error information to log.
    /// </summary>
    internal class ErrorInfo
    {
        /// <summary>
        /// All three values are fixed at construction; the private setters allow no change from
        /// outside the class afterwards.
        /// </summary>
        public ErrorInfo(LogEntry entry, string message, object[] stateInfo)
        {
            Entry = entry;
            Message = message;
            StateInfo = stateInfo;
        }
        public LogEntry Entry { get; private set; }
        public string Message { get; private set; }
        public object[] StateInfo { get; private set; }
    }

    /// <summary>
    /// Implements the logging interface by mapping each severity method to a TraceEventType and
    /// passing the rest through QueueLogEntry unchanged.
    /// </summary>
    public sealed class EnterpriseLogger : Old.ILogger
    {
        #region Logging Serverity Implementations
        public void LogCriticalError(string message, IEnumerable<string> categories, string title, IDictionary<string, object> extendedProperties)
        {
            QueueLogEntry(TraceEventType.Critical, message, categories, title, extendedProperties);
        }

        public void LogError(string message, IEnumerable<string> categories, string title, IDictionary<string, object> extendedProperties)
        {
            QueueLogEntry(TraceEventType.Error, message, categories, title, extendedProperties);
        }

        public void LogInformation(string message, IEnumerable<string> categories, string title, IDictionary<string, object> extendedProperties)
        {
            QueueLogEntry(TraceEventType.Information, message, categories, title, extendedProperties);
        }

        public void LogVerbose(string message, IEnumerable<string> categories, string title, IDictionary<string, object> extendedProperties)
        {
            QueueLogEntry(TraceEventType.Verbose, message, categories, title, extendedProperties);
        }
        public void LogWarning(string message, IEnumerable<string> categories, string title, IDictionary<string, object> extendedProperties)
        {
            QueueLogEntry(TraceEventType.Warning, message, categories, title, extendedProperties);
        }
       #endregion // Logging Serverity Implementations

        /// <summary>
        /// Queue log entry creation from supplied data for logging.
        /// </summary>
        /// <param name="severity">Severity of the entry.</param>
        /// <param name="message">Message to log.</param>
        /// <param name="categories">Categories of the entry; the default categories when null.</param>
        /// <param name="title">Title of the entry.</param>
        /// <param name="extendedProperties">Additional properties of the entry.</param>
        private void QueueLogEntry(TraceEventType severity, string message, IEnumerable<string> categories, string title, IDictionary<string, object> extendedProperties)
        {
            // A null categories argument falls back to LogCategories.Default. ToArray evaluates
            // the sequence on the calling thread, so a lazy sequence is resolved before any
            // hand-off to the thread pool.
            string[] categoryArray = (categories ?? LogCategories.Default).ToArray<string>();
            // Every entry gets priority 50 and event id 0, whatever its severity.
            int priority = 50;
            int eventId = 0;

            LogEntry entry = new LogEntry(message, categoryArray, priority, eventId, severity, title, extendedProperties);
            // The thread name is read here, on the caller's thread. In the queued path the write
            // runs on a pool thread, so reading it later would record the wrong thread.
            entry.ManagedThreadName = Thread.CurrentThread.Name;

            // When LogHelper.Synchronous is true, the entry is written before this method returns.
            // Otherwise the call returns at once, and entries from different threads may be
            // written in a different order from the one they were logged in.
            if (LogHelper.Synchronous)
                this.WriteLogEntry(entry);
            else
                ThreadPool.QueueUserWorkItem(WriteLogEntry, entry);
        }

        /// <summary>
        /// Takes object so that it matches the thread pool's WaitCallback signature; the
        /// synchronous path passes the same LogEntry directly.
        /// </summary>
        private void WriteLogEntry(object logEntry)
        {
            try
            {
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write((LogEntry)logEntry);
            }
            catch (Exception ex)
            {
                // Any failure in the write goes to Trace and is swallowed, so a logging error
                // never reaches the caller. On a pool thread it also never becomes an unhandled
                // exception, which would end the process.
                Trace.WriteLine("Caught exception while writing a log entry:");
                Trace.WriteLine(ex);
            }
        }
    }

    #region ILogger Extenstions
    /// <summary>
    /// Each method builds the entry text from ex.GetLogMessage(2) and uses ex.Message as the title.
    /// It passes stateInfo, plus the optional message, to LogHelperX.CreateExtendedProperties.
    /// Overloads without a categories argument use LogCategories.Default.
    /// </summary>
    public static class ILoggerExtenstions
    {
        #region Error Extensions
        /// <summary>
        /// Use LogError2 instead. Logs the exception as an error.
        /// </summary>
        /// <param name="ex">The Exception being logged</param>
        [Obsolete("Use LogError2 instead.")]
        public static void LogError(this Old.ILogger logger, Exception ex, params object[] stateInfo)
        {
            // With no categories argument the default categories are used and no extra message is
            // added to the properties.
            logger.LogError(ex.GetLogMessage(2), LogCategories.Default, ex.Message,
                 LogHelperX.CreateExtendedProperties(stateInfo, null));
        }

        /// <summary>
        /// The false argument makes Obsolete produce compiler warnings only, so existing callers
        /// still build.
        /// </summary>
        [Obsolete("Use LogError2 instead. Logs the exception as an error and returns the logId. This exception will automatically be sent to Trace.TraceError", false)]
        public static void LogError(this Old.ILogger logger, Exception ex, IEnumerable<string> logCategories, params object[] stateInfo)
        {
            logger.LogError(ex.GetLogMessage(2), logCategories, ex.Message,
                LogHelperX.CreateExtendedProperties(stateInfo, null));
        }

        [Obsolete("Use LogError2 instead. Logs the exception as an error and returns the logId. This exception will automatically be sent to Trace.TraceError", false)]
        public static void LogError(this Old.ILogger logger, Exception ex, string message, IEnumerable<string> logCategories, params object[] stateInfo)
        {
            // The message argument does not become the entry's text; it goes into the extended
            // properties, while the text still comes from the exception.
            logger.LogError(ex.GetLogMessage(2), logCategories, ex.Message,
                  LogHelperX.CreateExtendedProperties(stateInfo, message));
        }
        #endregion Error Extensions

        #region Warning Extensions

        [Obsolete("Use LogError2 instead. Logs the exception as an error and returns the logId. This exception will automatically be sent to Trace.TraceError", false)]
        public static void LogWarning(this Old.ILogger logger, Exception ex, params object[] stateInfo)
        {
            // Despite the obsolete attribute text, these three forward to LogWarning, so their
            // entries carry Warning severity.
            logger.LogWarning(ex.GetLogMessage(2), LogCategories.Default, ex.Message,
                LogHelperX.CreateExtendedProperties(stateInfo, null));
        }

        [Obsolete("Use LogError2 instead. Logs the exception as an error and returns the logId. This exception will automatically be sent to Trace.TraceError", false)]
        public static void LogWarning(this Old.ILogger logger, Exception ex, IEnumerable<string> logCategories, params object[] stateInfo)
        {
            logger.LogWarning(ex.GetLogMessage(2), logCategories, ex.Message,
                LogHelperX.CreateExtendedProperties(stateInfo, null));
        }

        [Obsolete("Use LogError2 instead. Logs the exception as an error and returns the logId. This exception will automatically be sent to Trace.TraceError", false)]
        public static void LogWarning(this Old.ILogger logger, Exception ex, string message, IEnumerable<string> logCategories, params object[] stateInfo)
        {
            // As with the error form, the message argument ends up only in the extended
            // properties.
            logger.LogWarning(ex.GetLogMessage(2), logCategories, ex.Message,
                LogHelperX.CreateExtendedProperties(stateInfo, message));
        }
        #endregion Warning Extensions

        #region Info Extensions
        /// <summary>
        /// Use LogInfo instead. Logs the exception as an Information entry.
        /// </summary>
        /// <param name="ex">The Exception being logged</param>
        [Obsolete("Use LogInfo instead.")]
        public static void LogInfo(this Old.ILogger logger, Exception ex, params object[] stateInfo)
        {
            // Forwards to LogInformation, so the exception is recorded at Information severity.
            logger.LogInformation(ex.GetLogMessage(2), LogCategories.Default, ex.Message,
                LogHelperX.CreateExtendedProperties(stateInfo, null));
        }

        [Obsolete("Use LogInfo instead.", false)]
        public static void LogInfo(this Old.ILogger logger, Exception ex, IEnumerable<string> logCategories, params object[] stateInfo)
        {
            logger.LogInformation(ex.GetLogMessage(2), logCategories, ex.Message,
                 LogHelperX.CreateExtendedProperties(stateInfo, null));
        }

        [Obsolete("Use LogInfo instead.", false)]
        public static void LogInfo(this Old.ILogger logger, Exception ex, string message, IEnumerable<string> logCategories, params object[] stateInfo)
        {
            logger.LogInformation(ex.GetLogMessage(2), logCategories, ex.Message,
                 LogHelperX.CreateExtendedProperties(stateInfo, message));
        }
        #endregion Info Extensions


        #region Verbose Extensions
        /// <summary>
        /// The verbose forms forward to LogVerbose and follow the same category and message rules
        /// as the other groups.
        /// </summary>
        [Obsolete("Use LogVerbose2 instead.", false)]
        public static void LogVerbose(this Old.ILogger logger, Exception ex, params object[] stateInfo)
        {
            logger.LogVerbose(ex.GetLogMessage(2), LogCategories.Default, ex.Message,
                LogHelperX.CreateExtendedProperties(stateInfo, null));
        }
        [Obsolete("Use LogVerbose2 instead.", false)]
        public static void LogVerbose(this Old.ILogger logger, Exception ex, IEnumerable<string> logCategories, params object[] stateInfo)
        {
            logger.LogVerbose(ex.GetLogMessage(2), logCategories, ex.Message,
                 LogHelperX.CreateExtendedProperties(stateInfo, null));
        }
        [Obsolete("Use LogVerbose2 instead.", false)]
        public static void LogVerbose(this Old.ILogger logger, Exception ex, string message, IEnumerable<string> logCategories, params object[] stateInfo)
        {
            // Same mapping as the other verbose forms, with the message argument added to the
            // extended properties.
            logger.LogVerbose(ex.GetLogMessage(2), logCategories, ex.Message,
                 LogHelperX.CreateExtendedProperties(stateInfo, message));
        }
        #endregion Verbose Extensions
    }

    #endregion ILogger Extensions
}

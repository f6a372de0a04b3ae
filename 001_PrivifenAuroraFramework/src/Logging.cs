using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Privifen.Aurora.Framework;

namespace Privifen.Logging
{
    /// <summary>
    /// A logger that writes entries of five severities.
    /// </summary>
    public interface ILogger
    {
        void LogCriticalError(string message, IEnumerable<string> categories, string title, IDictionary<string, object> extendedProperties);

        void LogError(string message, IEnumerable<string> categories, string title, IDictionary<string, object> extendedProperties);

        void LogInformation(string message, IEnumerable<string> categories, string title, IDictionary<string, object> extendedProperties);

        void LogVerbose(string message, IEnumerable<string> categories, string title, IDictionary<string, object> extendedProperties);

        void LogWarning(string message, IEnumerable<string> categories, string title, IDictionary<string, object> extendedProperties);
    }

    /// <summary>
    /// Actions a client logs through ClientActionLogger; the host names them.
    /// </summary>
    public enum ClientLogAction
    {
    }
}

namespace Privifen.Aurora.Core
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// The exception's type, message and stack, then those of its inner exceptions down to
        /// the depth given.
        /// </summary>
        public static string GetLogMessage(this Exception ex, int innerDepth)
        {
            var message = new StringBuilder();
            for (int depth = 0; ex != null && depth <= innerDepth; depth++, ex = ex.InnerException)
            {
                message.AppendLine($"{ex.GetType().FullName}: {ex.Message}");
                message.AppendLine(ex.StackTrace);
            }
            return message.ToString();
        }
    }
}

namespace Privifen.Aurora.Framework
{
    using Old = Privifen.Logging;

    public static class LogCategories
    {
        public static readonly IEnumerable<string> Default = new[] { "General" };

        public static readonly IEnumerable<string> Client = new[] { "Client" };
    }

    public static class LogHelperX
    {
        /// <summary>
        /// The caller's message and state values as an entry's extended properties.
        /// </summary>
        public static IDictionary<string, object> CreateExtendedProperties(object[] stateInfo, string message)
        {
            var properties = new Dictionary<string, object>();
            if (message != null)
            {
                properties["Message"] = message;
            }
            for (int i = 0; stateInfo != null && i < stateInfo.Length; i++)
            {
                properties["State" + i] = stateInfo[i];
            }
            return properties;
        }
    }

    /// <summary>
    /// The application's log, written through EnterpriseLogger.
    /// </summary>
    public static class LogHelper
    {
        private static readonly Old.ILogger logger = new EnterpriseLogger();

        /// <summary>
        /// When true, entries are written on the caller's thread; otherwise on the thread pool.
        /// </summary>
        public static bool Synchronous { get; set; }

        public static void LogError(Exception ex, params object[] stateInfo)
        {
            logger.LogError(ex, stateInfo);
        }

        public static void LogVerbose(Exception ex, string message, params object[] stateInfo)
        {
            logger.LogVerbose(ex, message, LogCategories.Default, stateInfo);
        }

        /// <summary>
        /// Writes an information entry and returns its id, which the entry carries as "LogId".
        /// </summary>
        public static string LogInfo(string title, string message, string extendedMessage, IEnumerable<string> categories)
        {
            string logId = Guid.NewGuid().ToString();
            var properties = LogHelperX.CreateExtendedProperties(null, string.IsNullOrEmpty(extendedMessage) ? null : extendedMessage);
            properties["LogId"] = logId;
            logger.LogInformation(message, categories, title, properties);
            return logId;
        }
    }
}

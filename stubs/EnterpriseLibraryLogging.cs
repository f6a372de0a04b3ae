// Stand-in for Enterprise Library Logging, which no served package carries: the LogEntry and
// Logger.Write that EnterpriseLogger calls, writing each entry to System.Diagnostics.Trace.
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    public class LogEntry
    {
        public LogEntry(object message, ICollection<string> categories, int priority, int eventId, TraceEventType severity, string title, IDictionary<string, object> properties)
        {
            Message = message?.ToString();
            Categories = categories;
            Priority = priority;
            EventId = eventId;
            Severity = severity;
            Title = title;
            ExtendedProperties = properties ?? new Dictionary<string, object>();
        }

        public string Message { get; set; }
        public ICollection<string> Categories { get; set; }
        public int Priority { get; set; }
        public int EventId { get; set; }
        public TraceEventType Severity { get; set; }
        public string Title { get; set; }
        public IDictionary<string, object> ExtendedProperties { get; set; }
        /// <summary>
        /// Left null in this stub, unlike the library's LogEntry, whose constructors fill it with
        /// the current thread's name.
        /// </summary>
        public string ManagedThreadName { get; set; }

        public override string ToString()
        {
            return $"{Severity} [{string.Join(",", Categories)}] {Title}: {Message}" +
                string.Concat(ExtendedProperties.Select(p => $" {p.Key}={p.Value}"));
        }
    }

    public static class Logger
    {
        public static void Write(LogEntry log)
        {
            Trace.WriteLine(log.ToString(), log.Severity.ToString());
        }
    }
}

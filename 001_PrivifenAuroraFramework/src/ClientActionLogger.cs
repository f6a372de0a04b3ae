/*
 * Formats a client event as one line of bracketed key/value pairs and writes it as an information
 * entry in the client log category. It returns the id that LogHelper.LogInfo gives back. The enum
 * overloads use the action's name text and otherwise build the same message as the string
 * overload.
 */
using Privifen.Logging;
using System.Text;

namespace Privifen.Aurora.Framework
{
    public static class ClientActionLogger
    {
        /// <summary>
        /// Short form with no trailing line breaks and no dash separator. Passing action.ToString()
        /// makes the call bind to the string overload, since a string cannot convert to the enum
        /// parameter of the other overloads.
        /// </summary>
        public static string Log(ClientLogAction action, string title, string id, string path, params string[] additionalData)
        {
            return Log(action.ToString(), title, id, path, 0, false, additionalData);
        }

        /// <summary>
        /// Log an event that occurred on the client.
        /// </summary>
        /// <param name="action">Action that occurred.</param>
        /// <param name="title">Title of the event.</param>
        /// <param name="id">Id of the event if applicable.</param>
        /// <param name="path">Display path for the event.</param>
        /// <returns>Log id.</returns>
        public static string Log(ClientLogAction action, string title, string id, string path, int postSpace = 0, bool separator = false, params string[] additionalData)
        {
            // The action text goes to LogInfo twice: as this separate first argument and inside
            // the message body.
            string actionToLog = action.ToString();
            StringBuilder message = new StringBuilder();
            message.Append($"Action=[{action.ToString()}] ");
            // Null or empty title, id and path are left out entirely, so for action "Save" with
            // only id 7 the message is "Action=[Save] Id=[7] ".
            message.Append(string.IsNullOrEmpty(title) ? string.Empty : $"Title=[{title}] ");
            message.Append(string.IsNullOrEmpty(id) ? string.Empty : $"Id=[{id}] ");
            message.Append(string.IsNullOrEmpty(path) ? string.Empty : $"Path=[\"{path}\"] ");
            // Extra strings are joined with single spaces and appended without brackets; a null or
            // empty array adds nothing.
            message.Append(additionalData == null || additionalData.Length == 0 ? string.Empty : string.Join(" ", additionalData));

            if (separator)
            {
                // Pads with dashes up to 125 characters in total. A 40-character message gets 85
                // dashes, and one already at 125 or longer gets none because of the Max(0, ...).
                message.Append(new string('-', System.Math.Max(0, 125 - message.Length)));
            }

            // Each unit of postSpace adds one line break after the text; zero or a negative value
            // adds none.
            for (int i = 0; i < postSpace; i++)
            {
                message.AppendLine();
            }

            string logId = LogHelper.LogInfo(actionToLog, message.ToString(), string.Empty, LogCategories.Client);
            
            return logId;
        }

        /// <summary>
        /// Same layout as the enum overload, but the action text is used exactly as given, so any
        /// string can be logged as an action.
        /// </summary>
        public static string Log(string action, string title, string id, string path, int postSpace = 0, bool separator = false, params string[] additionalData)
        {
            string actionToLog = action;
            StringBuilder message = new StringBuilder();
            message.Append($"Action=[{action}] ");
            message.Append(string.IsNullOrEmpty(title) ? string.Empty : $"Title=[{title}] ");
            message.Append(string.IsNullOrEmpty(id) ? string.Empty : $"Id=[{id}] ");
            message.Append(string.IsNullOrEmpty(path) ? string.Empty : $"Path=[\"{path}\"] ");
            message.Append(additionalData == null || additionalData.Length == 0 ? string.Empty : string.Join(" ", additionalData));

            if (separator)
            {
                message.Append(new string('-', System.Math.Max(0, 125 - message.Length)));
            }

            for (int i = 0; i < postSpace; i++)
            {
                message.AppendLine();
            }

            string logId = LogHelper.LogInfo(actionToLog, message.ToString(), string.Empty, LogCategories.Client);

            return logId;
        }
    }
}

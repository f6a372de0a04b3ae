using System;
using Privifen.CommLib;

namespace Privifen.Sports.DataMonitoringLibrary
{
    /// <summary>
    /// A port the monitoring tabs watch: its stream, the ERTD protocol over it, and the DID laid
    /// over its real-time data.
    /// </summary>
    public class PortInfo
    {
        public PortInfo(CommStreamBase port)
        {
            Port = port;
            ErtdProtocolProcessor = new ErtdProtocol(port);
        }

        public CommStreamBase Port { get; }

        public IErtdProtocol ErtdProtocolProcessor { get; }

        public Uri DidPath { get; set; }
    }

    /// <summary>
    /// A file in a selection list, shown by its name.
    /// </summary>
    public class FileBindingElement
    {
        public FileBindingElement(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }

        public override string ToString() => System.IO.Path.GetFileName(FilePath);
    }

    public static class StringBuilderExtensions
    {
        /// <summary>
        /// Appends the text; when the builder would outgrow its capacity, the oldest text is
        /// dropped first so that only the last minLength characters remain.
        /// </summary>
        public static void AppendVerifyLength(this System.Text.StringBuilder builder, string text, int minLength)
        {
            if (builder.Length + text.Length > builder.Capacity && builder.Length > minLength)
            {
                builder.Remove(0, builder.Length - minLength);
            }
            builder.Append(text);
        }
    }
}

namespace Privifen.CommLib.Kstats
{
    /// <summary>
    /// Kstat command arguments
    /// </summary>
    public class KstatCmdArgs
    {
        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        /// <value>
        /// The code.
        /// </value>
        public byte Code { get; set; }

        /// <summary>
        /// Gets or sets the command.
        /// </summary>
        /// <value>
        /// The command.
        /// </value>
        public string Command { get; set; } = string.Empty;
    }
}

namespace Privifen.CommLib.Kstats
{
    /// <summary>
    /// Kstat value arguments
    /// </summary>
    public class KstatValueArgs
    {
        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        public byte Code { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public int Value { get; set; }
    }

    /// <summary>
    /// Kstat player value arguments
    /// </summary>
    public class KstatPlayerValueArgs : KstatValueArgs
    {
        /// <summary>
        /// Gets or sets the player (1 based).
        /// </summary>
        public int Player { get; set; }
    }

    /// <summary>
    /// Kstat player name arguments
    /// </summary>
    public class KstatPlayerNameArgs
    {
        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        public byte Code { get; set; }

        /// <summary>
        /// Gets or sets the player (1 based).
        /// </summary>
        public int Player { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; } = string.Empty;
    }

    /// <summary>
    /// Kstat possession arrow arguments
    /// </summary>
    public class KstatPossessionArgs
    {
        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        public byte Code { get; set; }

        /// <summary>
        /// Gets or sets the arrow.
        /// </summary>
        public PossessionArrow Value { get; set; }
    }
}

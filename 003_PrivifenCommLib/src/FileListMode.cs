namespace Privifen.CommLib
{
    /// <summary>
    /// Describes the file list mode in which the display is executing.
    /// </summary>
    public enum FileListMode
    {
        /// <summary>
        /// List just the library names
        /// </summary>
        Libraries = 0,

        /// <summary>
        /// Lists the file names only. Values are explicit, so reordering members does not change
        /// their numbers.
        /// </summary>
        Files = 1,

        /// <summary>
        /// List the library names in date/time/size format
        /// </summary>
        Libraries_DTS = 10,

        /// <summary>
        /// List the files names in date/time/size format
        /// </summary>
        Files_DateTimeSize = 11,

        /// <summary>
        /// List the file names plus frame count in DTS format
        /// </summary>
        Files_DateTimeSize_Frames = 21
    }
}

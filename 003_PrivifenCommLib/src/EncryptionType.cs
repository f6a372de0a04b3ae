namespace Privifen.CommLib
{
    /// <summary>
    /// Types of encryption, conditionally supported in <see cref="Privifen.Net.RecData"/>.
    /// </summary>
    public enum EncryptionType
    {
        /// <summary>
        /// No encryption
        /// </summary>
        None = 0,
        /// <summary>
        /// Deflate compression
        /// </summary>
        Deflate = 1,
        /// <summary>
        /// AES encryption
        /// </summary>
        Aes = 2,
        /// <summary>
        /// AES encryption followed by Deflate compression
        /// </summary>
        AesDeflate = 3
    }
}

/*
 * Serializable key-file record: the RSA-wrapped session key, the shared AES IV, the encrypted key
 * table and CurrentTxKeyVersion.
 */
using System;

namespace Privifen.CommLib
{
    [Serializable]
    public class EncryptionKeyDTO
    {
        public byte[] EncryptedSessionKey { get; set; }
        public byte[] InitializationVector { get; set; }
        public EncryptionKeyItem[] EncryptedKeyTable { get; set; }
        public int CurrentTxKeyVersion { get; set; }
    }
}

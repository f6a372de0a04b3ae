/*
 * Serializable key-table entry. Its Key holds encrypted or plain bytes, depending on which
 * EncryptionKeyFile method produced it.
 */
using System;

namespace Privifen.CommLib
{
    [Serializable]
    public class EncryptionKeyItem
    {
        public int KeyVersion { get; set; }
        public byte[] Key { get; set; }

        public override string ToString()
        {
            return string.Format("{0} {1}", KeyVersion, Convert.ToBase64String(Key));
        }
    }
}

/*
 * Builds and reads the encrypted key file. CreateKeyFileData makes a fresh 32-byte AES session key
 * and wraps it with the RSA public key. It encrypts every table entry with that session key and a
 * single random IV, then serializes the EncryptionKeyDTO with BinaryFormatter. LoadKeyFileData
 * reverses these steps with the matching private key and a binder that limits which types can be
 * deserialized.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

namespace Privifen.CommLib
{
    public static class EncryptionKeyFile
    {
        public static byte[] CreateKeyFileData(IReadOnlyList<EncryptionKeyItem> EncryptedKeyTable, int CurrentTxKeyVersion, RSAParameters publicKey)
        {
            var plainSessionKey = Encryption.GenerateRandomNumber(Encryption.AES256KeySize);
            // The IV is stored only once and used for every table entry, so LoadKeyFileData needs
            // just this one value to decrypt them all.
            var data = new EncryptionKeyDTO { EncryptedSessionKey = Encryption.RSAEncryptData(plainSessionKey, publicKey), InitializationVector = Encryption.GenerateRandomNumber(Encryption.AESIVSize), CurrentTxKeyVersion = CurrentTxKeyVersion };

            var newEncryptedKeyTable = new List<EncryptionKeyItem>();
            foreach (var item in EncryptedKeyTable)
            {
                // Each entry is copied into a new item, so the caller's table keeps its plain
                // keys. An empty table gives an empty array.
                newEncryptedKeyTable.Add(new EncryptionKeyItem { KeyVersion = item.KeyVersion, Key = Encryption.AESEncrypt(item.Key, plainSessionKey, data.InitializationVector) });
            }
            data.EncryptedKeyTable = newEncryptedKeyTable.ToArray();

            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, data);

                return stream.ToArray();
            }
        }

        public static EncryptionKeyDTO LoadKeyFileData(byte[] data, RSAParameters privateKey)
        {
            using (var stream = new MemoryStream(data))
            {
                var formatter = new BinaryFormatter { Binder = new KeyFileBinder() };
                var dto = formatter.Deserialize(stream) as EncryptionKeyDTO;
                // The decrypted session key overwrites EncryptedSessionKey, so the returned DTO
                // holds the plain key in that property.
                dto.EncryptedSessionKey = Encryption.RSADecryptData(dto.EncryptedSessionKey, privateKey);

                foreach (var item in dto.EncryptedKeyTable)
                {
                    // Each item's Key is replaced in place with its plaintext, using the session
                    // key and shared IV restored above.
                    item.Key = Encryption.AESDecrypt(item.Key, dto.EncryptedSessionKey, dto.InitializationVector);
                }

                return dto;
            }
        }

        /// <summary>
        /// Only allows the key file types to be deserialized.
        /// </summary>
        private sealed class KeyFileBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Types are matched by full name only; assemblyName is ignored.
                if (typeName == typeof(EncryptionKeyDTO).FullName)
                {
                    return typeof(EncryptionKeyDTO);
                }
                if (typeName == typeof(EncryptionKeyItem).FullName)
                {
                    return typeof(EncryptionKeyItem);
                }
                if (typeName == typeof(EncryptionKeyItem[]).FullName)
                {
                    return typeof(EncryptionKeyItem[]);
                }

                throw new SerializationException("Unexpected type in key file: " + typeName);
            }
        }
    }
}

/*
 * Wraps the .NET symmetric and RSA providers in byte-array helpers. Each of the six symmetric
 * methods follows the same steps: it checks the key and IV lengths against the constants, sets up
 * a new provider for CBC with PKCS7 padding, writes the whole input through a CryptoStream into a
 * MemoryStream, and returns that buffer. Output from an encrypt method only decrypts with the
 * decrypt method of the same algorithm, key and IV. The RSA methods take keys either as
 * RSAParameters exported from an in-memory pair, or as the name of a machine-level key container,
 * which must be created before it is used and can later be deleted.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Privifen.CommLib
{
    public static class Encryption
    {
        /// <summary>
        /// Key and IV sizes are in bytes; only RSAKeySize2048 is in bits.
        /// </summary>
        public const int DESKeySize = 8;
        /// <summary>
        /// A 16-byte key gives two-key Triple DES and a 24-byte key gives three-key; both use the
        /// 8-byte DESIVSize.
        /// </summary>
        public const int TrippleDES2KeysSize = 16;
        public const int TrippleDES3KeysSize = 24;
        public const int DESIVSize = 8;
        public const int AES128KeySize = 16;
        public const int AES192KeySize = 24;
        public const int AES256KeySize = 32;
        /// <summary>
        /// AES takes a 16-byte IV, equal to its block size, for all three key sizes.
        /// </summary>
        public const int AESIVSize = 16;
        public const int RSAKeySize2048 = 2048;

        /// <summary>
        /// Fills a new array of the requested length from the cryptographic random generator; a
        /// length of 0 returns an empty array, and a negative length throws OverflowException when
        /// the array is allocated.
        /// </summary>
        public static byte[] GenerateRandomNumber(int length)
        {
            using (var randomNumberGenerator = new RNGCryptoServiceProvider())
            {
                var randomNumber = new byte[length];
                randomNumberGenerator.GetBytes(randomNumber);

                return randomNumber;
            }
        }

        public static byte[] DESEncrypt(byte[] data, byte[] key, byte[] iv)
        {
            if (key.Length != DESKeySize) { throw new ArgumentException("Invalid key length", nameof(key)); }
            if (iv.Length != DESIVSize) { throw new ArgumentException("Invalid iv length", nameof(iv)); }

            using (var provider = new DESCryptoServiceProvider())
            {
                // Mode and padding are set here and again in DESDecrypt, so the two methods always
                // agree on the format.
                provider.Mode = CipherMode.CBC;
                provider.Padding = PaddingMode.PKCS7;
                provider.Key = key;
                provider.IV = iv;

                using (var stream = new MemoryStream())
                {
                    var cryptoStream = new CryptoStream(stream, provider.CreateEncryptor(), CryptoStreamMode.Write);
                    cryptoStream.Write(data, 0, data.Length);
                    // FlushFinalBlock pads and writes the last block; without it ToArray would
                    // return the data without that block. PKCS7 always adds padding, so 5 input
                    // bytes give 8 output bytes and 8 give 16.
                    cryptoStream.FlushFinalBlock();
                    return stream.ToArray();
                }
            }
        }

        public static byte[] DESDecrypt(byte[] data, byte[] key, byte[] iv)
        {
            if (key.Length != DESKeySize) { throw new ArgumentException("Invalid key length", nameof(key)); }
            if (iv.Length != DESIVSize) { throw new ArgumentException("Invalid iv length", nameof(iv)); }

            using (var provider = new DESCryptoServiceProvider())
            {
                provider.Mode = CipherMode.CBC;
                provider.Padding = PaddingMode.PKCS7;
                provider.Key = key;
                provider.IV = iv;

                using (var stream = new MemoryStream())
                {
                    var cryptoStream = new CryptoStream(stream, provider.CreateDecryptor(), CryptoStreamMode.Write);
                    cryptoStream.Write(data, 0, data.Length);
                    // On this path FlushFinalBlock strips the padding and throws
                    // CryptographicException when the padding is invalid, as usually happens with
                    // a wrong key or IV.
                    cryptoStream.FlushFinalBlock();
                    return stream.ToArray();
                }
            }
        }

        public static byte[] TrippleDESEncrypt(byte[] data, byte[] key, byte[] iv)
        {
            // Both key sizes are accepted; with a 16-byte key the provider reuses the first 8
            // bytes as the third key.
            if (key.Length != TrippleDES2KeysSize && key.Length != TrippleDES3KeysSize) { throw new ArgumentException("Invalid key length", nameof(key)); }
            if (iv.Length != DESIVSize) { throw new ArgumentException("Invalid iv length", nameof(iv)); }

            using (var provider = new TripleDESCryptoServiceProvider())
            {
                provider.Mode = CipherMode.CBC;
                provider.Padding = PaddingMode.PKCS7;
                provider.Key = key;
                provider.IV = iv;

                using (var stream = new MemoryStream())
                {
                    var cryptoStream = new CryptoStream(stream, provider.CreateEncryptor(), CryptoStreamMode.Write);
                    cryptoStream.Write(data, 0, data.Length);
                    cryptoStream.FlushFinalBlock();
                    return stream.ToArray();
                }
            }
        }

        public static byte[] TrippleDESDecrypt(byte[] data, byte[] key, byte[] iv)
        {
            if (key.Length != TrippleDES2KeysSize && key.Length != TrippleDES3KeysSize) { throw new ArgumentException("Invalid key length", nameof(key)); }
            if (iv.Length != DESIVSize) { throw new ArgumentException("Invalid iv length", nameof(iv)); }

            using (var provider = new TripleDESCryptoServiceProvider())
            {
                provider.Mode = CipherMode.CBC;
                provider.Padding = PaddingMode.PKCS7;
                provider.Key = key;
                provider.IV = iv;

                using (var stream = new MemoryStream())
                {
                    var cryptoStream = new CryptoStream(stream, provider.CreateDecryptor(), CryptoStreamMode.Write);
                    cryptoStream.Write(data, 0, data.Length);
                    cryptoStream.FlushFinalBlock();
                    return stream.ToArray();
                }
            }
        }

        public static byte[] AESEncrypt(byte[] data, byte[] key, byte[] iv)
        {
            if (key.Length != AES128KeySize && key.Length != AES192KeySize && key.Length != AES256KeySize) { throw new ArgumentException("Invalid key length", nameof(key)); }
            if (iv.Length != AESIVSize) { throw new ArgumentException("Invalid iv length", nameof(iv)); }

            using (var provider = new AesCryptoServiceProvider())
            {
                provider.Mode = CipherMode.CBC;
                provider.Padding = PaddingMode.PKCS7;
                provider.Key = key;
                provider.IV = iv;

                using (var stream = new MemoryStream())
                {
                    var cryptoStream = new CryptoStream(stream, provider.CreateEncryptor(), CryptoStreamMode.Write);
                    cryptoStream.Write(data, 0, data.Length);
                    // The output is the input rounded up to the next multiple of 16, plus one full
                    // block when the input is already aligned; for example, a 32-byte key becomes
                    // 48 bytes.
                    cryptoStream.FlushFinalBlock();
                    return stream.ToArray();
                }
            }
        }

        public static byte[] AESDecrypt(byte[] data, byte[] key, byte[] iv)
        {
            if (key.Length != AES128KeySize && key.Length != AES192KeySize && key.Length != AES256KeySize) { throw new ArgumentException("Invalid key length", nameof(key)); }
            if (iv.Length != AESIVSize) { throw new ArgumentException("Invalid iv length", nameof(iv)); }

            using (var provider = new AesCryptoServiceProvider())
            {
                provider.Mode = CipherMode.CBC;
                provider.Padding = PaddingMode.PKCS7;
                provider.Key = key;
                provider.IV = iv;

                using (var stream = new MemoryStream())
                {
                    var cryptoStream = new CryptoStream(stream, provider.CreateDecryptor(), CryptoStreamMode.Write);
                    cryptoStream.Write(data, 0, data.Length);
                    // If data, key or IV do not match what AESEncrypt used, the padding check here
                    // usually fails and throws CryptographicException.
                    cryptoStream.FlushFinalBlock();
                    return stream.ToArray();
                }
            }
        }

        public static void RSACreatNewKeyPair(out RSAParameters privateKey, out RSAParameters publicKey)
        {
            // With PersistKeyInCsp set to false, the generated 2048-bit pair is not kept in any
            // key store after disposal. The private export also contains the public values.
            using (var provider = new RSACryptoServiceProvider(RSAKeySize2048) { PersistKeyInCsp = false })
            {
                publicKey = provider.ExportParameters(false);
                privateKey = provider.ExportParameters(true);
            }
        }

        public static void RSACreatNewKeyWithCsp(string keyContainerName)
        {
            // Opens the named container in the machine store with provider type 1 and the named
            // provider, and generates a key there if the container has none.
            var cspParams = new CspParameters(1) { KeyContainerName = keyContainerName, Flags = CspProviderFlags.UseMachineKeyStore, ProviderName = "Microsoft Strong Cryptographic Provider" };

            // The empty using body is enough, because constructing the provider with
            // PersistKeyInCsp true stores the key, and disposing it keeps the key.
            using (var provider = new RSACryptoServiceProvider(cspParams) { PersistKeyInCsp = true }) { }
        }

        public static void RSADeleteKeyInCsp(string keyContainerName)
        {
            var cspParams = new CspParameters { KeyContainerName = keyContainerName, Flags = CspProviderFlags.UseMachineKeyStore };

            // Setting PersistKeyInCsp to false before Clear makes Clear remove the key from the
            // container. A container that did not exist is first created and then removed.
            using (var provider = new RSACryptoServiceProvider(cspParams) { PersistKeyInCsp = false })
            {
                provider.Clear();
            }
        }

        public static byte[] RSAEncryptData(byte[] data, RSAParameters publicKey)
        {
            using (var provider = new RSACryptoServiceProvider(RSAKeySize2048))
            {
                provider.ImportParameters(publicKey);
                // The false argument selects PKCS#1 v1.5 padding. For a 2048-bit key this limits
                // the input to 245 bytes and gives a 256-byte output; a 32-byte session key, for
                // example, becomes 256 bytes.
                return provider.Encrypt(data, false);
            }
        }

        /// <summary>
        /// Uses the key in the named machine-level container that RSACreatNewKeyWithCsp made.
        /// </summary>
        public static byte[] RSAEncryptData(byte[] data, string keyContainerName)
        {
            var cspParams = new CspParameters { KeyContainerName = keyContainerName, Flags = CspProviderFlags.UseMachineKeyStore };

            // The size argument does not replace a key the container already holds, so encryption
            // uses the stored key.
            using (var provider = new RSACryptoServiceProvider(RSAKeySize2048, cspParams))
            {
                return provider.Encrypt(data, false);
            }
        }

        public static byte[] RSADecryptData(byte[] cipherData, RSAParameters privateKey)
        {
            using (var provider = new RSACryptoServiceProvider(RSAKeySize2048))
            {
                provider.ImportParameters(privateKey);
                // The padding flag must match RSAEncryptData. A private key that does not belong
                // to the public key used for encryption makes Decrypt throw
                // CryptographicException.
                return provider.Decrypt(cipherData, false);
            }
        }

        public static byte[] RSADecryptData(byte[] cipherData, string keyContainerName)
        {
            var cspParams = new CspParameters { KeyContainerName = keyContainerName, Flags = CspProviderFlags.UseMachineKeyStore };

            using (var provider = new RSACryptoServiceProvider(RSAKeySize2048, cspParams))
            {
                // Decrypts with the private key stored in the container, so that container must
                // still hold the key the data was encrypted with.
                return provider.Decrypt(cipherData, false);
            }
        }
    }
}

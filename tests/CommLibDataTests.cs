/*
 * Round-trips CommLib data: AES, DES and triple DES with random keys, RSA through a named key
 * container and through a key file, the stats interface INI, the tab-separated roster file and a
 * loopback GPIO port. The file tests write to temp files and delete them on their last line, so a
 * failed assertion leaves the file behind.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Privifen.CommLib;
using Privifen.CommLib.GPIO;
using Privifen.CommLib.INI;
using Privifen.CommLib.StatsInterface;
using Privifen.Stubs;
using Xunit;

namespace Privifen.Tests
{
    public class CommLibDataTests
    {
        [Fact]
        public void SymmetricCiphersRoundTrip()
        {
            byte[] data = Encoding.ASCII.GetBytes("HOME 12 GUEST 7");
            // Key and IV sizes: AES takes a 32-byte key with a 16-byte IV, DES 8 and 8, and triple
            // DES a 24-byte key that reuses the DES IV.
            byte[] aesKey = Encryption.GenerateRandomNumber(32), aesIv = Encryption.GenerateRandomNumber(16);
            Assert.Equal(data, Encryption.AESDecrypt(Encryption.AESEncrypt(data, aesKey, aesIv), aesKey, aesIv));
            byte[] desKey = Encryption.GenerateRandomNumber(8), desIv = Encryption.GenerateRandomNumber(8);
            Assert.Equal(data, Encryption.DESDecrypt(Encryption.DESEncrypt(data, desKey, desIv), desKey, desIv));
            byte[] tripleKey = Encryption.GenerateRandomNumber(24);
            Assert.Equal(data, Encryption.TrippleDESDecrypt(Encryption.TrippleDESEncrypt(data, tripleKey, desIv), tripleKey, desIv));
            // The ciphertext must differ from the plain bytes.
            Assert.NotEqual(data, Encryption.AESEncrypt(data, aesKey, aesIv));
        }

        [Fact]
        public void RsaContainerKeyEncryptsAndDecrypts()
        {
            // A fresh container name per run keeps runs from sharing a key; the finally block
            // deletes it.
            string container = "PrivifenTest" + Guid.NewGuid().ToString("N");
            Encryption.RSACreatNewKeyWithCsp(container);
            try
            {
                byte[] cipher = Encryption.RSAEncryptData(new byte[] { 1, 2, 3 }, container);
                Assert.Equal(new byte[] { 1, 2, 3 }, Encryption.RSADecryptData(cipher, container));
            }
            finally
            {
                Encryption.RSADeleteKeyInCsp(container);
            }
        }

        [Fact]
        public void KeyFileRoundTrip()
        {
            // The key file is written with the public key and read back with the private one; key
            // version 3 and the key bytes must survive.
            Encryption.RSACreatNewKeyPair(out RSAParameters privateKey, out RSAParameters publicKey);
            var keys = new[] { new EncryptionKeyItem { KeyVersion = 3, Key = Encryption.GenerateRandomNumber(32) } };

            var file = EncryptionKeyFile.LoadKeyFileData(EncryptionKeyFile.CreateKeyFileData(keys, 3, publicKey), privateKey);
            Assert.Equal(3, file.CurrentTxKeyVersion);
            Assert.Equal(keys[0].Key, file.EncryptedKeyTable.Single().Key);
        }

        [Fact]
        public void StatsInterfaceSavesAndLoads()
        {
            string path = Path.GetTempFileName();
            // The second field is optional so that the flag can be checked after reloading.
            var stats = new StatsInterfaceIni
            {
                Formats = new[] { new SII_Format { Name = "Score", Fields = new[] { new SII_Format_Field { Name = "Home" }, new SII_Format_Field { Name = "Period", Optional = true } } } },
                FieldParams = new[] { new SII_FieldParam { FieldIdentifier = "H", ControlSize = 3, ControlText = "Home", MaxFieldLength = 3 } },
            };
            // Set after construction; 900 must survive the save and the load.
            stats.Configuration.RequestCommand = 900;
            stats.Save(new IniFile(path));

            // Built from the file and then loaded from it again.
            var back = new StatsInterfaceIni(new IniFile(path));
            back.Load(new IniFile(path));
            Assert.Equal(900, back.Configuration.RequestCommand);
            Assert.Equal(new[] { "Home", "Period" }, back.Formats.Single().Fields.Select(f => f.Name));
            Assert.True(back.Formats.Single().Fields[1].Optional);
            Assert.Equal("Home", back.FieldParams.Single().ControlText);
            File.Delete(path);
        }

        [Fact]
        public void RosterKeepsItsFirstPlayer()
        {
            string path = Path.GetTempFileName();
            // The blank line is skipped, and "99\tSanchez", which has no position, still counts,
            // giving three players.
            File.WriteAllLines(path, new[] { "1\tBryant\tQB", "2\tSalazar\tRB", "", "99\tSanchez" });
            var roster = new RosterFile();
            Assert.True(roster.Load(path));
            Assert.Equal(new[] { "Bryant", "Salazar", "Sanchez" }, roster.Roster.Select(p => p.LastName));
            Assert.Equal("QB", roster.Roster[0].Position);
            // For an empty file, Load returns false.
            File.WriteAllText(path, "");
            Assert.False(new RosterFile().Load(path));
            File.Delete(path);
        }

        [Fact]
        public void GpioOutputsDriveInputs()
        {
            // Two lines. Each output drives the input with the same index.
            var port = new LoopbackGpioPort(2);
            var triggered = 0;
            port.Inputs[0].Triggered += (s, e) => triggered++;
            port.Open();

            port.Outputs[0].CurrentState = GpiState.Set;
            // Setting Set twice triggers once, because only a change raises Triggered.
            port.Outputs[0].CurrentState = GpiState.Set;
            // Output 1 is set only so that input 1, which has no handler, can be checked below.
            port.Outputs[1].CurrentState = GpiState.Set;
            Assert.Equal(GpiState.Set, port.Inputs[0].CurrentState);
            Assert.Equal(1, triggered);
            // An input no one listens to still keeps its state.
            Assert.Equal(GpiState.Set, port.Inputs[1].CurrentState);
        }
    }
}

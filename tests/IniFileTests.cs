/*
 * Tests round trips through INI files in temp paths. One saves an ITF_Reader and reads its
 * description and fields back; the other checks IniFile defaults for missing keys and values
 * written under the default or a named section.
 */
using System.IO;
using Privifen.CommLib.INI;
using Privifen.CommLib.ITF;
using Xunit;

namespace Privifen.Tests
{
    public class IniFileTests
    {
        [Fact]
        public void ItfSavedThroughIniFileReadsBack()
        {
            string path = Path.GetTempFileName();
            var itf = new ITF_Reader { Description = "Clock" };
            itf.AddRange(new[] { new ITF_Item("Min", 0, 2, "R", "12"), new ITF_Item("Sec", 0, 2, "L", "34") });
            itf.Save(path);

            var back = new ITF_Reader(path);
            Assert.Equal("Clock", back.Description);
            Assert.Equal(new[] { "Min", "Sec" }, back.GetNameList());
            Assert.Equal(2, back.Find("Sec").Offset);
            Assert.Equal("R", back.Find("Min").Justify);
            // The saved text itself must hold a "[Field2]" section header, besides the values
            // reading back.
            Assert.Contains("[Field2]", File.ReadAllText(path));
            File.Delete(path);
        }

        [Fact]
        public void MissingKeysGiveDefaultsAndWrittenValuesReadBack()
        {
            string path = Path.GetTempFileName();
            var ini = new IniFile(path) { Section = "A" };
            // Key "n" is not yet in the file, so the default 7 is returned.
            Assert.Equal(7, ini.ReadInteger("n", 7));
            Assert.True(ini.Write("n", 3));
            Assert.True(ini.Write("B", "s", "\"x y\""));
            // Written as section "A", key "n", read back as "a" and "N", so both lookups ignore
            // case.
            Assert.Equal(3, new IniFile(path).ReadInteger("a", "N"));
            // The value was written wrapped in double quotes and reads back without them.
            Assert.Equal("x y", ini.ReadString("B", "s"));
            File.Delete(path);
        }
    }
}

/*
 * Tests DataInterfaceDefinition loading, saving, converting a version-one file and rejecting a
 * broken one, and RtdBufBuilder built from either a saved DID or an ITF layout. SavedDid starts
 * from the LoadNewDid template, adds one result row named "Home" and saves it to a temp file,
 * which the caller must delete.
 */
using System.Data;
using System.IO;
using System.Linq;
using Privifen.CommLib.ITF;
using Privifen.Sports.Did;
using Xunit;

namespace Privifen.Tests
{
    public class DidTests
    {
        static string SavedDid()
        {
            var did = DataInterfaceDefinition.LoadNewDid();
            var results = did.Results.First();
            // Row "Home" at offset 8 with length 3, right-justified, sample "12", under the
            // template's first Results entry.
            did.Result.AddResultRow("Home", "Home score", "string", 8, 3, true, "", "R", "12", "", results);
            string path = Path.GetTempFileName();
            did.Save(path);
            return path;
        }

        [Fact]
        public void NewDidSavesAndLoadsBack()
        {
            string path = SavedDid();
            // The saved file is in the current format, not version one.
            Assert.False(DataInterfaceDefinition.IsDidVersionOne(path));

            var back = new DataInterfaceDefinition();
            back.Load(path);
            // The template holds Provider1, Query1 with one parameter, and Result1. The added row
            // follows Result1 and links to Results_Id 0.
            Assert.Equal("Provider1", back.DataSource.First()["provider"]);
            Assert.Equal("Query1", back.Query.First().name);
            Assert.Equal(new[] { "Result1", "Home" }, back.Result.Select(r => r.name));
            Assert.Equal(0, back.Result.ElementAt(1).Field<int>("Results_Id"));
            Assert.Equal(8u, back.Result.ElementAt(1).offset);
            Assert.Single(back.Query.First().GetParametersRows());
            File.Delete(path);
        }

        [Fact]
        public void VersionOneDidIsConverted()
        {
            string path = Path.GetTempFileName();
            // Version-one layout under the DidTables namespace: key/value DataSource rows, plus
            // Queries, QueryResults and QueryParams tied together by QueryName.
            File.WriteAllText(path,
                "<DidTables xmlns=\"http://tempuri.org/DidTables.xsd\">" +
                "<DataSource><Key>Provider</Key><Value>Stats</Value></DataSource>" +
                "<DataSource><Key>Description</Key><Value>Stats feed</Value></DataSource>" +
                "<Queries><QueryName>Score</QueryName><QueryText>select 1</QueryText><QueryInterval>5</QueryInterval><Dynamic>true</Dynamic><Show>true</Show></Queries>" +
                "<QueryResults><QueryName>Score</QueryName><ColumnName>Home</ColumnName><FriendlyName>Home score</FriendlyName><Offset>4</Offset><Length>-3</Length><Show>true</Show></QueryResults>" +
                "<QueryParams><QueryName>Score</QueryName><ParameterName>Game</ParameterName><Optional>true</Optional></QueryParams>" +
                "</DidTables>");
            Assert.True(DataInterfaceDefinition.IsDidVersionOne(path));

            var did = new DataInterfaceDefinition();
            did.Load(path);
            // The key "Description" becomes the lowercase column "description".
            Assert.Equal("Stats feed", did.DataSource.First()["description"]);
            // QueryInterval 5 loads as unsigned 5, and a Length of -3 loads as 3.
            Assert.Equal(5u, did.Query.First()["interval"]);
            var result = did.Result.Single();
            Assert.Equal("Home", result.name);
            Assert.Equal(3u, result.length);
            Assert.Equal("Game", did.Parameter.Single()["name"]);
            File.Delete(path);
        }

        [Fact]
        public void BadDidThrowsInvalidData()
        {
            string path = Path.GetTempFileName();
            // Truncated XML; Load must turn the failure into InvalidDataException.
            File.WriteAllText(path, "<DataInterfaceDefinition version=\"x\"><Result>");
            Assert.Throws<InvalidDataException>(() => new DataInterfaceDefinition().Load(path));
            File.Delete(path);
        }

        [Fact]
        public void RtdBufBuilderFromDidJustifiesFields()
        {
            string path = SavedDid();
            // The builder is given a path ending in .did; a .txt name throws ArgumentException
            // further down.
            File.Move(path, path + ".did");
            var builder = new RtdBufBuilder(path + ".did");
            DataUpdateArgs update = null;
            builder.UpdateDataEvent += (s, e) => update = e;

            builder.UpdateData("7", "Home");
            // Buffer size = offset 8 + length 3 = 11.
            Assert.Equal(11, builder.ItfSize);
            // "7" right-justified in 3 characters gives "  7". The update reports a start of 8,
            // and the dictionary keeps the raw value.
            Assert.Equal("  7", builder.GetData("Home"));
            Assert.Equal("  7", builder.GetUpdatedData());
            Assert.Equal(8u, update.UpdatedStart);
            Assert.Equal("7", builder.GetDataAsDictionary()["Home"]);
            File.Delete(path + ".did");
        }

        [Fact]
        public void RtdBufBuilderFromItf()
        {
            string path = Path.GetTempFileName() + ".itf";
            var itf = new ITF_Reader();
            // A has length 3 and is centred, B has length 4 and is left-justified. "x" becomes " x
            // " and "yy" becomes "yy  ", which join to " x yy  ".
            itf.AddRange(new[] { new ITF_Item("A", 3, "C", ""), new ITF_Item("B", 4, "L", "") });
            itf.Save(path);

            var builder = new RtdBufBuilder(path);
            builder.UpdateData("x", "A");
            builder.UpdateData("yy", "B");
            Assert.Equal(" x yy  ", builder.ToString());
            Assert.Throws<System.ArgumentException>(() => builder.Load("a.txt"));
            File.Delete(path);
        }
    }
}

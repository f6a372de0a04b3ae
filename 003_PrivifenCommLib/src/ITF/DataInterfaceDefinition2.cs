using System.Linq;
using Privifen.Sports.Did;

namespace Privifen.CommLib.ITF
{
    /// <summary>
    /// A DID (version 2) file read as a field layout: each Result row is a field.
    /// </summary>
    public class DataInterfaceDefinition2
    {
        private readonly DataInterfaceDefinition did;

        private DataInterfaceDefinition2(DataInterfaceDefinition did)
        {
            this.did = did;
        }

        /// <summary>
        /// Loads the DID file at the path given.
        /// </summary>
        public static DataInterfaceDefinition2 Load(string path)
        {
            var did = new DataInterfaceDefinition();
            did.Load(path);
            return new DataInterfaceDefinition2(did);
        }

        /// <summary>
        /// Creates an ITF reader whose items are the DID's results, in offset order. The DID keeps
        /// the offsets, so they are taken as they stand; a result with no justification is "N".
        /// </summary>
        public ITF_Reader CreateItfReader()
        {
            var reader = new ITF_Reader();
            reader.Description = did.DataSource.Select(source => source["description"] as string).FirstOrDefault();
            reader.AddRangeRaw(did.Result.OrderBy(result => result.offset)
                .Select(result => new ITF_Item(result.name, (int)result.offset, (int)result.length,
                    result.justify.Length > 0 ? result.justify : ITF_Item.JustifyNone, result.sampleText))
                .ToArray());
            return reader;
        }
    }
}

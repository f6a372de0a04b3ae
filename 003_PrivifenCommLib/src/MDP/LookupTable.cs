/*
 * Holds a fixed, shared table of 18 entries, each pairing a Seg bit mask with a ten-byte table
 * indexed by digit 0 to 9. MdpDriverData.SetTable picks an entry by the column's FontType number.
 * It clears that entry's mask bits in a driver byte, then copies in only the masked bits of the
 * digit's table byte. Because only masked bits are taken, several entries reuse one byte table
 * with different masks, each supplying its own group of bits.
 */
namespace Privifen.CommLib.MDP
{
    public class LookupTable
    {
        /// <summary>
        /// Each table holds one byte per digit 0 to 9, indexed by the digit's value; bits outside
        /// an entry's mask are never used.
        /// </summary>
        private static readonly byte[] _tableX = new byte[] { 0x7F, 0x28, 0x2F, 0x2F, 0x78, 0x5F, 0x5F, 0x2F, 0x7F, 0x7F };
        private static readonly byte[] _tableY = new byte[] { 0x73, 0x51, 0x3D, 0x5D, 0x5F, 0x5E, 0x7E, 0x51, 0x7F, 0x5F };
        private static readonly byte[] _tableZ = new byte[] { 0x3F, 0x22, 0x3D, 0x3E, 0x22, 0x3E, 0x3F, 0x22, 0x3F, 0x22 };
        private static readonly byte[] _blStOt = new byte[] { 0x00, 0x29, 0x7B, 0x7F, 0x7F, 0x7F, 0x7F, 0x7F, 0x7F, 0x7F };
        private static readonly byte[] _fPTable = new byte[] { 0x00, 0x01, 0x03, 0x07, 0x0F, 0x1F, 0x3F, 0x7F, 0xFF, 0xFF };
        private static readonly byte[] _period = new byte[] { 0x00, 0x11, 0x63, 0x37, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F };
        private static readonly byte[] _half =  new byte[] { 0x00, 0x07, 0x38, 0x3F, 0x3F, 0x3F, 0x3F, 0x3F, 0x3F, 0x3F };
        private static readonly byte[] _qtrHlf = new byte[] { 0x00, 0x01, 0x03, 0x0B, 0x1B, 0x1B, 0x1B, 0x1B, 0x1B, 0x1B };
        private static readonly byte[] _cmplnk = new byte[] { 0x3F, 0x00, 0x3F, 0x3F, 0x00, 0x3F, 0x3F, 0x07, 0x3F, 0x07 };
        private static readonly byte[] _bin = new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09 };
        private static readonly byte[] _col1 = new byte[] { 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
        private static readonly byte[] _col2 = new byte[] { 0x00, 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
        private static readonly byte[] _col3 = new byte[] { 0x00, 0x00, 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
        /// <summary>
        /// Entry order matters because a column's FontType number selects its entry, so inserting
        /// or reordering entries changes which table existing columns use. Entries 3 to 5, 7 to 8
        /// and 11 to 13 share one table each and differ only in mask.
        /// </summary>
        private static readonly LookupTableEntry[] _table =
            new LookupTableEntry[]
                {new LookupTableEntry(Seg.SA | Seg.SB | Seg.SC | Seg.SD | Seg.SE | Seg.SF | Seg.SG, _tableX),
                    new LookupTableEntry(Seg.SA | Seg.SB | Seg.SC | Seg.SD | Seg.SE | Seg.SF | Seg.SG, _tableY),
                    new LookupTableEntry(Seg.SA | Seg.SB | Seg.SC | Seg.SD | Seg.SE | Seg.SF | Seg.SG, _tableZ),
                    new LookupTableEntry(Seg.SA | Seg.SB | Seg.SC, _blStOt),
                    new LookupTableEntry(Seg.SD | Seg.SE, _blStOt),
                    new LookupTableEntry(Seg.SF | Seg.SG, _blStOt),
                    new LookupTableEntry(Seg.SA | Seg.SB | Seg.SC | Seg.SD | Seg.SE, _fPTable),
                    new LookupTableEntry(Seg.SA | Seg.SB | Seg.SC | Seg.SD | Seg.SG, _period),
                    new LookupTableEntry(Seg.SE | Seg.SF, _period),
                    new LookupTableEntry(Seg.SA | Seg.SB | Seg.SC | Seg.SD | Seg.SE | Seg.SF, _half),
                    new LookupTableEntry(Seg.SA | Seg.SB | Seg.SD | Seg.SE, _qtrHlf),
                    new LookupTableEntry(Seg.SA | Seg.SD, _cmplnk),
                    new LookupTableEntry(Seg.SB | Seg.SE, _cmplnk),
                    new LookupTableEntry(Seg.SC | Seg.SF, _cmplnk),
                    new LookupTableEntry(Seg.SA | Seg.SB | Seg.SC | Seg.SD, _bin),
                    new LookupTableEntry(Seg.SA | Seg.SB | Seg.SC | Seg.SD | Seg.SE | Seg.SF | Seg.SG | Seg.SH, _col1),
                    new LookupTableEntry(Seg.SA | Seg.SB | Seg.SC | Seg.SD | Seg.SE | Seg.SF | Seg.SG | Seg.SH, _col2),
                    new LookupTableEntry(Seg.SA | Seg.SB | Seg.SC | Seg.SD | Seg.SE | Seg.SF | Seg.SG | Seg.SH, _col3)}
            ;

        /// <summary>
        /// Valid indexes are 0 to 17; any other index throws IndexOutOfRangeException from the
        /// array.
        /// </summary>
        public LookupTableEntry this[int index] => _table[index];

        public int Length => _table.Length;
    }

    /// <summary>
    /// Data is the array passed in, not a copy, so entries built from one table share it.
    /// </summary>
    public class LookupTableEntry
    {
        public LookupTableEntry(Seg mask, byte[] data)
        {
            Mask = mask;
            Data = data;
        }

        public Seg Mask { get; }
        public byte[] Data { get; }
    }
}

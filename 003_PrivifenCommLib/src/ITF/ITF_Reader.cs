using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using Privifen.CommLib.INI;

namespace Privifen.CommLib.ITF
{
    /// <summary>
    /// An ITF_Reader represents an ITF file and all of its items.
    /// </summary>
    public class ITF_Reader
    {
        private readonly IIniFile iniFile;
        private readonly List<ITF_Item> itemList;
        private Dictionary<string, ITF_Item> dictionary;
        private Dictionary<int, ITF_Item> itemDictionary;

        public string Description { get; set; }

        /// <summary>
        /// Gets a collection of items that make up the structure of the ITF file.
        /// </summary>
        public ReadOnlyCollection<ITF_Item> Items
        {
            get
            {
                // Each access wraps the live list in a new view. Later Add or Load calls show
                // through it, so it is not a snapshot.
                return new ReadOnlyCollection<ITF_Item>(itemList);
            }
        }

        /// <summary>
        /// Gets or sets the ITF filename.
        /// </summary>
        /// <value>The filename.</value>
        public string Filename
        {
            get
            {
                return iniFile.Filename;
            }
            private set
            {
                iniFile.Filename = value;
            }
        }

        /// <summary>
        /// Gets the number of bytes (packed width in characters) represented by this ITF file.
        /// This value depends on the last field defined in the ITF.Items (its offset + its length).
        /// </summary>
        /// <remarks>
        /// We assume that the items define the field offset, and that the last field is the largest offset, making it
        /// a safe assumption to always return offset + length of last item in Items as the ITF file size.
        /// </remarks>
        public int Size
        {
            get
            {
                int size = 0;
                // Size trusts the last item to end furthest along. With items appended by
                // AddRangeRaw out of order, this value can be too small.
                if ((Items != null) && (Items.Count > 0))
                {
                    int lastFieldIndex = Items.Count - 1;
                    // With fields of length 5 at offset 0 and length 3 at offset 5, Size is 8.
                    size = Items[lastFieldIndex].Offset + Items[lastFieldIndex].Length;
                }
                return size;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ITF_Reader" /> class.
        /// </summary>
        public ITF_Reader()
        {
            itemList = new List<ITF_Item>();
            iniFile = new INI.IniFile(string.Empty);
            dictionary = null;
        }

        public ITF_Reader(string filename) : this()
        {
            this.Load(filename);
        }

        /// <summary>
        /// Loads an ITF file and parses all its items.
        /// </summary>
        ///
        /// <param name="filename">The file path that points to the ITF to load.</param>
        public void Load(string filename)
        {
            // A file that fails partway through keeps the fields read before the failure. The
            // error is traced and then thrown to the caller.
            try
            {
                itemList.Clear();
                iniFile.Filename = filename;

                // A missing NumFields is expected to read as zero, which leaves the item list
                // empty.
                int numFields = iniFile.ReadInteger("Template", "NumFields");
                Description = iniFile.ReadString("Template", "Description");

                int nOffset = 0;
                for (int n = 0; n < numFields; n++)
                {
                    string section = string.Format("Field{0}", n + 1);
                    ITF_Item field = ITF_Item.Load(iniFile, section, nOffset);
                    // Fields are packed back to back: lengths 4, 6 and 2 give offsets 0, 4 and 10.
                    nOffset += field.Length;
                    itemList.Add(field);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning(ex.ToString());
                throw;
            }
            finally
            {
                // Both lookup caches are dropped even on failure, so the next Find rebuilds them
                // from whatever items did load.
                dictionary = null;
                itemDictionary = null;
            }
        }

        /// <summary>
        /// Saves the ITF file using current filename.
        /// </summary>
        public void Save()
        {
            // The file is deleted first so that no Field sections from an earlier, longer template
            // remain after writing fewer fields.
            File.Delete(Filename);

            //
            // Write INI header
            //
            iniFile.Write("Template", "NumFields", itemList.Count);
            iniFile.Write("Template", "Description", Description);

            for (int n = 0; n < itemList.Count; n++)
            {
                //
                // Write field structure
                //
                string section = string.Format("Field{0}", n + 1);
                // A null entry still uses up its Field number, leaving a gap where that section
                // should be.
                if (itemList[n] != null)
                {
                    itemList[n].Write(iniFile, section);
                }
            }
        }

        /// <summary>
        /// Saves the ITF file using the specified file path.
        /// </summary>
        ///
        /// <param name="filename">The file path that points to the ITF to load.</param>
        public void Save(string filename)
        {
            this.Filename = filename;
            this.Save();
        }

        private void BuildDictionary()
        {
            try
            {
                // Name lookup ignores case. When two items share a name, only the first one is
                // kept.
                dictionary = new Dictionary<string, ITF_Item>(itemList.Count, StringComparer.OrdinalIgnoreCase);
                itemDictionary = new Dictionary<int, ITF_Item>(itemList.Count);

                foreach (ITF_Item item in itemList)
                {
                    string itemName = item.Name;
                    if (!dictionary.ContainsKey(itemName))
                    {
                        dictionary.Add(itemName, item);
                    }
                }

                foreach (ITF_Item item in itemList)
                {
                    // The item number is the 1-based offset, not the position in the list. The
                    // field at offset 0 is item 1, and the field at offset 4 is item 5.
                    int itemNumber = item.Offset + 1;
                    if (!itemDictionary.ContainsKey(itemNumber))
                    {
                        itemDictionary.Add(itemNumber, item);
                    }
                }
            }
            catch (Exception e)
            {
                Trace.TraceError(e.ToString());
                // Only the name cache is reset here. itemDictionary may keep a partial map, and
                // Find by number will use it.
                dictionary = null;
            }
        }

        /// <summary>
        /// Finds an item by its item number.
        /// Normally finds the first instance of ITF.Items that match on item number, otherwise
        /// throw ArgumentException.
        /// </summary>
        ///
        /// <param name="itemNumber">The value used to match against a specific item to return.</param>
        public ITF_Item Find(int itemNumber)
        {
            // The caches are built lazily on first lookup. Every method that changes itemList must
            // set them back to null.
            if (this.itemDictionary == null)
            {
                this.BuildDictionary();
            }

            if (this.itemDictionary != null
                && this.itemDictionary.TryGetValue(itemNumber, out ITF_Item item))
            {
                return item;
            }

            throw new ArgumentException(string.Format("Did not find item number that matched \"{0}\"!", itemNumber));
        }

        /// <summary>
        /// Finds an item by its item number.
        /// Normally finds the first instance of ITF.Items that match on item number.
        /// </summary>
        ///
        /// <param name="itemNumber">The value used to match against a specific item to return.</param>
        ///
        /// <param name="foundItem">The found item.</param>
        public bool TryFind(int itemNumber, out ITF_Item foundItem)
        {
            if (this.itemDictionary == null)
            {
                this.BuildDictionary();
            }

            if (this.itemDictionary != null
                && this.itemDictionary.TryGetValue(itemNumber, out foundItem))
            {
                return true;
            }

            foundItem = null;
            return false;
        }

        /// <summary>
        /// Finds an item with the specified name.
        /// </summary>
        ///
        /// <param name="strName">The value used to match against a specific item to return.</param>
        public ITF_Item Find(string strName)
        {
            if (this.dictionary == null)
            {
                this.BuildDictionary();
            }

            if (this.dictionary != null
                && this.dictionary.TryGetValue(strName, out ITF_Item item))
            {
                return item;
            }

            throw new ArgumentException("Did not find field name that matched \"" + strName + "\"!");
        }

        /// <summary>
        /// Finds an item with the specified name.
        /// </summary>
        ///
        /// <param name="strName">The value used to match against a specific item to return.</param>
        ///
        /// <param name="foundItem">The found item.</param>
        public bool TryFind(string strName, out ITF_Item foundItem)
        {
            if (this.dictionary == null)
            {
                this.BuildDictionary();
            }

            if (this.dictionary != null
                && this.dictionary.TryGetValue(strName, out foundItem))
            {
                return true;
            }

            foundItem = null;
            return false;
        }

        /// <summary>
        /// Finds an item with the specified name.
        /// </summary>
        ///
        /// <param name="strTable">The data table name.</param>
        ///
        /// <param name="nRow">The row number matching the data table name to return.</param>
        /// <param name="strColumn">The column value.</param>
        public ITF_Item Find(string strTable, int nRow, string strColumn)
        {
            foreach (ITF_Item item in this.itemList)
            {
                // Name contains 4 parts: T - Table, Table name, Row #, Column name
                string[] strParts = item.Name.Split('.');
                // Matches names of the form "T.table.row.column". Convert.ToInt32 throws if the
                // row part is not numeric.
                if (strParts != null && strParts.Length == 4
                  && strParts[0].Equals("T", StringComparison.OrdinalIgnoreCase)
                  && strParts[1].Equals(strTable, StringComparison.OrdinalIgnoreCase)
                  && Convert.ToInt32(strParts[2]) == nRow
                  && strParts[3].Equals(strColumn, StringComparison.OrdinalIgnoreCase))
                {
                    return item;
                }
            }
            throw new Exception("Did not find table item that matched!");
        }

        /// <summary>
        /// Finds an item with the specified name.
        /// </summary>
        ///
        /// <param name="table">The data table name.</param>
        ///
        /// <param name="row">The row number matching the data table name to return.</param>
        ///
        /// <param name="column">The column value.</param>
        public ITF_Item Find(string table, string row, string column)
        {
            if (this.dictionary == null)
            {
                this.BuildDictionary();
            }

            if (this.dictionary != null)
            {
                // The name is assembled as "T.table.row.column" and looked up without regard to
                // case. Row "01" does not match a stored "1".
                string tableName = string.Format("T.{0}.{1}.{2}", table, row, column);
                if (this.dictionary.TryGetValue(tableName, out ITF_Item foundItem))
                {
                    return foundItem;
                }
            }
            
            throw new Exception("Did not find table item that matched!");
        }

        /// <summary>
        /// Sums the lengths of the first row of the table only. Scanning stops as soon as a
        /// different row number appears.
        /// </summary>
        public int GetTableRowSize(string strTable)
        {
            int nRowSize = 0;

            string strCurrentRow = null;
            foreach (ITF_Item Item in itemList)
            {
                // Name contains 4 parts: T - Table, Table name, Row #, Column name
                string[] strParts = Item.Name.Split('.');
                if (strParts != null && strParts.Length == 4
                  && strParts[0].Equals("T", StringComparison.OrdinalIgnoreCase)
                  && strParts[1].Equals(strTable, StringComparison.OrdinalIgnoreCase))
                {
                    if (strCurrentRow == null || strCurrentRow.Length < 1)
                    {
                        strCurrentRow = strParts[2];
                    }

                    // If we are in a new row then return the current row size.
                    if (strCurrentRow != strParts[2])
                    {
                        break;
                    }

                    nRowSize += Item.Length;
                }
            }

            return nRowSize;
        }

        /// <summary>
        /// Gets a list of all item names defined in the ITF.
        /// </summary>
        ///
        /// <returns>Returns an array of item names.</returns>
        public string[] GetNameList()
        {
            List<string> nameList = new List<string>();

            foreach (ITF_Item item in itemList)
            {
                nameList.Add(item.Name);
            }

            return nameList.ToArray();
        }

        /// <summary>
        /// Clears all defined items from the class so a new instance may be created.
        /// </summary>
        public void Clear()
        {
            itemList.Clear();
            dictionary = null;
            itemDictionary = null;
        }

        /// <summary>
        /// Adds a field with the specified name, length, justification and sample text.
        /// The offset of the item is based on the current item count.
        /// </summary>
        ///
        /// <param name="item">The item to add to the ITF_Items list.</param>
        public void Add(ITF_Item item)
        {
            int nOffset = 0;

            int index = itemList.Count - 1;
            if (index >= 0)
            {
                ITF_Item lastItem = itemList[index];
                nOffset = lastItem.Offset + lastItem.Length;
            }

            // A copy is stored with its offset recomputed, so the caller's item offset is ignored
            // and the caller's object never enters the list.
            ITF_Item fieldItem = new ITF_Item(item.Name, nOffset, item.Length, item.Justify, item.SampleText);
            itemList.Add(fieldItem);
            dictionary = null;
            itemDictionary = null;
        }

        /// <summary>
        /// Adds one or more ITF_Items and computes their offsets based on previous ITF_Items length.
        /// </summary>
        ///
        /// <param name="items">The items to add to the ITF_Items list.</param>
        public void AddRange(ITF_Item[] items)
        {
            int nOffset = 0;

            int index = itemList.Count - 1;
            if (index >= 0)
            {
                ITF_Item lastItem = itemList[index];
                nOffset = lastItem.Offset + lastItem.Length;
            }

            foreach (ITF_Item arrayItem in items)
            {
                ITF_Item fieldItem = new ITF_Item(arrayItem.Name, nOffset, arrayItem.Length, arrayItem.Justify, arrayItem.SampleText);
                itemList.Add(fieldItem);

                nOffset += arrayItem.Length;
            }

            dictionary = null;
            itemDictionary = null;
        }

        /// <summary>
        /// Appends items to the end of ITF_Items. This ASSUMES that each item's offset value
        /// follows the previous item's offset + its length.  If you need to have the
        /// ITF_Item offsets computed automatically, use AddRange above.
        /// </summary>
        ///
        /// <param name="items">The items to append to the ITF_Items list.</param>
        public void AddRangeRaw(ITF_Item[] items)
        {
            // Items are stored as given, with no offset check. Size and Find by number depend on
            // these offsets being correct.
            itemList.AddRange(items);

            dictionary = null;
            itemDictionary = null;
        }
    }
}

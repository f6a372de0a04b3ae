/*
 * Declares a contract for a text buffer laid out by an ITF file: values are read and written by
 * field name, by ITF_Item or by offset, and dirty checks take the same three forms. Loading has
 * three entry points, and the UpdatedStart, UpdatedEnd and UpdateLength properties describe a
 * changed range that ClearUpdate and ForceUpdateAll act on.
 */
using System;
using System.Collections.Generic;
using Privifen.CommLib.ITF;

namespace Privifen.CommLib.ITF
{
    public interface IRtdBufBuilder
    {
        bool CheckForDataChange { get; set; }
        ITF_Reader ItfFile { get; }
        int ItfSize { get; }
        uint UpdatedEnd { get; }
        uint UpdateLength { get; }
        uint UpdatedStart { get; }
        /// <summary>
        /// The indexer gives field access by name, alongside GetData and UpdateData.
        /// </summary>
        string this[string field] { get; set; }
        event EventHandler<DataUpdateArgs> UpdateDataEvent;

        void ClearData();

        void ClearUpdate();

        void ForceUpdateAll();

        string GetData(int offset, int length);

        string GetData(string field);

        string GetUpdatedData();

        bool IsDirty(int offset, int length);

        bool IsDirty(ITF_Item item);

        bool IsDirty(string field);

        bool IsUpdated();

        void Load(string filename);

        void LoadDid2(string did2Filename);

        void LoadItf(string itfFilename);

        /// <summary>
        /// Redeclaring ToString puts it in the contract, but object's public ToString already
        /// satisfies it, so implementers need add nothing unless they override.
        /// </summary>
        string ToString();

        /// <summary>
        /// The Try form reports success as bool and hands back the matched item through out, while
        /// UpdateData(string, string) returns the item directly.
        /// </summary>
        bool TryUpdateData(string data, string field, out ITF_Item item);

        void UpdateData(string data, ITF_Item item);

        ITF_Item UpdateData(string data, string field);

        void UpdateData(string data, uint offset);

        Dictionary<string, string> GetDataAsDictionary();
    }
}

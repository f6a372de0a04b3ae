using System;
using System.Collections.Generic;
using System.Linq;
using Privifen.CommLib.INI;

namespace Privifen.CommLib.ITF
{
    /// <summary>
    /// An item represents one element in an ITF file.
    /// An ITF file is a collection (array) of items.
    /// </summary>
    public class ITF_Item : IEquatable<ITF_Item>
    {
        /// <summary>
        /// Indication to not explicitly align the field.  Defaults to Left Justify as per specification.
        /// </summary>
        public const string JustifyNone = "N";
        /// <summary>
        /// Left justify the item within the field.
        /// </summary>
        public const string JustifyLeft = "L";
        /// <summary>
        /// Right justify the item within the field.
        /// </summary>
        public const string JustifyRight = "R";
        /// <summary>
        /// Center justify the item within the field.
        /// </summary>
        public const string JustifyCenter = "C";

        private string itemName;
        private int itemOffset;
        private int itemLength;
        private string itemJustify;
        private string itemSampleText;

        /// <summary>
        /// Gets the name associated with the current item.
        /// </summary>
        /// <value>The name of the item.</value>
        public string Name
        {
            get
            {
                return itemName;
            }
            private set
            {
                itemName = value;
            }
        }

        /// <summary>
        /// Gets the offset of the current item (value is zero based).
        /// </summary>
        /// <value>The offset of the item.</value>
        public int Offset
        {
            get
            {
                return itemOffset;
            }
            private set
            {
                itemOffset = value;
            }// offset of item in message
        }

        /// <summary>
        /// Gets the field size of the current item.
        /// </summary>
        /// <value>The length of the item.</value>
        public int Length
        {
            get
            {
                return itemLength;
            }
            private set
            {
                itemLength = value;
            }
        }

        /// <summary>
        /// Gets how the item should be justified (left, center or right).
        /// </summary>
        /// <value>The justification of the item.</value>
        /// <returns>
        /// Returns a string that represents how to justify the string: C (center), L (left) or R (right).
        /// </returns>
        public string Justify
        {
            get
            {
                return itemJustify;
            }
            private set
            {
                if (string.IsNullOrEmpty(value))
                {
                    itemJustify = JustifyNone;
                }
                else
                {
                    // Only the first character is examined, so "Right" and "R" both give
                    // JustifyRight. The match is case sensitive: "r" falls to JustifyNone.
                    switch (value.Substring(0, 1))
                    {
                        case JustifyLeft:
                            itemJustify = JustifyLeft;
                            break;

                        case JustifyCenter:
                            itemJustify = JustifyCenter;
                            break;

                        case JustifyRight:
                            itemJustify = JustifyRight;
                            break;

                        default:
                            itemJustify = JustifyNone;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the sample text defined in the ITF for this item.
        /// </summary>
        public string SampleText
        {
            get
            {
                return itemSampleText;
            }
            private set
            {
                if (string.IsNullOrEmpty(value))
                {
                    itemSampleText = string.Empty;
                }
                else if (value.Length <= 40) // The ITF spec doc says 40.
                {
                    itemSampleText = value;
                }
                else
                {
                    itemSampleText = value.Substring(0, 40);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ITF_Item" /> class.
        /// </summary>
        public ITF_Item() : this(string.Empty, 0, 0, "N", string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ITF_Item" /> class given the specified name, length, justification and sample text.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="length">The length.</param>
        /// <param name="justify">The justify.</param>
        /// <param name="sampleText">The sample text.</param>
        public ITF_Item(string name, int length, string justify, string sampleText) : this(name, 0, length, justify, sampleText)
        {
        }

        /// <summary>
        /// Assigning through the property setters applies their rules. Justify is reduced to one
        /// letter and sample text is capped at 40 characters.
        /// </summary>
        public ITF_Item(string name, int offset, int length, string justify, string sampleText)
        {
            Name = name;
            Offset = offset;
            Length = length;
            Justify = justify;
            SampleText = sampleText;
        }

        /// <summary>
        /// These loads write the backing fields directly and skip the setters. A Justify of "right"
        /// is kept as is, and sample text is not capped.
        /// </summary>
        private void Load(IIniFile iniFile, string section)
        {
            itemName = iniFile.ReadString(section, "Name");
            itemLength = iniFile.ReadInteger(section, "Length", 0);
            itemJustify = iniFile.ReadString(section, "Justify", "N");
            itemSampleText = iniFile.ReadString(section, "Sample_Text");
        }

        /// <summary>
        /// Loads an ITF item definition from an INI file.
        /// </summary>
        public static ITF_Item Load(IIniFile iniFile, string section, int offset)
        {
            // The offset comes from the caller because the file stores only lengths. Offsets are
            // rebuilt from the sum of the lengths of the earlier fields.
            ITF_Item item = new ITF_Item();
            item.Load(iniFile, section);
            item.Offset = offset;
            return item;
        }

        /// <summary>
        /// Writes this ITF item to an INI file.
        /// </summary>
        public void Write(IIniFile iniFile, string section)
        {
            iniFile.Write(section, "Name", itemName);
            iniFile.Write(section, "Length", itemLength);
            iniFile.Write(section, "Justify", itemJustify);
            iniFile.Write(section, "Sample_Text", itemSampleText);
        }

        public override string ToString()
        {
            return string.Format("{0}, {1}, {2}, {3}, {4}", Name, Offset, Length, Justify, SampleText);
        }

        /// <summary>
        /// Equality covers every field, including Offset. Two items with the same name at different
        /// positions are therefore not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            ITF_Item other = (obj as ITF_Item);
            if ((other != null)
                && object.Equals(Name, other.Name)
                && Offset == other.Offset
                && Length == other.Length
                && object.Equals(Justify, other.Justify)
                && object.Equals(this.SampleText, other.SampleText)
                )
            {
                return true;
            }
            return false;
        }

        public bool Equals(ITF_Item other)
        {
            if ((other != null)
                && EqualityComparer<string>.Default.Equals(Name, other.Name)
                && Offset == other.Offset
                && Length == other.Length
                && EqualityComparer<string>.Default.Equals(Justify, other.Justify)
                && EqualityComparer<string>.Default.Equals(SampleText, other.SampleText)
                )
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Uses the same five fields as Equals, so equal items always give equal hash codes.
            // Any field added to Equals must be added here too.
            var hashCode = -462097012;
            hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(Name);
            hashCode = (hashCode * -1521134295) + Offset.GetHashCode();
            hashCode = (hashCode * -1521134295) + Length.GetHashCode();
            hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(Justify);
            hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(SampleText);
            return hashCode;
        }

        public static bool operator ==(ITF_Item left, ITF_Item right)
        {
            // The default comparer handles nulls: two null operands are equal, and a single null
            // is unequal without calling Equals on null.
            return EqualityComparer<ITF_Item>.Default.Equals(left, right);
        }

        public static bool operator !=(ITF_Item left, ITF_Item right)
        {
            return !(left == right);
        }
    }
}

/*
 * Holds one entry of a Block in one of five forms chosen by the constructor: a named scalar, a
 * nested block, a named string dictionary, a named list of blocks or a named list of primitives.
 * AppendBlockItemString tests the form fields in that fixed order and writes the matching text.
 * GetPrimitiveString formats every scalar and primitive-list element, quoting and escaping
 * anything that is not a bool or one of the listed number types.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Melmedex.Prireza.CoreDotNet.IO
{
    public class BlockItem
    {
        #region Private Member Vars
        private string _name;
        private object _val;
        private Block _block;
        private string _dictName;
        private Dictionary<string, string> _dict;
        /// <summary>
        /// Shared by both list forms; whichever list field is non-null decides how the item
        /// renders.
        /// </summary>
        private string _listName;
        private IEnumerable<Block> _blockList;
        private IEnumerable<object> _primitiveList;
        #endregion
        #region Constructor(s)
        public BlockItem(string name, object val)
        {
            _name = name;
            _val = val;
        }

        /// <summary>
        /// A null block leaves every form field null, so rendering falls through to the scalar
        /// branch and logs a null-value warning.
        /// </summary>
        public BlockItem(Block block)
        {
            _block = block;
        }

        public BlockItem(string dictionaryName, Dictionary<string, string> dict)
        {
            _dictName = dictionaryName;
            _dict = dict;
        }


        public BlockItem(string listName, IEnumerable<Block> blocks)
        {
            _listName = listName;
            _blockList = blocks;
        }

        public BlockItem(string listName, IEnumerable<object> primitiveList)
        {
            _listName = listName;
            _primitiveList = primitiveList;
        }
        #endregion
        #region Functions
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            this.AppendBlockItemString(builder, 0);
            return builder.ToString();
        }

        public void AppendBlockItemString(StringBuilder builder, int indentLevel)
        {
            if (_block != null)
            {
                _block.ToBlockString(builder, indentLevel);
            }
            else if (_dict != null)
            {
                string indentString = Block.GetIndentString(indentLevel);
                // Dictionary
                string[] entries = new string[_dict.Count];
                int i = 0;
                foreach (KeyValuePair<string, string> kvp in _dict)
                {
                    // Only single quotes are backslash-escaped here, so key it's becomes 'it\'s';
                    // entries follow the dictionary's enumeration order.
                    entries[i++] = string.Format("'{0}'='{1}'", kvp.Key.Replace("'", "\\'"), kvp.Value.Replace("'", "\\'"));
                }

                // Renders as name('k1'='v1','k2'='v2') on one line; an empty dictionary gives
                // name().
                builder.Append(indentString).Append(_dictName).Append("(").Append(string.Join(",", entries)).AppendLine(")");
            }
            else if (_blockList != null)
            {
                string indentString = Block.GetIndentString(indentLevel);
                // Wraps the blocks in a $begin/$end pair named after the list, with each block one
                // level deeper; an empty list yields just those two lines.
                builder.AppendLine(indentString + "$begin '" + _listName + "'");
                foreach (Block block in _blockList)
                {
                    block.ToBlockString(builder, indentLevel + 1);
                }
                builder.AppendLine(indentString + "$end '" + _listName + "'");
            }
            else if (_primitiveList != null)
            {
                string indentString = Block.GetIndentString(indentLevel);
                // simple primitive list

                builder.Append(indentString).Append(_listName).Append("(");
                // Commas go only between elements, so items "a" and 3 give name('a',3), and an
                // empty list gives name().
                bool first = true;
                foreach (object item in _primitiveList)
                {
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        builder.Append(",");
                    }
                    builder.Append(GetPrimitiveString(item));
                }
                builder.AppendLine(")");
            }
            else
            {
                string indentString = Block.GetIndentString(indentLevel);
                // A null value is logged as a warning and then written as the empty quoted string
                // ''.
                if (_val == null)
                {
                    Services.Logger.LogWarning("BlockItem named " + _name + " has null value. Treating as empty string\n", "AppendBlockItemString");
                }
                DoAppendPrimitiveValue(builder, indentString, _name, (_val == null) ? "" : _val);
            }
        }

        private static void
            DoAppendPrimitiveValue(StringBuilder builder, string indentString, string name, object value)
        {
            // Writes name=value on its own line, for example Count=3 or Title='Main'.
            builder.AppendLine(indentString + name + "=" + GetPrimitiveString(value));
        }

        private static string GetPrimitiveString(object primitive)
        {
            // Dispatch is on the exact runtime type, so a boxed enum is not treated as a number
            // and ends up quoted.
            Type t = primitive.GetType();
            if (t == typeof(Boolean))
            {
                // Written in lowercase, unlike Boolean.ToString, which yields True or False.
                if ((Boolean)primitive)
                {
                    return "true";
                }
                else
                {
                    return "false";
                }
            }
            else if (t == typeof(Int32) ||
                    t == typeof(Int16) ||
                    t == typeof(UInt32) ||
                    t == typeof(Int64) ||
                    t == typeof(Double) ||
                    t == typeof(float) ||
                    t == typeof(System.Decimal) ||
                    t == typeof(System.UInt64))
            {
                // Numbers are written without quotes; Byte and other types not listed fall through
                // to the quoted-string path.
                return Util.GlobalizationUtil.ConvertObjectToStringIC(primitive);
            }
            else
            {
                // Assume a string represented by the next token
                string retString = Util.GlobalizationUtil.ConvertObjectToStringIC(primitive);
                // Text already wrapped in the verbatim markers, as
                // BlockUtil.ModifyStrWith_LF_toVerbatimStr produces, is emitted without quotes or
                // escaping.
                if (retString.StartsWith("$begin_cdata$") && retString.EndsWith("$end_cdata$"))
                {
                    return retString; // no additional custom line end handling 
                }
                // Backslashes are doubled before quotes are escaped, because the reverse order
                // would double the backslash added for each quote; for example, a'b\c becomes
                // 'a\'b\\c'.
                retString = retString.Replace("\\", "\\\\");
                retString = retString.Replace("'", "\\'");
                return "'" + retString + "'";
            }
        }
        #endregion
    }
}

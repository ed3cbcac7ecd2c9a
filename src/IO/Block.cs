/*
 * Builds a named tree of entries and renders it as tab-indented text, each block framed by $begin
 * 'name' and $end 'name' lines. The Add methods wrap values, dictionaries, block lists and
 * primitive lists in BlockItem objects kept in insertion order. ToString or ToBlockString then
 * walks those items, each rendering itself one tab deeper and recursing into nested blocks.
 */
using Melmedex.Prireza.CoreDotNet.Util;
using System;
using System.Collections.Generic;
using System.Text;

namespace Melmedex.Prireza.CoreDotNet.IO
{
    public abstract class Block
    {
        #region Static Functions
        /// <summary>
        /// One tab per level, so level 2 gives two tabs; a negative level makes the string
        /// constructor throw.
        /// </summary>
        public static string GetIndentString(int indentLevel)
        {
            return new string('\t', indentLevel);
        }
        #endregion
        #region Private Member Vars
        private string _name;
        private List<BlockItem> _blockItemList = new List<BlockItem>();
        #endregion
        #region Constructor
        public Block(string name)
        {
            _name = name;
        }
        #endregion
        #region Properties
        public string Name
        {
            get
            {
                return _name;
            }
        }
        #endregion
        #region Functions
        /// <summary>
        /// Block values are dropped without error, and true is returned in every case, so nested
        /// blocks must be added through Add(Block).
        /// </summary>
        public bool Add(string name, object value)
        {
            if (!(value is Block))
            {
                _blockItemList.Add(new BlockItem(name, value));
            }
            return true;
        }

        public void Add(Block subBlock)
        {
            _blockItemList.Add(new BlockItem(subBlock));
        }

        /// <summary>
        /// Values are converted to strings with ConvertObjectToStringIC into a new dictionary at
        /// add time, so later changes to dict do not reach the output.
        /// </summary>
        public void AddDictionary<B>(string dictName, Dictionary<string, B> dict)
        {
            Dictionary<string, string> newDict = new Dictionary<string, string>();
            foreach (KeyValuePair<string, B> kvp in dict)
            {
                newDict.Add(kvp.Key, GlobalizationUtil.ConvertObjectToStringIC(kvp.Value));
            }

            _blockItemList.Add(new BlockItem(dictName, newDict));
        }

        /// <summary>
        /// Null entries are skipped, and the filtered copy is taken now, so later changes to blocks
        /// are not reflected.
        /// </summary>
        public void AddList<T>(string nameOfList, List<T> blocks) where T : Block
        {
            List<Block> newList = new List<Block>();
            foreach (T item in blocks)
            {
                if (item != null)
                {
                    newList.Add(item);
                }
            }
            _blockItemList.Add(new BlockItem(nameOfList, newList));
        }

        /// <summary>
        /// The sequence itself is stored and is only enumerated when the block is rendered.
        /// </summary>
        public void AddObjectList(string nameOfList, IEnumerable<object> objList)
        {
            _blockItemList.Add(new BlockItem(nameOfList, objList));
        }

        public void AddStringList(string nameOfList, IEnumerable<string> stringList)
        {
            List<object> objList = new List<object>();
            foreach (var item in stringList)
            {
                objList.Add(item);
            }
            _blockItemList.Add(new BlockItem(nameOfList, objList));
        }

        /// <summary>
        /// Each element is cast to String here, so a non-string element throws InvalidCastException
        /// while adding.
        /// </summary>
        public void AddStringList(string nameOfList, IEnumerable<object> stringList)
        {
            List<object> objList = new List<object>();
            foreach (var item in stringList)
            {
                objList.Add((String)item);
            }
            _blockItemList.Add(new BlockItem(nameOfList, objList));
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            this.ToBlockString(builder, 0);

            return builder.ToString();
        }

        /// <summary>
        /// Example: indentLevel 1 and name X give a tab and $begin 'X', then the items at two tabs,
        /// then a tab and $end 'X'.
        /// </summary>
        public void ToBlockString(StringBuilder builder, int indentLevel)
        {
            string indentString = GetIndentString(indentLevel);
            builder.AppendLine(indentString + "$begin '" + _name + "'");
            foreach (BlockItem blockItem in _blockItemList)
            {
                blockItem.AppendBlockItemString(builder, 1+indentLevel);
            }
            builder.AppendLine(indentString + "$end '" + _name + "'");
        }
        #endregion
        #region Abstract Methods
        /// <summary>
        /// Subclasses define how their data is written into the given block; Block itself never
        /// calls this.
        /// </summary>
        public abstract void InjectFieldsInto(Block block);
        #endregion
    }
}

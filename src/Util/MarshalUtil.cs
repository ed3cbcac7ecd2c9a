using Melmedex.Prireza.CoreDotNet.IO;
using Melmedex.Prireza.CoreDotNet.Services;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;

namespace Melmedex.Prireza.CoreDotNet.Util
{
    public class MarshalUtil
    {
        /// <summary>
        /// A delegate for the native code (C/C++) to call to set a Unicode string
        /// return value in C#.
        /// </summary>
        /// <param name="StringPtr"> A pointer to a string parameter that will be marshalled.</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SetUnicodeStringReturnValue(IntPtr StringPtr);

        /// <summary>
        /// A delegate for the native code (C/C++) to call to set an ASCII string
        /// return value in C#.
        /// </summary>
        /// <param name="StringPtr"> A pointer to a string parameter that will be marshalled.</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SetAsciiStringReturnValue(IntPtr StringPtr);

        /// <summary>
        /// Unicode marshalling is used everywhere except Unix, where the native side works with
        /// narrow strings.
        /// </summary>
        private static bool m_bMarshalAsUnicode = true;

        /// <summary>
        /// Initializes whether strings are marshalled as Unicode (not on Unix).
        /// </summary>
        static MarshalUtil()
        {
            m_bMarshalAsUnicode = Environment.OSVersion.Platform != PlatformID.Unix;
        }

        public static bool SupportUnicode
        {
            get
            {
                return m_bMarshalAsUnicode;
            }
        }

        /// <summary>
        /// Converts an XML string into a list of strings.
        /// </summary>
        /// <param name="XMLString"> The XML string that contains the encoded string list,
        /// a StringList element with string child elements. </param>
        /// <returns> A list of strings, or null on error. </returns>
        public static List<string> XMLStringToList(string XMLString)
        {
            if ((XMLString == null) || (XMLString.Length == 0))
            {
                Logger.LogDebug("XMLStringToList: empty XMLString");
                return null;
            }

            try
            {
                List<string> aList = new List<string>();
                XmlDocument xmlDoc = new XmlDocument();
                // A null resolver stops the parser from fetching external DTDs or entities named
                // in the input.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(XMLString);
                // The root must be StringList; if it is missing, SelectSingleNode returns null,
                // and the resulting exception is logged and null returned. Only direct "string"
                // children are read.
                foreach (XmlNode node in xmlDoc.SelectSingleNode("StringList").SelectNodes("string"))
                    aList.Add(node.InnerText);
                return aList;
            }
            catch (Exception e)
            {
                Logger.Log(e, "XMLStringToList");
                return null;
            }
        }
        /// <summary>
        /// Converts an XML string into a Dictionary of string->string items.
        /// </summary>
        /// <param name="XMLString"> The XML string that contains the encoded
        /// string-string map. </param>
        /// <returns> A Dictionary constructed from the XMLString, or
        /// null if there was an error encountered. </returns>
        public static Dictionary<string, string> XMLStringToStringStringDictionary(string XMLString)
        {
            if (XMLString == null || XMLString.Length == 0)
            {
                Logger.LogDebug("XMLStringToStringStringDictionary: empty XMLString");
                return null;
            }

            try
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(XMLString);
                foreach (XmlNode node in xmlDoc.SelectSingleNode("StringMap").ChildNodes)
                    result[node.Name] = node.InnerText;
                return result;
            }
            catch (Exception e)
            {
                Logger.Log(e, "XMLStringToStringStringDictionary");
                return null;
            }
        }

        private static string kBlockName = "block";
        private static string kStringsName = "strings";

        public static string ToCBlockString(IEnumerable<string> inputStrings)
        {
            var aDirectBuildBlock = new DirectBuildBlock(kBlockName);
            aDirectBuildBlock.AddStringList(kStringsName, inputStrings);
            return aDirectBuildBlock.ToString();
        }
    }

}

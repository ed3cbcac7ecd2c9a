namespace Melmedex.Prireza.CoreDotNet.IO
{
	public class BlockUtil
	{
        /// <summary>
        /// Wraps a string with verbatim markers if there are Linux style Line Endings ('\n').
        /// Also converts line ending in string to Windows' CRLF style ('\r\n')
        /// </summary>
        /// <param name="stringValue"></param>
        /// <returns></returns>
        public static string ModifyStrWith_LF_toVerbatimStr(string stringValue)
        {
            // Must convert property values with "\n"s into CRLF outside of verbatim markers
            bool wasModified;
            stringValue = ChangeLFtoCRLF(stringValue, out wasModified);
            if (wasModified)
            {
                // Surround value with Verbatim tags (as in: $begin_cdata$ ___value____ $end_cdata$)
                stringValue = "$begin_cdata$" + " " + stringValue + " " + "$end_cdata$";
            }
            return stringValue;
        }

        /// <summary>
        /// Changes any '\n' to CRLF with carriage return first to avoid
        /// double line endings after a CRLF.
        /// </summary>
        /// <param name="stringValue"></param>
        /// <param name="wasModified"></param>
        /// <returns></returns>
        public static string ChangeLFtoCRLF(string stringValue, out bool wasModified)
        {
            wasModified = false;
            // Text with no LF is returned unchanged with wasModified false, even if it contains a
            // lone CR.
            if (stringValue.IndexOf("\n") == -1)
            {
                return stringValue;
            }
            wasModified = true;
            // Collapsing CRLF to LF first stops an existing "\r\n" from turning into "\r\r\n". For
            // example, "a\r\nb\nc" becomes "a\r\nb\r\nc".
            stringValue = stringValue.Replace("\r\n", "\n"); // change any occurences of CR followed by LF to LF first
            stringValue = stringValue.Replace("\n", "\r\n"); // change all occurnces of LF to CR followed by LF

            return stringValue;
        }

    }
}

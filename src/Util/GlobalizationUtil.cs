using System;
using System.Globalization;

namespace Melmedex.Prireza.CoreDotNet.Util
{
    /// <summary>
    /// Support for handling instances of the "., convention" issue
    ///   In non-US regions, the "." and "," (dot and comma) number separator are switched.
    ///   "IC" is added to the names of the numeric functions in this class.
    ///   IC is an abbreviation for "Invariant Culture".
    ///   If you ever find a number in your code base and are unsure of the culture,
    ///   use the IC methods to be sure your code handles the number(s) the same way
    ///   in every region. IC methods are best suited to data which arise externally.
    /// 
    ///   Setting the environment variable "PRIREZA_GLOBALIZATION_OFF" turns this
    ///   handling off.
    /// </summary>
    public static class GlobalizationUtil
    {

        /// <summary> True if globalization handling has been turned off by the
        ///  environment. </summary>
        private static bool m_bNoGlobalization = false;

        /// <summary> Holds culture info. </summary>
        private static CultureInfo m_cultureInfo = null;

        /// <summary> Delegate for the parse function. </summary>
        public delegate bool TryParseDecPointFunctionIC<T>(string s, NumberStyles style, IFormatProvider provider, out T result);

        /// <summary>
        /// Initializes the globalization settings from the environment.
        /// </summary>
        static GlobalizationUtil()
        {
            // set only once
            m_bNoGlobalization = System.Environment.GetEnvironmentVariable("PRIREZA_GLOBALIZATION_OFF") != null;
            // With the environment variable set, the provider is null, so parsing and formatting
            // use the current thread culture.
            m_cultureInfo = m_bNoGlobalization ? null : CultureInfo.InvariantCulture;
        }


        /// <summary>
        /// Read C# double from arbitrary culture.
        /// </summary>
        /// <param name="obj"> Input object. </param>
        /// <returns> Double (value). </returns>
        public static double ToDoubleIC(Object obj)
        {
            try
            {
                return Double.Parse(ConvertObjectToStringIC(obj), m_cultureInfo);
            }
            catch(Exception ex)
            {
                // Any parse failure gets a second chance as "NaN" in any letter case, since the
                // provider's own NaN symbol might not match. Rethrowing with "throw ex" replaces
                // the stack trace with this method's.
                if (ConvertObjectToStringIC(obj).Equals("NAN", StringComparison.OrdinalIgnoreCase))
                    return Double.NaN;
                else
                    throw ex;
            }
        }


        /// <summary>
        /// Read C# float from arbitrary culture.
        /// </summary>
        /// <param name="obj"> Input object. </param>
        /// <returns> Float (value). </returns>
        public static float ToFloatIC(Object obj)
        {
            return Single.Parse(ConvertObjectToStringIC(obj), m_cultureInfo);
        }


        /// <summary>
        /// Read C# decimal from arbitrary culture.
        /// </summary>
        /// <param name="obj"> Input object. </param>
        /// <returns> Decimal (value). </returns>
        public static decimal ToDecimalIC(Object obj)
        {
            return Decimal.Parse(ConvertObjectToStringIC(obj), m_cultureInfo);
        }


        /// <summary>
        /// Validates a value that can be converted to the requested type.
        /// </summary>
        /// <typeparam name="T"> Type to try with. </typeparam>
        /// <param name="val"> Value to examine. </param>
        /// <param name="tryParseFunc"> To be called function that performs the conversion. </param>
        /// <returns> ConvertObjectToStringIC(val) if conversion successful, null otherwise. </returns>
        public static string validateIC<T>(Object val, TryParseDecPointFunctionIC<T> tryParseFunc)
        {
            string valString = ConvertObjectToStringIC(val);
            T parsedValue;
            // NumberStyles.Number allows thousands separators, so "1,000" validates as 1000 but is
            // returned unchanged as "1,000".
            if (!tryParseFunc.Invoke(valString, NumberStyles.Number | NumberStyles.AllowExponent, m_cultureInfo, out parsedValue))
                return null;
            return valString; // all fine, return the number as a valid string
        }


        /// <summary>
        /// Converts a string for output to the right regional setting.
        /// </summary>
        /// <param name="obj"> String to convert. </param>
        /// <returns></returns>
        public static string ConvertObjectToStringIC(Object obj)
        {
            if (obj == null) return null; // return nothing
            if (m_bNoGlobalization) return obj.ToString();
            if (obj is string) return (string)obj; // return string

            if (obj is Single) return ((Single)obj).ToString(m_cultureInfo);
            if (obj is double) return ((double)obj).ToString(m_cultureInfo);
            if (obj is decimal) return ((decimal)obj).ToString(m_cultureInfo);

            // Covers integers, booleans, dates and other IConvertible types, formatting them with
            // the invariant provider.
            if (obj is IConvertible) return (string)Convert.ChangeType(obj, typeof(string), m_cultureInfo);

            return obj.ToString();
        }


        /// <summary>
        /// A GlobalizationUtil.ToStringIC(double) for typed literals.
        /// </summary>
        /// <param name="doubleVal"> Double to convert. </param>
        /// <returns> The given double as a string. </returns>
        public static string ToStringIC(double doubleVal)
        {
            return doubleVal.ToString(m_cultureInfo);
        }

        /// <summary>
        /// A GlobalizationUtil.ToStringIC(float) for typed literals.
        /// </summary>
        /// <param name="floatVal"> Float to convert. </param>
        /// <returns> The given float as a string. </returns>
        public static string ToStringIC(float floatVal)
        {
            return floatVal.ToString(m_cultureInfo);
        }

        /// <summary>
        /// A GlobalizationUtil.ToStringIC(decimal) for typed literals.
        /// </summary>
        /// <param name="decimalVal"> Decimal to convert. </param>
        /// <returns> The given decimal as a string. </returns>
        public static string ToStringIC(decimal decimalVal)
        {
            return decimalVal.ToString(m_cultureInfo);
        }
    }
}

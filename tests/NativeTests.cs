/*
 * Checks the helpers that turn native data into managed values. MarshalUtil parses StringList and
 * StringMap XML. ReturnValueCapturer reads strings and vectors out of unmanaged memory through its
 * setter delegates, and ArrayStore turns a GCHandle number back into its double array. Failure
 * paths are checked through the entries they log, and memory taken from AllocHGlobal or
 * StringToHGlobal is freed in finally blocks.
 */
using System;
using System.Runtime.InteropServices;
using Melmedex.Prireza.CoreDotNet.Util;
using Xunit;

namespace Melmedex.Prireza.CoreDotNet.Tests
{
    /// <summary>
    /// The tests play native code's part with memory from Marshal and handles from GCHandle.
    /// </summary>
    [Collection("Static services")]
    public class NativeTests
    {
        [Fact]
        public void XmlToListAndMap()
        {
            // Under a StringList root, each string child becomes one list item, kept in document
            // order.
            Assert.Equal(new[] { "a", "b" },
                         MarshalUtil.XMLStringToList("<StringList><string>a</string><string>b</string></StringList>"));
            // Under a StringMap root, each child element's name becomes a key and its text becomes
            // the value.
            var map = MarshalUtil.XMLStringToStringStringDictionary("<StringMap><k1>v1</k1><k2>v2</k2></StringMap>");
            Assert.Equal(2, map.Count);
            Assert.Equal("v2", map["k2"]);
        }

        [Fact]
        public void BadXmlGivesNullAndIsLogged()
        {
            using (var log = RecordingLogger.Install())
            {
                // A wrong root element, truncated XML and an empty string each give null rather
                // than an exception.
                Assert.Null(MarshalUtil.XMLStringToList("<Other><string>a</string></Other>"));
                Assert.Null(MarshalUtil.XMLStringToStringStringDictionary("<StringMap><k>"));
                Assert.Null(MarshalUtil.XMLStringToList(""));
                // A parse failure logs at level 1 with the method name as source, while an empty
                // input logs a level 3 message instead.
                Assert.Contains(log.Entries, e => e.Level == 1 && e.Source == "XMLStringToList");
                Assert.Contains(log.Entries, e => e.Level == 1 && e.Source == "XMLStringToStringStringDictionary");
                Assert.Contains(log.Entries, e => e.Level == 3 && e.Message == "XMLStringToList: empty XMLString");
            }
        }

        [Fact]
        public void CapturesStrings()
        {
            var capturer = new ReturnValueCapturer();
            IntPtr ansi = Marshal.StringToHGlobalAnsi("ansi");
            IntPtr unicode = Marshal.StringToHGlobalUni("uni\u20ac");
            byte[] utf8 = { (byte)'h', 0xC3, 0xA9, 0 };
            IntPtr utf8Ptr = Marshal.AllocHGlobal(utf8.Length);
            try
            {
                Marshal.Copy(utf8, 0, utf8Ptr, utf8.Length);
                // The flag starts false and turns true after the first string is captured.
                Assert.False(capturer.IsStringReturnValueSet);
                // Each setter returns a delegate that is called with a raw pointer, the way native
                // code would call back.
                capturer.AsciiStringSetter()(ansi);
                Assert.True(capturer.IsStringReturnValueSet);
                Assert.Equal("ansi", capturer.StringReturnValue);
                // Each later setter call overwrites the string captured before it.
                capturer.UnicodeStringSetter()(unicode);
                Assert.Equal("uni\u20ac", capturer.StringReturnValue);
                capturer.UTF8StringSetter()(utf8Ptr);
                Assert.Equal("h\u00e9", capturer.StringReturnValue);
                // A zero pointer leaves the previously captured string in place.
                capturer.UTF8StringSetter()(IntPtr.Zero);
                Assert.Equal("h\u00e9", capturer.StringReturnValue);
            }
            finally
            {
                Marshal.FreeHGlobal(ansi);
                Marshal.FreeHGlobal(unicode);
                Marshal.FreeHGlobal(utf8Ptr);
            }
        }

        [Fact]
        public void CapturesVectors()
        {
            var capturer = new ReturnValueCapturer();
            // The method groups convert to the delegate types that native code would be given.
            ReturnValueCapturer.SetLongVectorReturnValue setLongs = capturer.SetLongVector;
            ReturnValueCapturer.SetDoubleVectorReturnValue setDoubles = capturer.SetDoubleVector;
            ReturnValueCapturer.SetInt8VectorReturnValue setBytes = capturer.SetInt8Vector;
            IntPtr memory = Marshal.AllocHGlobal(32);
            try
            {
                // 5000000000 does not fit in an int, so it needs the 8-byte element size passed in
                // the next call.
                Marshal.Copy(new long[] { 5000000000L, -2 }, 0, memory, 2);
                // The second argument is the element size in bytes and the third is the element
                // count.
                setLongs(memory, 8, 2);
                Assert.Equal(new object[] { 5000000000L, -2L }, capturer.LongVectorAsObjectList);
                Marshal.Copy(new int[] { 7, -1, 3 }, 0, memory, 3);
                // With size 4, the same memory is read as 32-bit ints widened to long, and -1
                // keeps its sign.
                setLongs(memory, 4, 3);
                Assert.Equal(new object[] { 7L, -1L, 3L }, capturer.LongVectorAsObjectList);
                // A count of zero gives a null list, not an empty one.
                setLongs(memory, 8, 0);
                Assert.Null(capturer.LongVectorAsObjectList);

                Marshal.Copy(new double[] { 1.5, -2 }, 0, memory, 2);
                // The double and byte setters take only a pointer and a count, with no element
                // size.
                setDoubles(memory, 2);
                Assert.Equal(new[] { 1.5, -2 }, capturer.DoubleVectorReturnValue);
                Marshal.Copy(new byte[] { 1, 255 }, 0, memory, 2);
                setBytes(memory, 2);
                Assert.Equal(new byte[] { 1, 255 }, capturer.Int8VectorReturnValue);
            }
            finally
            {
                Marshal.FreeHGlobal(memory);
            }
        }

        [Fact]
        public void PopsDoubleArrayFromHandle()
        {
            var data = new[] { 1.0, 2.5 };
            long handle = GCHandle.ToIntPtr(GCHandle.Alloc(data)).ToInt64();
            // The very same array instance comes back, not a copy of it.
            Assert.Same(data, ArrayStore.PopDoubleArray(handle));
        }

        [Fact]
        public void ArrayStoreNullEmptyAndWrongHandles()
        {
            using (var log = RecordingLogger.Install())
            {
                // A handle of -1 gives null and 0 gives an empty array, and neither one logs. A
                // handle to something other than a double array gives null and the single level 1
                // entry.
                Assert.Null(ArrayStore.PopDoubleArray(-1));
                Assert.Empty(ArrayStore.PopDoubleArray(0));
                long handle = GCHandle.ToIntPtr(GCHandle.Alloc("not doubles")).ToInt64();
                Assert.Null(ArrayStore.PopDoubleArray(handle));
                Assert.Equal(1, Assert.Single(log.Entries).Level);
            }
        }
    }
}

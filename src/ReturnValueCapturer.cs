using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Melmedex.Prireza.CoreDotNet.Util;

namespace Melmedex.Prireza.CoreDotNet
{
    /// <summary>
    /// Captures possible return values from Native Code
    /// </summary>
    public class ReturnValueCapturer
    {
        /// <summary>
        /// Stays null until one of the string setters runs, so callers check IsStringReturnValueSet
        /// rather than null to tell "never set" from "set".
        /// </summary>
        private string _stringRetVal = null;
        private bool _stringRetValueSet = false;
        private void SetAsciiStringByNativePtr(IntPtr strPtr)
        {
            // The ANSI and Unicode setters both store whatever the marshaller returns and mark the
            // value as set, even when the pointer is zero.
            _stringRetVal = Marshal.PtrToStringAnsi(strPtr);
            _stringRetValueSet = true;
        }
        private void SetUnicodeStringByNativePtr(IntPtr strPtr)
        {
            _stringRetVal = Marshal.PtrToStringUni(strPtr);
            _stringRetValueSet = true;
        }

        /// <summary>
        /// Copies a zero-terminated UTF-8 buffer byte by byte, because the ANSI reader would decode
        /// it with the system code page instead of UTF-8.
        /// </summary>
        private unsafe void SetUnicodeStringFromUTF8NativePtr(IntPtr utf8StrPtr)
        {
            byte* aPtr = (byte*)utf8StrPtr.ToPointer();
            // A zero pointer returns early and leaves both the value and the set flag unchanged,
            // unlike the ANSI and Unicode setters.
            if (utf8StrPtr == IntPtr.Zero) return;

            byte* aPtrMove = aPtr;
            // The scan trusts native code to supply a terminator; without one it runs past the end
            // of the buffer.
            while (*aPtrMove != 0)
                aPtrMove++;    // Find (byte)0 terminator

            // The length counts bytes, not characters, so a four-byte buffer holding two two-byte
            // characters decodes to a two-character string.
            long arrayLength = aPtrMove - aPtr;
            var aBytes = new byte[arrayLength];
            for (int i = 0; i < arrayLength; i++)
                aBytes[i] = aPtr[i];

            _stringRetVal = System.Text.Encoding.UTF8.GetString(aBytes);
            _stringRetValueSet = true;
        }


        /// <summary>
        /// Holds every delegate handed to native code so the garbage collector cannot reclaim it
        /// while native code may still call through it. The list only grows, one entry per setter
        /// call, for the life of this object.
        /// </summary>
        private List<Object> _delegateKeepAlives = new List<Object>();
        /// <summary>
        ///  Gets a function to pass to the application that allows it to set a
        ///  return value from Native code to this object. Note that this method
        ///  takes ownership of the returned delegate to ensure that there is no
        ///  premature garbage collection of this object.
        /// </summary>
        /// <returns> A delegate function to pass to native code that will result in
        /// a call to set a Unicode return value. </returns>
        public MarshalUtil.SetUnicodeStringReturnValue UnicodeStringSetter()
        {
            var res = new MarshalUtil.SetUnicodeStringReturnValue(SetUnicodeStringByNativePtr);
            _delegateKeepAlives.Add(res);
            return res;
        }
        /// <summary>
        ///  Gets a function to pass to the application that allows it to set a
        ///  return value from Native code to this object. Note that this method
        ///  takes ownership of the returned delegate to ensure that there is no
        ///  premature garbage collection of this object.
        /// </summary>
        /// <returns> A delegate function to pass to native code that will result in
        /// a call to set an ASCII return value. </returns>
        public MarshalUtil.SetAsciiStringReturnValue AsciiStringSetter()
        {
            var res = new MarshalUtil.SetAsciiStringReturnValue(SetAsciiStringByNativePtr);
            _delegateKeepAlives.Add(res);
            return res;
        }

        /// <summary>
        ///  Gets a function to pass to the application that allows it to set a
        ///  return value from Native code to this object. Note that this method
        ///  takes ownership of the returned delegate to ensure that there is no
        ///  premature garbage collection of this object.
        /// </summary>
        /// <returns> A delegate function to pass to native code that will result in
        /// a call to set a UTF8 return value. </returns>
        public MarshalUtil.SetAsciiStringReturnValue UTF8StringSetter()
        {
            // Reuses the ASCII delegate type because the native signature is the same single
            // pointer; only the decoding differs.
            var res = new MarshalUtil.SetAsciiStringReturnValue(SetUnicodeStringFromUTF8NativePtr);
            _delegateKeepAlives.Add(res);
            return res;
        }




        private long[] _int64VecRetVal = null;
        /// <summary>
        /// Delegate to have Native code set the integer-typed vector return value
        /// </summary>
        /// <param name="longArray"> A native handle to an array of 4 or 8 byte integers </param>
        /// <param name="elemSize"> The size in bytes of one element of the array </param>
        /// <param name="arraySize"> The size of the array pointed to by longArray </param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SetLongVectorReturnValue(IntPtr longArray, int elemSize, int arraySize);
        public void SetLongVector(IntPtr longArray, int elemSize, int arraySize)
        {
            // The previous vector is cleared first, so a zero or negative size leaves the value
            // null rather than stale.
            _int64VecRetVal = null;
            if (arraySize <= 0)
                return;
            _int64VecRetVal = new long[arraySize];
            // An element size other than 4 or 8 leaves an all-zero array of the requested length.
            if (elemSize == 8)
                Marshal.Copy(longArray, _int64VecRetVal, 0, arraySize);
            else if (elemSize == 4)
            {
                // Four-byte elements are read into an int array first and then widened, since
                // Marshal.Copy cannot widen while it copies.
                int[] vecRetVal = new int[arraySize];
                Marshal.Copy(longArray, vecRetVal, 0, arraySize);
                vecRetVal.CopyTo(_int64VecRetVal, 0);
            }
        }

        /// <summary>
        /// Delegate to have Native code set the double-typed vector return value
        /// </summary>
        /// <param name="doubleArray"> A native handle to a double* type array
        /// of return values </param>
        /// <param name="arraySize"> The size of the array pointed to by doubleArray </param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SetDoubleVectorReturnValue(IntPtr doubleArray, int arraySize);
        private double[] _doubleVecRetVal = null;
        public void SetDoubleVector(IntPtr doubleArray, int arraySize)
        {
            // Unlike SetLongVector, a size of zero gives an empty array rather than null, and a
            // negative size throws.
            _doubleVecRetVal = new double[arraySize];
            Marshal.Copy(doubleArray, _doubleVecRetVal, 0, arraySize);
        }


        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SetInt8VectorReturnValue(IntPtr int8Array, int arraySize);
        private byte[] _int8VecRetVal = null;
        public void SetInt8Vector(IntPtr int8Array, int arraySize)
        {
            _int8VecRetVal = new byte[arraySize];
            Marshal.Copy(int8Array, _int8VecRetVal, 0, arraySize);
        }

        /// <summary>
        /// True iff a string return value has been set.
        /// </summary>
        public bool IsStringReturnValueSet { get { return _stringRetValueSet; } }
        /// <summary>
        /// Gets the captured string return value, null if there are no captured
        /// string values.
        /// </summary>
        public string StringReturnValue { get { return _stringRetVal; } }
        /// <summary>
        /// Gets the captured double[] (array) return value. Null if there are no
        /// captured double[] values.
        /// </summary>
        public double[] DoubleVectorReturnValue { get { return _doubleVecRetVal; } }
        /// <summary>
        /// Gets the int64[] (array) return value as a list of objects. Null if
        /// there are no captured int64[] values.
        /// </summary>
        public IList<Object> LongVectorAsObjectList { get { return GetAsObjectList(_int64VecRetVal); } }
        /// <summary>
        /// Gets the int8[] (array) return value as a int8[] object. Null if
        /// there are no captured int8[] values.
        /// </summary>
        public byte[] Int8VectorReturnValue { get { return _int8VecRetVal; } }



        /// <summary>
        /// Returns null for both a null and an empty array, so callers cannot tell "never set" from
        /// "set to zero elements".
        /// </summary>
        private List<Object> GetAsObjectList<T>(T[] theArray)
        {
            if (theArray == null || theArray.Length == 0) return null;
            var result = new List<Object>(theArray.Length);
            foreach (T aVal in theArray)
                result.Add(aVal);
            return result;
        }

    }
}

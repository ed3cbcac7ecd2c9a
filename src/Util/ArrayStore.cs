/*
 * Turns a long handle into a double[] and releases the handle. Negative handles yield null, zero
 * yields one shared empty array, and any other value is read as a GCHandle whose target is
 * returned once the handle is freed.
 */
using System;
using System.Runtime.InteropServices;
using Melmedex.Prireza.CoreDotNet.Services;

namespace Melmedex.Prireza.CoreDotNet.Util
{
    public class ArrayStore
    {
        static double[] kEmptyArray = new double[0];
        /// <summary>
        /// Retrieves a double[] using its handle
        /// </summary>
        /// <param name="handle">double[] handle</param>
        /// <returns></returns>
        public static double[] PopDoubleArray(long handle)
        {
            // null
            if (handle < 0)
            {
                return null;
            }

            // empty array
            if (handle == 0)
            {
                return kEmptyArray;
            }

            try
            {
                // not trivial
                GCHandle gchdl = GCHandle.FromIntPtr(new IntPtr(handle));  
                if (gchdl.IsAllocated)
                {
                    double[] ret = gchdl.Target as double[];
                    if (ret == null)
                    {
                        Logger.LogError(string.Format("GCHandle {0} contains a null double[]!",
                                    handle));
                    }
                    // The handle is released here whatever its target held, so a handle can be
                    // popped only once.
                    gchdl.Free();
                    return ret;
                }
                else
                {
                    Logger.LogError(string.Format("GCHandle {0} is apparently unallocated!",
                                handle));
                    return null;
                }
            }
            catch (InvalidOperationException e)
            {
                // An InvalidOperationException from the handle calls is logged with the handle
                // value as source, and null is returned instead of rethrowing.
                Logger.LogError(e.Message, string.Format("While popping a double[] with handle {0}",
                                                         handle)); 
                return null;
            }
        }
    }

}

/*
 * Wraps native device and system calls with managed error handling. The model query, serial query
 * and gradient fill swallow any exception and report a default: not the model, null, or false. The
 * local memory helpers turn native failures into exceptions. GetConnectionList asks the connection
 * manager for the buffer size, fills one buffer and walks its linked entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
namespace CalvaVo.FieldSoftware.Native
{
    public class SafeNativeMethods
    {
        public static Boolean IsRanger3()
        {
            // Stays UNKNOWN if the native call throws, so any failure reads as "not that model".
            TrimbleModelNumbers modelNumber = TrimbleModelNumbers.UNKNOWN;
            try
            {
                modelNumber = (TrimbleModelNumbers)NativeMethods.GetModelNumber();
            }
            catch { }

            return modelNumber == TrimbleModelNumbers.TRIMBLE_MODEL_RANGER_3;
        }

        public static String GetTrimbleSerialNumber()
        {
            // Capacity 32 matches the length passed to the native call.
            StringBuilder serialNumber = new StringBuilder(32);
            Boolean wasGotten = false;
            try
            {
                wasGotten = NativeMethods.GetSerialNumber(serialNumber, 32);
            }
            catch { }

            // Null means the serial number could not be read, either because the call returned
            // false or because it threw.
            if (!wasGotten)
            {
                return null;
            }

            return serialNumber.ToString();
        }

        public static Boolean GradientFill(IntPtr hdc,                // handle to device context
                                           TRIVERTEX[] pVertex,       // array of vertices in clockwise 
                                           uint dwNumVertex,          // number of vertices in vertex array
                                           GRADIENT_RECT[] pMesh,     // array of indexes into the vertex array
                                           uint dwNumMesh,            // number of rectangles in mesh array 
                                           UInt32 dwMode)             // gradient fill mode
        {
            // Returns false both when the native fill fails and when the call throws.
            try
            {
                return NativeMethods.GradientFillDevice(hdc, pVertex, dwNumVertex, pMesh, dwNumMesh, dwMode);
            }
            catch { }

            return false;
        }

        public static IntPtr LocalAlloc(Int32 byteCount)
        {
            // The memory is zero-initialised. A zero handle means allocation failed, which is
            // reported as OutOfMemoryException.
            IntPtr localMem = NativeMethods.LocalAlloc(NativeMethods.LMEM_ZEROINIT, byteCount);
            if (localMem == IntPtr.Zero)
            {
                throw new OutOfMemoryException();
            }

            return localMem;
        }

        public static void FreeLocal(IntPtr hMem)
        {
            // LocalFree returns zero on success and the handle on failure, so a nonzero result
            // throws.
            IntPtr result = NativeMethods.LocalFree(hMem);
            if (result != IntPtr.Zero)
            {
                throw new ArgumentException();
            }
        }

        public static List<ConnMonitorConnectionDetailedStatus> GetConnectionList()
        {
            List<ConnMonitorConnectionDetailedStatus> connectionList = new List<ConnMonitorConnectionDetailedStatus>();

            UInt32 byteCount = 0;
            // The first call passes a null buffer only to learn the size needed in byteCount. Its
            // status is overwritten below.
            int status = NativeMethods.ConnMgrQueryDetailedStatus(IntPtr.Zero, ref byteCount);

            IntPtr connectionListPointer = IntPtr.Zero;
            IntPtr bufferPointer = IntPtr.Zero;

            try
            {
                // bufferPointer keeps the start of the buffer for freeing, while
                // connectionListPointer moves along the entries.
                bufferPointer = Marshal.AllocCoTaskMem((int)byteCount);
                connectionListPointer = bufferPointer;
                status = NativeMethods.ConnMgrQueryDetailedStatus(connectionListPointer, ref byteCount);
                // Entries are read only on success; otherwise an empty list is returned.
                if (status == 0)
                {
                    do
                    {
                        ConnMonitorConnectionDetailedStatus current = new ConnMonitorConnectionDetailedStatus();

                        // Each entry is copied into a new managed object before the buffer is
                        // freed in finally. pNext links to the next entry, and a zero pointer ends
                        // the walk.
                        Marshal.PtrToStructure(connectionListPointer, current);
                        connectionList.Add(current);

                        connectionListPointer = current.pNext;
                    } while (!connectionListPointer.Equals(IntPtr.Zero));
                }
            }
            finally
            {
                // The buffer is freed even if marshalling throws. If allocation failed, the
                // pointer stays zero and the free is skipped.
                if (!bufferPointer.Equals(IntPtr.Zero))
                {
                    Marshal.FreeCoTaskMem(bufferPointer);
                }
            }

            return connectionList;
        }
    }
}

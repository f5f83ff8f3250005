/*
 * Wraps one native UVCDeviceControl.dll instance: the constructor creates it, the public methods
 * pass its pointer as the first argument to the matching export, and Dispose or the finalizer
 * releases it. Release happens once, since the pointer is zeroed afterwards and a zero pointer is
 * never released again.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace UVCDeviceControl
{
    class CUVCDeviceControl : IDisposable 
    { 
        /// <summary>
        /// Native instance handle; IntPtr.Zero after release.
        /// </summary>
        private IntPtr m_pUVCDeviceControl;

        /// <summary>
        /// Cdecl must match the native exports' calling convention, or the stack is left unbalanced
        /// on return.
        /// </summary>
        [DllImport("UVCDeviceControl.dll", CallingConvention = CallingConvention.Cdecl)] 
        private static extern IntPtr CreateInstance(); 
        [DllImport("UVCDeviceControl.dll", CallingConvention = CallingConvention.Cdecl)] 
        private static extern void DisposeInstance(IntPtr pInstance); 
        [DllImport("UVCDeviceControl.dll", CallingConvention = CallingConvention.Cdecl)] 
        private static extern bool GetDeviceCount(IntPtr pInstance, ref int nCount); 
        [DllImport("UVCDeviceControl.dll", CallingConvention = CallingConvention.Cdecl)] 
        private static extern bool GetDeviceDisplayName(IntPtr pInstance, int nIndex, StringBuilder strDisplayname);
        [DllImport("UVCDeviceControl.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool SetExtensionUnit(IntPtr pInstance, StringBuilder strDisplayname, int nID, byte[] ArrayContent, int nSize);
        [DllImport("UVCDeviceControl.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool GetExtensionUnit(IntPtr pInstance, StringBuilder strDisplayname, int nID, byte[] ArrayContent, ref int nSize);

        public CUVCDeviceControl()
        {
            m_pUVCDeviceControl = CreateInstance();
        }

        /// <summary>
        /// Releases the native instance when Dispose was never called.
        /// </summary>
        ~CUVCDeviceControl()
        {
            Dispose(false);
        }

        //Dispose() calls Dispose(true) 
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool bDisposing)
        {
            if (m_pUVCDeviceControl != IntPtr.Zero)
            {
                DisposeInstance(m_pUVCDeviceControl);
                m_pUVCDeviceControl = IntPtr.Zero;
            }

            // Take yourself off the Finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            if (bDisposing)
            {
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Each public method forwards to the export of the same name and returns its success flag
        /// unchanged.
        /// </summary>
        public bool GetDeviceCount(ref int nCount)
        {
            return GetDeviceCount(m_pUVCDeviceControl, ref nCount);
        }

        public bool GetDeviceDisplayName(int nIndex, StringBuilder strDisplayname)
        {
            return GetDeviceDisplayName(m_pUVCDeviceControl, nIndex, strDisplayname);
        }

        public bool SetExtensionUnit(StringBuilder strDisplayname, int nID, byte[] ArrayContent, int nSize)
        {
            return SetExtensionUnit(m_pUVCDeviceControl, strDisplayname, nID, ArrayContent, nSize);
        }

        public bool GetExtensionUnit(StringBuilder strDisplayname, int nID, byte[] ArrayContent, ref int nSize)
        {
            return GetExtensionUnit(m_pUVCDeviceControl, strDisplayname, nID, ArrayContent, ref nSize);
        }
    }
}

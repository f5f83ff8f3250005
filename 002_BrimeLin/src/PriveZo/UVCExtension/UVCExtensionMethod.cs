/*
 * Reads and writes UVC extension-unit bytes on attached cameras through a native CUVCDeviceControl
 * wrapper that each instance owns. Init must run first: it lists device display names, and
 * GetDisplayName, GetUpdateVersion and SetLedControll2Nuc100 work only from that list. Unit values
 * travel as space-separated hex text built by GetExtensionUnit. SetLedControll2Nuc100 edits the
 * second byte of unit 0x0B and writes the bytes back, while GetUpdateVersion turns unit 0x0A into
 * a dotted version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using UVCDeviceControl;
using BrimeLin;


namespace PriveZo.UVCExtension
{
    public class UVCExtensionMethod
    {
        /// <summary>
        /// Returns true once enumeration finishes, even with zero devices or failed name lookups; a
        /// false GetDeviceCount result leaves the count at 0, and calling Init again appends the
        /// names a second time.
        /// </summary>
        public bool Init()
        {
            try
            {
                int nDeviceCount = 0;

                UVCDeviceControl.GetDeviceCount(ref nDeviceCount);
                DEBUGVIEW.DebugView("[BurnIn] Found {0} devices." , nDeviceCount);

                for (int nDevice = 0; nDevice < nDeviceCount; nDevice++)
                {
                    // 1024-character buffer that the native call fills with the name.
                    StringBuilder strDisplayname = new StringBuilder(1024);
                    if (UVCDeviceControl.GetDeviceDisplayName(nDevice, strDisplayname))
                    {
                        strDeviceList.Add(strDisplayname.ToString());
                        DEBUGVIEW.DebugView("[BurnIn] Device DisplayName => {0}", strDisplayname);
                    }
                }

                return true;
            }
            catch (Exception) { }
            return false;
        }
        /// <summary>
        /// Queries the count directly, so it works without Init; any exception counts as no device.
        /// </summary>
        public bool bIsAnyDeviceExist()
        {
            try
            {
                int nDeviceCount = 0;

                UVCDeviceControl.GetDeviceCount(ref nDeviceCount);
                if (nDeviceCount > 0)
                    return true;
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Gives the first non-empty display name that Init listed, or "" and false when Init
        /// listed none.
        /// </summary>
        public bool GetDisplayName(out string strDisplayName)
        {
            strDisplayName = strDeviceList.FirstOrDefault(strDevice => !string.IsNullOrEmpty(strDevice)) ?? "";
            return strDisplayName.Length > 0;
        }

        /// <summary>
        /// Reads the firmware version from extension unit 0x0A of the first listed device: its
        /// first four bytes in decimal joined by '.', so 01 00 00 17 gives "1.0.0.23". Returns ""
        /// when fewer than four bytes are read.
        /// </summary>
        public string GetUpdateVersion()
        {
            try
            {
                string strDevice;
                GetDisplayName(out strDevice);
                string[] strValueArray = GetExtensionUnit(strDevice, 0x0A).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (strValueArray.Length >= 4)
                    return string.Join(".", strValueArray.Take(4).Select(strHexElement => Convert.ToInt32(strHexElement, 16).ToString()));
            }
            catch (Exception) { }
            return "";
        }

        /// <summary>
        /// For each listed device with a name, sets byte 1 of unit 0x0B to F1 when bBeforeBurn is
        /// true or F2 otherwise and writes all bytes back; the result is that of the last write, so
        /// an earlier device's failure is hidden and an empty list gives false.
        /// </summary>
        public bool SetLedControll2Nuc100(bool bBeforeBurn = true)
        {
            bool bResult = false;
            try
            {
                foreach (string strDevice in strDeviceList)
                {
                    if (strDevice != null && strDevice.Length > 0)
                    {
                        DEBUGVIEW.DebugView("[BurnIn] Current device displayName => {0}", strDevice);
                        string strHexValue = GetExtensionUnit(strDevice, 0x0B);
                        // Splitting "" gives one element, so a device whose read returned nothing
                        // fails the length check and is skipped; "0 5 3" becomes "0 F1 3" before a
                        // burn.
                        string[] strValueArray = strHexValue.Split(' ');
                        DEBUGVIEW.DebugView("[BurnIn] Hex Value => {0}", strHexValue);
                        if (strValueArray.Length >= 2)
                        {
                            if (bBeforeBurn)
                                strValueArray[1] = "F1";
                            else
                                strValueArray[1] = "F2";

                            string strNewHexValue = "";
                            byte[] ArraySetContent = new byte[1024];
                            int nContentCount = 0;

                            foreach (string strHexElement in strValueArray)
                            {
                                if (strHexElement.Length > 0 && strHexElement != null)
                                {
                                    int nDecN = Convert.ToInt32(strHexElement, 16);  //convert from hex to decimal Item
                                    // Values come from single bytes or F1/F2, so ToByte never gets
                                    // more than FF.
                                    ArraySetContent[nContentCount] = Convert.ToByte(nDecN);  // Convert to byte array
                                    // Rebuilt in lowercase hex only for the debug trace.
                                    strNewHexValue = strNewHexValue + Convert.ToString(nDecN, 16) + " ";
                                    nContentCount++;
                                }
                            }

                            DEBUGVIEW.DebugView("[BurnIn] After Change Hex Value => {0}", strNewHexValue);

                            StringBuilder strSetDevice = new StringBuilder(strDevice.Length);
                            strSetDevice.Append(strDevice);
                            // Writes only the nContentCount bytes filled, not the whole 1024-byte
                            // buffer.
                            bResult = UVCDeviceControl.SetExtensionUnit(strSetDevice, 0x0B, ArraySetContent, nContentCount);
 
                            DEBUGVIEW.DebugView("[BurnIn] Hex Setting Result => {0}", bResult.ToString());

                            // Half-second pause after each device write.
                            Thread.Sleep(500);
                        }
                    }
                }
            }
            catch (Exception )
            {
                bResult = false;
            }
            return bResult;
        } //Public .Net Method

        /// <summary>
        /// Formats each byte as uppercase hex without padding, separated by single spaces: bytes
        /// 0x01 0x0F give "1 F"; an empty device name, no bytes or an exception gives "".
        /// </summary>
        private string GetExtensionUnit(string CurrentDevice , int nExtensionID)
        {
            try
            {
                string strHexValue = "";
                if (CurrentDevice == null || CurrentDevice.Length <= 0)
                    return "";

                StringBuilder strGetDevice = new StringBuilder(CurrentDevice.Length);
                strGetDevice.Append(CurrentDevice);
                byte[] ArrayValue = new byte[1024];

                int nSize = 0;
                // The native call sets nSize and its bool result is not checked; a size over 1024
                // throws inside the loop, and the catch turns that into "".
                UVCDeviceControl.GetExtensionUnit(strGetDevice, nExtensionID, ArrayValue, ref nSize);
                for (int nN = 0; nN < nSize; nN++)
                {
                    String strHex = ArrayValue[nN].ToString("X");

                    if (!string.IsNullOrWhiteSpace(strHexValue))
                        strHexValue = string.Format("{0} {1}", strHexValue, strHex);
                    else
                        strHexValue = strHex;
                }
                return strHexValue;
            }
            catch (Exception ){}
            return "";
        }// Private .Net Method

        /// <summary>
        /// Each UVCExtensionMethod creates its own native instance when constructed.
        /// </summary>
        CUVCDeviceControl UVCDeviceControl = new CUVCDeviceControl();
        /// <summary>
        /// Filled only by Init; the other public methods except bIsAnyDeviceExist read from it.
        /// </summary>
        List<string> strDeviceList = new List<string>();
    }
}

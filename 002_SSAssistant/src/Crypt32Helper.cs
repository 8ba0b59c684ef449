/*
 * Reads the PKCS #7 signature from a file through the Windows CryptoAPI and returns it as a
 * decoded SignedCms. GetSignedCmsFromFile asks CryptQueryObject for a message handle, calls
 * CryptMsgGetParam twice (first for the size, then for the bytes), copies the bytes into a managed
 * array and decodes them. On success it also writes those bytes beside the file with an ".export"
 * suffix. Unmanaged buffers are released in the finally block whatever the outcome.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography.Pkcs;

namespace SSAssistant
{
    class Crypt32Helper
    {
        private static readonly int CERT_QUERY_OBJECT_FILE = 0x00000001;
        /// <summary>
        /// (1 &lt;&lt; 14) - 2 is 16382 (0x3FFE), which sets bits 1 through 13 and leaves bit 0
        /// clear.
        /// </summary>
        private static readonly int CERT_QUERY_CONTENT_FLAG_ALL = (1 << 14) - 2;
        /// <summary>
        /// Bits 1, 2 and 3 give 2 + 4 + 8 = 14.
        /// </summary>
        private static readonly int CERT_QUERY_FORMAT_FLAG_ALL = (1 << 1 | 1 << 2 | 1 << 3);
        private static readonly int CMSG_ENCODED_MESSAGE = 29;

        [DllImport("CRYPT32.DLL", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool CryptQueryObject(
            int dwObjectType,
            IntPtr pvObject,
            int dwExpectedContentTypeFlags,
            int dwExpectedFormatTypeFlags,
            int dwFlags,
            IntPtr pdwMsgAndCertEncodingType,
            IntPtr pdwContentType,
            IntPtr pdwFormatType, 
            IntPtr phCertStore, 
            IntPtr phMsg, 
            IntPtr ppvContext
        );

        [DllImport("crypt32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool CryptMsgGetParam
        (IntPtr hCryptMsg, int dwParamType, int dwIndex, IntPtr pvData, ref Int32 pcbData);

        public static SignedCms GetSignedCmsFromFile(string fileName)
        {
            IntPtr pFilePath = Marshal.StringToHGlobalUni(fileName);
            // A single pointer-sized slot that CryptQueryObject fills, through its phMsg argument,
            // with the handle of the message it found.
            IntPtr pCryptMsg = Marshal.AllocHGlobal(IntPtr.Size);
            IntPtr messagePointer = IntPtr.Zero;

            try
            {
                SignedCms signedCms = null;
                if (CryptQueryObject(
                    CERT_QUERY_OBJECT_FILE,
                    pFilePath,
                    CERT_QUERY_CONTENT_FLAG_ALL,
                    CERT_QUERY_FORMAT_FLAG_ALL,
                    0,
                    IntPtr.Zero,
                    IntPtr.Zero,
                    IntPtr.Zero,
                    IntPtr.Zero,
                    pCryptMsg,
                    IntPtr.Zero
                ))
                {
                    // The handle lives inside the slot, so it must be read out before it can be
                    // passed on.
                    var hCryptMsg = Marshal.ReadIntPtr(pCryptMsg);
                    int bytesNeeded = 0;
                    // With a null buffer this first call only writes the required size into
                    // bytesNeeded.
                    if (CryptMsgGetParam(hCryptMsg, 
                        CMSG_ENCODED_MESSAGE, 
                        0, 
                        IntPtr.Zero, 
                        ref bytesNeeded
                    ))
                    {
                        byte[] cmsMessage = new byte[bytesNeeded];
                        messagePointer = Marshal.AllocHGlobal(cmsMessage.Length);
                        if (CryptMsgGetParam(
                            hCryptMsg, 
                            CMSG_ENCODED_MESSAGE, 
                            0, 
                            messagePointer, 
                            ref bytesNeeded
                        ))
                        {
                            // Copies bytesNeeded as reported by the second call, which may be
                            // fewer bytes than the array was sized for.
                            Marshal.Copy(messagePointer, 
                                cmsMessage, 
                                0, 
                                bytesNeeded
                                
                            );

                            signedCms = new SignedCms();
                            try
                            {
                                signedCms.Decode(cmsMessage);
                                // The export is written only after Decode succeeds, so a file that
                                // fails to decode leaves no copy.
                                File.WriteAllBytes(fileName + ".export", cmsMessage);
                            }
                            catch (System.Security.Cryptography.CryptographicException)
                            {
                                // Content that is not a valid signed message yields null instead
                                // of an exception.
                                signedCms = null;
                            }
                            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                            {
                                // The export copy could not be written beside the file, as in a
                                // read-only folder; the decoded signature is still returned.
                            }
                          
                        }
                    }

                }
                // Null when CryptQueryObject, either CryptMsgGetParam call or Decode fails.
                return signedCms;
            }
            finally
            {
                if (pFilePath != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pFilePath);
                }

                if (pCryptMsg != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pCryptMsg);
                }

                // messagePointer stays IntPtr.Zero unless the size query succeeded, so this frees
                // only what was allocated.
                if (messagePointer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(messagePointer);
                }

            }



        }
     
    }
}

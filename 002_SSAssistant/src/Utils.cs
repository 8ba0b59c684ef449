using Newtonsoft.Json;
using SSAssistant.ElvoNo;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;

namespace SSAssistant
{
    public class Utils
    {
        /// <summary>
        /// Return an info from the msi package provided.
        /// </summary>
        /// <param name="product"></param>
        /// <param name="property"></param>
        /// <param name="valueBuf"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        [DllImport(@"msi.dll", CharSet = CharSet.Unicode, PreserveSig = true, SetLastError = false)]
        public static extern int MsiGetProductInfo(
            string product,
            string property,
            [Out] StringBuilder valueBuf,
            ref int len);

        /// <summary>
        /// Return the product code of the installed product at the given index.
        /// </summary>
        /// <param name="iProductIndex"></param>
        /// <param name="lpProductBuf"></param>
        /// <returns></returns>
        [DllImport(@"msi.dll", SetLastError = true)]
        public static extern int MsiEnumProducts(int iProductIndex, StringBuilder lpProductBuf);



        /// <summary>
        /// Returns the Property Table of the MSI file as a Dictionary.
        /// For a list of properties see
        /// http://msdn.microsoft.com/en-us/library/aa370905%28VS.85%29.aspx
        /// </summary>
        /// <param name="msiFilePath">The MSI file path.</param>
        /// <returns></returns>
        public static Dictionary<string, string> GetMsiAllProperty(string msiFilePath)
        {
            Dictionary<string, string> PropertyTable = new Dictionary<string, string>();

            // Windows Installer is driven through its COM automation object; each COM object is
            // released in its own finally so nothing leaks when a step throws.
            dynamic installer = Activator.CreateInstance(Type.GetTypeFromProgID("WindowsInstaller.Installer"));
            try
            {
                // Mode 0 opens the package database read-only.
                dynamic database = installer.OpenDatabase(msiFilePath, 0);
                try
                {
                    string sql = "SELECT Property, Value FROM Property";
                    dynamic view = database.OpenView(sql);
                    try
                    {
                        view.Execute(null);
                        dynamic record = view.Fetch();
                        while (record != null)
                        {
                            // Add throws on a duplicate property name, and the outer catch then
                            // turns it into the wrapped exception.
                            PropertyTable.Add(record.StringData(1),
                                             record.StringData(2));
                            record = view.Fetch();
                        }
                        return PropertyTable;
                    }
                    catch(Exception ex){ throw ex; }
                    finally
                    {
                        view.Close();
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(view);
                    }
                }
                catch (Exception ex) { throw ex; }
                finally { System.Runtime.InteropServices.Marshal.ReleaseComObject(database); }
            }
            catch (Exception ex)
            {
                // The inner exception is dropped; only its message is carried into the new
                // exception.
                throw new Exception(string.Format("無法取得 msi 的資訊: {0}\r\n錯誤訊息:\r\n{1}\r\n", msiFilePath, ex.Message));
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(installer);
            }
            
        
        }

        public static string GetMsiProperty(string msiFilePath, string prop)
        {
            // Indexing throws KeyNotFoundException when the package lacks the property, and that
            // is not wrapped.
            return GetMsiAllProperty(msiFilePath)[prop];
        }

        /// <summary>
        /// Return GetMsiProperty( "ProductVersion")
        /// </summary>
        /// <param name="msiFilePath"></param>
        /// <returns></returns>
        public static string GetMsiVersion(string msiFilePath)
        {
            return GetMsiProperty(msiFilePath, "ProductVersion");
        }

        /// <summary>
        /// Return the version info of the executable file.
        /// </summary>
        /// <param name="exeFilePath"></param>
        public static string GetExeVersion(string exeFilePath)
        {
            try
            {
                // FileVersion can be null when the file carries no version resource.
                return FileVersionInfo.GetVersionInfo(exeFilePath).FileVersion;
            }
            catch (FileNotFoundException e)
            {
                // Only a missing file is wrapped; other errors propagate unchanged.
                throw new Exception($"File not found: {exeFilePath}", e);
            }
        }
        

        /// <summary>
        /// Define a function to listet all installed with "ElvoNo" in the product name  
        /// </summary>
        /// <returns></returns>
        public static List<PackageInfo> GetInstalledSignServerInfos()
        {
            var result = new List<PackageInfo>();
            StringBuilder sb = new StringBuilder(39);
            int index = 0;
            // MsiEnumProducts returns 0 while a product exists at the index; any other code,
            // including no more items, ends the loop. The 39-char buffer fits a braced GUID
            // product code plus terminator.
            while (MsiEnumProducts(index++, sb) == 0)
            {
                // MsiGetProductInfo takes the buffer size in characters and rewrites it, so it is
                // reset on every product.
                int bufferSize = 512;
                StringBuilder buffer = new StringBuilder(bufferSize);
                MsiGetProductInfo(sb.ToString(), "ProductName", buffer, ref bufferSize);

                // The match is case-sensitive and on a substring, so any product whose name
                // contains "ElvoNo" is listed.
                if (buffer.ToString().Contains("ElvoNo"))
                {
                    var info = new PackageInfo(buffer.ToString(), sb.ToString());
                    result.Add(info);
                }
            }
            return result;
        }

        public static void MsiInstall(string msiFilePath)
        {
            Process setupAction = new Process();
            setupAction.StartInfo.FileName = "msiexec.exe";
            // The path is quoted so spaces survive. UseShellExecute lets msiexec run elevated and
            // interactive; the call returns without waiting for setup to end.
            setupAction.StartInfo.Arguments = $"/i \"{msiFilePath}\"";
            setupAction.StartInfo.UseShellExecute = true;
            setupAction.Start();
        }

        /// <summary>
        /// Description: Returns the name of the owner of this current process.
        /// </summary>
        /// <returns>String that identifies this user process owner.</returns>
        public static string GetOwnerName()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent(false);
            return identity.Name; // This returns the same as associated domain username.
        }

        /// <summary>
        /// Gets the owner of the process associated with the specified process ID.
        /// </summary>
        /// <returns>The name of the owner of the specified process. Something like MyDomain\MyUser, and null in case of error.</returns>
        [Obsolete("Method is deprecated.")]
        static string GetProcessOwnerNameById(int processId)
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * From Win32_Process Where ProcessID = " + processId.ToString());
            ManagementObject process = searcher.Get().OfType<ManagementObject>().FirstOrDefault();

            if (process == null)
                return null;

            string[] argList = new string[2];
            if (Convert.ToInt32(process.InvokeMethod("GetOwner", argList)) == 0)
                return string.Join("\\", argList.Reverse().ToArray());

            // In case of error.
            return null;
        }

        /// <summary>
        /// Return true is the process running is from the same owner
        /// </summary>
        /// <param name="process"></param>
        /// <param name="ownerName"></param>
        /// <returns></returns>
        [Obsolete("Method is deprecated.")]
        public static bool ProcessBelongToOwner(Process process, string ownerName)
        {
            if (process == null)
                throw new ArgumentNullException("process", "The process cannot be null");

            if (ownerName == null)
                return false;
            
            string processOwner = GetProcessOwnerNameById(process.Id);

            return IsSameOwner(ownerName, processOwner);
        }

        [Obsolete("Method is deprecated.")]
        public static bool IsSameOwner(string owner1, string owner2)
        {
            if (owner1 == null || owner2 == null)
                return false;

            if (owner1.Length != owner2.Length) 
                return false;

            return owner1.Equals(owner2);
        }

        /// <summary>
        /// Two processes count as the same owner when they run in the same Windows session; a null
        /// on either side gives false rather than throwing.
        /// </summary>
        public static bool IsSameOwner(Process process1, Process process2) 
        {
            if (process1 == null || process2 == null) 
                return false;

            return process1.SessionId.Equals(process2.SessionId);
        }

        public static Process[] GetProcessesByNameAndSessionId(string name, int sessionId)
        {
            var processes = Process.GetProcessesByName(name).ToList();
            // Session id is the ownership test here, so a same-named process started by another
            // user in the same session also matches.
            return processes.FindAll(p => p.SessionId == sessionId).ToArray();
        }

        /// <summary>
        /// Return the local ports the process is listening on.
        /// </summary>
        /// <param name="processId"></param>
        /// <returns></returns>
        public static List<string> GetListeningPortByProcessId(int processId)
        {
            return GetListeningPortByProcessId(processId.ToString());
        }

        /// <summary>
        /// Return the local ports the process is listening on, read from netstat.
        /// </summary>
        /// <param name="processId"></param>
        /// <returns></returns>
        public static List<string> GetListeningPortByProcessId(string processId)
        {
            // Ports are returned as strings, in netstat order, and may repeat if several rows
            // match.
            List<string> portNums = new List<string>();
            Regex regex = new Regex(@"127\.0\.0\.1:(\d{1,5})");
            ProcessStartInfo psi = new ProcessStartInfo("netstat", "-nao");
            psi.RedirectStandardOutput = true;
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;
            Process process = new Process() { StartInfo = psi, EnableRaisingEvents = true };

            process.OutputDataReceived += (sender, e) =>
            {
                if (!string.IsNullOrEmpty(e.Data))
                {
                    // Netstat -nao puts the PID in the last column, so matching " " plus the id at
                    // line end keeps PID 12 from matching 112. Only LISTENING rows are kept.
                    if (e.Data.EndsWith(" " + processId) && e.Data.Contains("LISTENING"))
                    {
                        Match match = regex.Match(e.Data);
                        if (match.Success)
                        {
                            string portNum = match.Groups[1].Value;
                            portNums.Add(portNum);
                        }
                    }
                }
            };

            process.Start();
            process.BeginOutputReadLine();
            // WaitForExit with no timeout also waits for redirected output to reach EOF, so every
            // OutputDataReceived callback has run before portNums is returned.
            process.WaitForExit();
            process.Dispose();

            return portNums;
        }

        public static bool IsPathInDirectoryOrSubdirectory(string path, string targetDir)
        {
            string currentDir = Path.GetDirectoryName(path);

            // Walks up from the parent folder until GetDirectoryName returns null at the root.
            // Names are compared as given, so a trailing separator on targetDir never matches.
            while (!string.IsNullOrEmpty(currentDir))
            {
                if (string.Equals(currentDir, targetDir, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }

                currentDir = Path.GetDirectoryName(currentDir);
            }

            return false;
        }
    }
}

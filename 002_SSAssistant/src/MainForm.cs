/*
 * Keeps a companion process named by Properties.Settings.Default.ElvoNoExeName running for the
 * current Windows session, shows its state in a tray-resident form, and installs signed MSI
 * updates for it. A 2-second timer and the session lock/unlock messages in WndProc both drive
 * CheckElvoNo, which refreshes the labels and buttons and the shared _isCitrix flag that gates
 * StartElvoNo and StopElvoNo. Other processes talk to it by creating files in appTempDirectory: a
 * FileSystemWatcher hands each new file to _watch_Created, which reads an update URL or keep-alive
 * settings and then deletes the file. An update goes GetUpdate (whitelisted download), then
 * VerifyUpdate and VerifyMsiFile (version and signer checks), then DoUpdate; updateFilePath and
 * updateSignServerInfo carry the result between these steps.
 */
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using SSAssistant.ElvoNo;
using SSAssistant.Managers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace SSAssistant
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// NLog logger for this class; AddLog writes to it as well as to the on-screen log box.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

        // WTSRegisterSessionNotification flags
        const int NOTIFY_FOR_THIS_SESSION = 0;
        /// <summary>
        /// Only NOTIFY_FOR_THIS_SESSION is passed to WTSRegisterSessionNotification, so lock and
        /// unlock events come only from the session this process runs in.
        /// </summary>
        const int NOTIFY_FOR_ALL_SESSIONS = 1;

        // WM_WTSSESSION_CHANGE wParam
        const int WM_WTSSESSION_CHANGE = 0x2b1;
        /// <summary>
        /// These wParam values are the four cases WndProc handles; every other session change code
        /// falls through with no action.
        /// </summary>
        const int WTS_CONSOLE_CONNECT = 0x1;
        const int WTS_CONSOLE_DISCONNECT = 0x2;
        const int WTS_SESSION_LOCK = 0x7;
        const int WTS_SESSION_UNLOCK = 0x8;

        /// <summary>
        /// Declared alongside the session constants, but WndProc only matches WM_WTSSESSION_CHANGE.
        /// </summary>
        const int WM_DESTROY = 0x0002;
        const int WM_ACTIVATEAPP = 0x001C;

        /// <summary>
        /// Folder of the running executable; ElvoNo.exe, config.txt and log4cpp.properties are all
        /// resolved against it.
        /// </summary>
        static string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Per-user folder under %TEMP% that acts as a drop box: StartInfoWatcher empties and
        /// watches it, and every file created at its top level is read or deleted by
        /// _watch_Created.
        /// </summary>
        static string appTempDirectory = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), "ssassistant");
        /// <summary>
        /// Full path of the downloaded MSI; set by GetUpdate, checked by VerifyUpdate and DoUpdate,
        /// and reset to empty by RemoveUpdate.
        /// </summary>
        string updateFilePath = "";

        /// <summary>
        /// URL taken from the first line of an "update" info file; GetUpdate clears it in its
        /// finally block, so each info file allows one download attempt.
        /// </summary>
        string getUpdateUrl = "";
        /// <summary>
        /// True only when the installed package reported by GetCurrentSignServerInfo is of type
        /// USER; _watch_Created ignores update files while it is false.
        /// </summary>
        bool enableUpdate;
        bool autoUpdate;

        /// <summary>
        /// First installed package found on the timer tick or during update checks; DoUpdate
        /// compares its ProductName and ProductCode with the update.
        /// </summary>
        PackageInfo currentSignServerInfo = null;
        /// <summary>
        /// Set by VerifyUpdate only after the version and signature checks pass, and cleared by
        /// RemoveUpdate.
        /// </summary>
        PackageInfo updateSignServerInfo = null;

        /// <summary>
        /// Static, so the keep-alive deadline and check interval written by the "settings" drop
        /// file survive for the whole process and are read by the keep-alive timer.
        /// </summary>
        static Settings settings = new Settings();

        /// <summary>
        /// Cache for currentOwner; null means not fetched yet, while an empty string means the
        /// lookup failed.
        /// </summary>
        string _currentOwner = null;
        /// <summary>
        /// Looks the owner name up once and caches it; on failure it logs and caches "" so the
        /// lookup is not retried on later reads.
        /// </summary>
        private string currentOwner
        {
            get
            {
                if (_currentOwner == null)
                {
                    try
                    {
                        _currentOwner = Utils.GetOwnerName();
                    }
                    catch (Exception e)
                    {
                        AddLog(string.Format("取得使用者名稱失敗... {0}\r\n", e.Message));
                        _currentOwner = "";
                    }
                }
                return _currentOwner;
            }
        }

        /// <summary>
        /// True when the helper finds at least one process named ElvoNoExeName in the same session
        /// id as this process.
        /// </summary>
        bool CurrentProcessSignServerOn
        {
            get
            {
                return Utils.GetProcessesByNameAndSessionId(Properties.Settings.Default.ElvoNoExeName, currentProcess.SessionId).Length > 0;
            }
        }

        /// <summary>
        /// Accepted signer thumbprints; VerifyMsiFile compares the first signer certificate's
        /// GetCertHashString (uppercase hex) against these with exact string equality.
        /// </summary>
        string[] signCertWhiteList = new string[] {
            "53EF75C007B2E2E32D8942C9F6BF49A58FDC9B03",
            "0AB84D31C5587043D2F4BAE54DB1B8F6FCBA96C0",
            "9CA94CD315B6E4C80A7C9B76C01B3BF68981030A"
        };

        /// <summary>
        /// StartElvoNo launches this file; if it is missing the program shows a message and shuts
        /// down.
        /// </summary>
        string elvoNoPath = Path.Combine(baseDirectory, "ElvoNo.exe");

        /// <summary>
        /// JSON file whose "whiteList" array lists the URL prefixes GetUpdate will download from.
        /// </summary>
        string configPath = Path.Combine(baseDirectory, "config.txt");

        /// <summary>
        /// Holds log lines written before textBox1 exists, for example from KillOldProcess, which
        /// runs before InitializeComponent; the next AddLog after the box exists prepends and
        /// clears it.
        /// </summary>
        string tempLogMessage = "";

        /// <summary>
        /// Snapshot of this process, used for its id and session id when finding sibling processes
        /// and the ElvoNo processes of the same session.
        /// </summary>
        Process currentProcess = Process.GetCurrentProcess();

        /// <summary>
        /// Set by the last CheckElvoNo when the running instance is of the CitrixUser or
        /// CitrixMachine type; reset to false at the start of every check.
        /// </summary>
        bool _isCitrix = false;

        /// <summary>
        /// True when the last check found such an instance or the program runs with
        /// Program.isDynamicPort; while true, automatic start and stop do nothing.
        /// </summary>
        bool isCitrix
        {
            get
            {
                return _isCitrix || Program.isDynamicPort;
            }
        }

        /// <summary>
        /// Exact names _watch_Created switches on: "update" carries an update request,
        /// "SignServerUpdate" is the download folder inside the watched directory, and "settings"
        /// carries keep-alive values.
        /// </summary>
        const string updateInfoFileName = "update";
        const string updateDownloadSubDir = "SignServerUpdate";
        /// <summary>
        /// Lives inside appTempDirectory, so creating it raises a watcher event; the
        /// updateDownloadSubDir case keeps it instead of deleting it as unknown.
        /// </summary>
        string updateDownloadDir = Path.Combine(appTempDirectory, updateDownloadSubDir);
        string updateDownloadFileName = "update.msi";

        /// <summary>
        /// A drop file with this name is parsed as JSON keep-alive settings and then deleted.
        /// </summary>
        const string settingsFileName = "settings";

        /// <summary>
        /// Set and cleared by the lock and unlock messages in WndProc; the keep-alive check stops
        /// itself once this becomes false.
        /// </summary>
        bool screenLocked = false;

        /// <summary>
        /// Created anew by each StartCheckingKeepAlive, after disposing the previous one, so at
        /// most one keep-alive timer runs.
        /// </summary>
        System.Windows.Forms.Timer timerCheckingKeepAlive;

        /// <summary>
        /// Disposed and replaced on every StartInfoWatcher call and disposed by Shutdown and by a
        /// Windows-shutdown close.
        /// </summary>
        System.IO.FileSystemWatcher infoFileWatcher;

        #region Form Functions

        /// <summary>
        /// Order matters: the log hook comes first so KillOldProcess can log into the buffer, the
        /// window handle must exist before Subscribe registers it, and StartElvoNo runs a first
        /// CheckElvoNo before the 2-second timer takes over. The form starts minimized, which the
        /// Resize handler turns into hiding in the tray.
        /// </summary>
        public MainForm()
        {
            FormLogManager.OnLog += AddLog;
            KillOldProcess();
            InitializeComponent();
            Subscribe();
            StartElvoNo();
            timer.Start();
            GetCurrentSignServerInfo();
            StartInfoWatcher();
            DisplayUpdateInfo(false);
            //=========TEST=============//
            btnTEST.Enabled = false;
            btnTEST.Visible = false;
            this.WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Kills every other instance of this program in the same session, keeping the one with the
        /// current process id. If anything throws, it shows the buffered log with the exception and
        /// then exits the whole process through Shutdown.
        /// </summary>
        private void KillOldProcess()
        {
            this.AddLog("Owner：" + this.currentOwner);
            try
            {
                Process[] processes = Utils.GetProcessesByNameAndSessionId(currentProcess.ProcessName, currentProcess.SessionId).ToList().FindAll(p => p.Id != currentProcess.Id).ToArray();
                processes.ToList().ForEach(p =>
                                            {
                                                this.AddLog(string.Format("Find other process ({0}), deleting...", p.Id));
                                                p.Kill();
                                                this.AddLog("Process deleted.");
                                            }
                                           );
            }
            catch (Exception e)
            {
                if (System.Windows.Forms.MessageBox.Show("============ LOG ============\r\n" + GetLog() + "\r\n" + "=============================\r\n" + e.Message + "\r\n" + e.StackTrace, "發現異常，簽章元件管理程式將強制關閉！", MessageBoxButtons.OK) == System.Windows.Forms.DialogResult.OK)
                {
                    System.Windows.Forms.MessageBox.Show("OK...");
                    this.Shutdown();
                }
            }
        }

        /// <summary>
        /// Undoes Subscribe for the same window handle.
        /// </summary>
        private void Unsubscribe()
        {
            if (this.Handle != IntPtr.Zero)
            {
                WTSUnRegisterSessionNotification(this.Handle);
            }
        }

        /// <summary>
        /// Reading Handle creates the window if needed; once registered, Windows delivers
        /// WM_WTSSESSION_CHANGE to WndProc for lock, unlock, connect and disconnect in this
        /// session.
        /// </summary>
        private void Subscribe()
        {
            if (this.Handle != IntPtr.Zero)
            {
                WTSRegisterSessionNotification(this.Handle, NOTIFY_FOR_THIS_SESSION);
            }
        }

        #region DLL Import

        /// <summary>
        /// Windows Terminal Services API used by Subscribe and Unsubscribe; registration is tied to
        /// the window handle.
        /// </summary>
        [DllImport("Wtsapi32.dll")]
        private static extern bool WTSUnRegisterSessionNotification(IntPtr hWnd);

        [DllImport("Wtsapi32.dll")]
        private static extern bool WTSRegisterSessionNotification(IntPtr hWnd, int dwFlags);

        [DllImport("user32.dll")]
        private static extern void PostQuitMessage(int nExitCode);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr PostMessage(HandleRef hwnd, int msg, int wparam, int lparam);
        #endregion

        #endregion Form Functions

        #region Functions

        /// <summary>
        /// Deletes every file under folderPath, including files in subfolders, but leaves the
        /// folders. A failed delete is logged and the loop goes on, so one locked file does not
        /// stop the rest; a missing folder only logs a warning.
        /// </summary>
        void RemoveAllFilesInFolder(string folderPath)
        {
            bool hasError = false;
            logger.Info("[ClearFolderFile] Start to clear folder files: " + folderPath);
            try
            {
                if (!Directory.Exists(folderPath))
                {
                    logger.Warn($"[ClearFolderFile] Folder not exist: " + folderPath);
                    logger.Info("[ClearFolderFile] End to clear folder files.");
                    return;
                }

                DirectoryInfo di = new DirectoryInfo(folderPath);
                foreach (FileInfo file in di.GetFiles("*", SearchOption.AllDirectories))
                {
                    try
                    {
                        file.Delete();
                    }
                    catch (Exception ex)
                    {
                        hasError = true;
                        logger.Error(ex, $"Delete file failed: [{file.FullName}]");
                    }
                }
            }
            catch (Exception ex)
            {
                hasError = true;
                logger.Error(ex, $"Clear folder failed: [{folderPath}]");
            }
            finally
            {
                if (hasError)
                {
                    logger.Warn($"[ClearFolderFile] finished, but has error.");
                }
                else
                {
                    logger.Info($"[ClearFolderFile] full complete.");
                }
            }
        }

        /// <summary>
        /// Creates or empties appTempDirectory and then watches it for new top-level files. If
        /// preparing the folder throws, it returns before creating a watcher, so drop files are not
        /// processed until the next successful call.
        /// </summary>
        private void StartInfoWatcher()
        {
            try
            {
                AddLog("Initial info watcher...");

                // Disposes any earlier watcher so a repeated call does not leave two watchers
                // raising events for the same file.
                StopInfoWatcher();
                if (!Directory.Exists(appTempDirectory))
                {
                    Directory.CreateDirectory(appTempDirectory);
                }
                else
                {
                    // Clears files left from an earlier run so they are not taken as new requests;
                    // only files created after the watcher starts raise Created.
                    this.RemoveAllFilesInFolder(appTempDirectory);
                }

                AddLog("Initial info watcher success.");
            }
            catch (Exception e)
            {
                AddLog(e.Message);
                AddLog("Initial info watcher fail...");
                return;
            }

            infoFileWatcher = new FileSystemWatcher();
            infoFileWatcher.Path = appTempDirectory;
            infoFileWatcher.Filter = "*";
            infoFileWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.LastAccess;
            infoFileWatcher.IncludeSubdirectories = false;
            infoFileWatcher.EnableRaisingEvents = true;
            // The Created handler runs on a worker thread, since no SynchronizingObject is set,
            // which is why AddLog, DownloadAndCheckUpdate and DoUpdate marshal to the UI thread.
            infoFileWatcher.Created += _watch_Created;

            AddLog("Start listening info.");
        }

        private void StopInfoWatcher()
        {
            if (infoFileWatcher != null)
            {
                infoFileWatcher.Dispose();
                AddLog("Dispose old watcher.");
            }
        }

        /// <summary>
        /// 關閉簽章元件
        /// </summary>
        private void StopElvoNo(bool withNotification = false, bool checkKeepAlive = false, bool callByClick = false)
        {
            // Automatic stops such as exit or lock are skipped while isCitrix is true; only the
            // Stop button passes callByClick=true and gets past this.
            if (!callByClick && this.isCitrix)
            {
                return;
            }
            // On lock the process is not killed at once: StartCheckingKeepAlive defers the kill
            // until settings.keepAlive has passed.
            if (checkKeepAlive)
            {
                StartCheckingKeepAlive();
                return;
            }
            // Kills only processes of that name in this session, waits one second, then rechecks
            // so the labels and the returned status match the result.
            Utils.GetProcessesByNameAndSessionId(Properties.Settings.Default.ElvoNoExeName, currentProcess.SessionId).ToList().ForEach(process => process.Kill());
            AddLog("停止簽章元件");
            Thread.Sleep(1000);
            var status = CheckElvoNo();
            if (withNotification)
            {
                ElvoNoStatusNotification(status);
            }
        }

        /// <summary>
        /// Polls every keepAliveCheckInterval minutes, for example 5 gives 60000 * 5 = 300000 ms,
        /// and makes one check right away instead of waiting for the first tick.
        /// </summary>
        private void StartCheckingKeepAlive()
        {
            timerCheckingKeepAlive?.Dispose();
            timerCheckingKeepAlive = new System.Windows.Forms.Timer();
            timerCheckingKeepAlive.Tick += new EventHandler(timerCheckingKeepAlive_tick);
            timerCheckingKeepAlive.Interval = 60000 * settings.keepAliveCheckInterval;
            timerCheckingKeepAlive.Enabled = true;
            timerCheckingKeepAlive.Start();
            AddLog("Start checking keepAlive...");
            StopElvoNoWithCheckingKeepAlive();
        }

        /// <summary>
        /// Each tick repeats the check until it stops the timer itself.
        /// </summary>
        private void timerCheckingKeepAlive_tick(object sender, EventArgs e)
        {
            this.StopElvoNoWithCheckingKeepAlive();
        }

        /// <summary>
        /// 檢查keepAlive，關閉簽章元件
        /// </summary>
        private void StopElvoNoWithCheckingKeepAlive()
        {
            // Unlocked again, so it stops polling and leaves the process running; StartElvoNo on
            // unlock handles the rest.
            if (!screenLocked)
            {
                timerCheckingKeepAlive.Stop();
                timerCheckingKeepAlive.Dispose();
                return;
            }
            // Still within the keep-alive time. Example: locked at 10:00 with keepAlive 10:30 and
            // a 5-minute interval gives checks at 10:00 through 10:30 that all return here; the
            // 10:35 check passes and stops it.
            if (DateTime.Compare(DateTime.Now, settings.keepAlive) <= 0)
            {
                AddLog("keepAlive avalible...");
                return;
            }
            timerCheckingKeepAlive.Stop();
            timerCheckingKeepAlive.Dispose();
            // Deadline passed while still locked: stop polling and kill with a balloon
            // notification; callByClick is false, so this is skipped while isCitrix is true.
            StopElvoNo(true, false, false);
        }

        /// <summary>
        /// 開啟簽章元件
        /// </summary>
        private void StartElvoNo(bool withNotification = false)
        {
            // Runs a check first so _isCitrix is current before it is tested.
            this.CheckElvoNo();
            if (this.isCitrix)
            {
                return;
            }
            // Launches only when no process of that name exists at all; this check is not limited
            // to the current session.
            if (Process.GetProcessesByName(Properties.Settings.Default.ElvoNoExeName).Length == 0)
            {
                if (File.Exists(elvoNoPath))
                {
                    try
                    {
                        Process.Start(elvoNoPath);
                        AddLog("啟動簽章元件");
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message + "\r\n" + e.StackTrace, "啟動簽章元件失敗", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    // A missing executable ends the whole program through Shutdown once the
                    // message is acknowledged.
                    if (MessageBox.Show("找不到 ElvoNo.exe，" +
                        "簽章元件管理程式將強制關閉！", "啟動簽章元件失敗", MessageBoxButtons.OK, MessageBoxIcon.Hand) == System.Windows.Forms.DialogResult.OK)
                    {
                        this.Shutdown();
                    }
                }
            }
            // Gives the new process a second to appear before the status check that feeds the
            // notification.
            System.Threading.Thread.Sleep(1000);
            var status = CheckElvoNo();
            if (withNotification)
            {
                ElvoNoStatusNotification(status);
            }
        }

        #endregion Functions

        #region IO Events

        /// <summary>
        /// Turns session notifications into start and stop actions; every message, handled or not,
        /// still goes on to base.WndProc.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_WTSSESSION_CHANGE)
            {
                switch (m.WParam.ToInt32())
                {
                    case WTS_CONSOLE_CONNECT:
                        AddLog("登入");
                        break;
                    case WTS_CONSOLE_DISCONNECT:
                        AddLog("登出或切換");
                        break;
                    case WTS_SESSION_LOCK:
                        // The flag is set before StopElvoNo so the keep-alive check it starts sees
                        // the session as locked.
                        screenLocked = true;
                        AddLog("鎖定");
                        StopElvoNo(true, true, false);
                        break;
                    case WTS_SESSION_UNLOCK:
                        // Cleared first so a running keep-alive timer stops itself on its next
                        // tick.
                        screenLocked = false;
                        AddLog("解鎖");
                        StartElvoNo(true);
                        break;
                }
            }
            base.WndProc(ref m);
        }

        #endregion IO Events

        #region Sign Server Methods

        /// <summary>
        /// 檢查簽章元件
        /// </summary>
        /// <returns></returns>
        private Status CheckElvoNo()
        {
            // Starts from false so a finding from an earlier check does not carry over; only the
            // CitrixUser and CitrixMachine branches set it again.
            _isCitrix = false;
            try
            {
                // Outcome depends on the process list: empty gives OFF, any accessible entry gives
                // ON, a CitrixMachine entry gives CITRIX_MACHINE_ONLY, and anything else
                // READ_ONLY. Each branch also sets the labels and which of the three buttons are
                // enabled.
                var pInfoList = ProcessInfo.All();
                if (pInfoList.Count == 0)
                {
                    // With isDynamicPort no instance can be started from here, so all buttons are
                    // disabled and the message is shown in red.
                    if (Program.isDynamicPort)
                    {
                        label_processState.Text = "Citrix Server 未執行，請聯絡系統管理員。";
                        label_processState.ForeColor = Color.Red;
                        label_version.Text = "";
                        btnRestartSignServer.Enabled = false;
                        btnStartSignServer.Enabled = false;
                        btnStopSignServer.Enabled = false;
                    }
                    else
                    {
                        label_processState.Text = "未執行";
                        label_processState.ForeColor = Color.DimGray;
                        label_version.Text = "";
                        btnRestartSignServer.Enabled = false;
                        btnStartSignServer.Enabled = true;
                        btnStopSignServer.Enabled = false;
                    }
                    return Status.OFF;
                }
                else if (pInfoList.FindAll(i => i.accessible).Count > 0)
                {
                    // Uses the first accessible entry; its listening ports, if any, are added to
                    // the status text, for example "執行中 (1234, 5678)".
                    var pInfo = pInfoList.FindAll(i => i.accessible).FirstOrDefault();
                    label_processState.Text = "執行中";
                    label_processState.ForeColor = Color.DarkGreen;
                    label_version.Text = $"{pInfo.Process.MainModule.FileVersionInfo.FileVersion} ({pInfo.type.ToString()} 版)";
                    label_processState.Text += (pInfo.listeningPorts.Count > 0) ? $" ({string.Join(", ", pInfo.listeningPorts)})" : "";
                    // A CitrixUser instance may only be stopped, so Start and Restart stay
                    // disabled.
                    if (pInfo.type == ProcessInfo.Type.CitrixUser)
                    {
                        _isCitrix = true;
                        btnRestartSignServer.Enabled = false;
                        btnStartSignServer.Enabled = false;
                        btnStopSignServer.Enabled = true;
                    }
                    else
                    {
                        btnRestartSignServer.Enabled = true;
                        btnStartSignServer.Enabled = false;
                        btnStopSignServer.Enabled = true;
                    }
                    return Status.ON;
                }
                else if (pInfoList.FindAll(i => i.type == ProcessInfo.Type.CitrixMachine).Count > 0)
                {
                    _isCitrix = true;
                    label_processState.Text = "未執行 (請登入公文系統來啟動簽章元件)";
                    label_processState.ForeColor = Color.DimGray;
                    label_version.Text = $"{Operation.GetVersion()} (Citrix 版)";
                    btnRestartSignServer.Enabled = false;
                    btnStartSignServer.Enabled = false;
                    btnStopSignServer.Enabled = false;
                    return Status.CITRIX_MACHINE_ONLY;
                }
                else
                {
                    label_processState.Text = "執行中(由其他使用者啟動，無法對此操作)";
                    label_processState.ForeColor = Color.DimGray;
                    label_version.Text = "";
                    btnRestartSignServer.Enabled = false;
                    btnStartSignServer.Enabled = false;
                    btnStopSignServer.Enabled = false;
                    return Status.READ_ONLY;
                }
            }
            catch (Exception e)
            {
                AddLog("取得簽章元件資訊失敗。", LogLevel.Warn);
                logger.Error(e);
                label_processState.Text = "取得簽章元件資訊失敗，請嘗試重啟。";
                label_processState.ForeColor = Color.Red;
                label_version.Text = "";
                btnRestartSignServer.Enabled = false;
                btnStartSignServer.Enabled = true;
                btnStopSignServer.Enabled = false;
                return Status.OFF;
            }
        }

        /// <summary>
        /// 簽章元件狀態通知
        /// </summary>
        /// <param name="status"></param>
        private void ElvoNoStatusNotification(Status? status)
        {
            if (status != null)
            {
                switch (status)
                {
                    case Status.ON:
                        if (Properties.Settings.Default.ElvoNoSwitchNotification)
                        {
                            notifyIcon1.ShowBalloonTip(1000, "簽章元件", "執行中", ToolTipIcon.Info);
                        }
                        break;

                    case Status.OFF:
                        if (Properties.Settings.Default.ElvoNoSwitchNotification)
                        {
                            notifyIcon1.ShowBalloonTip(1000, "簽章元件", "已關閉", ToolTipIcon.Info);
                        }
                        break;

                    case Status.CITRIX_MACHINE_ONLY:
                        if (Properties.Settings.Default.ElvoNoSwitchNotification && this.screenLocked)
                        {
                            notifyIcon1.ShowBalloonTip(1000, "簽章元件", "已關閉", ToolTipIcon.Info);
                        }
                        break;

                    case Status.READ_ONLY:
                        notifyIcon1.ShowBalloonTip(1000, "簽章元件", "沒有權限操作。", ToolTipIcon.Warning);
                        break;
                }
            }
        }

        #endregion Sign Server Methods

        #region Log

        /// <summary>
        /// Matches the two-argument AddLog so both overloads can marshal through it.
        /// </summary>
        private delegate void DelAddLog(string msg, LogLevel level);

        /// <summary>
        /// 新增Log 文字框
        /// </summary>
        /// <param name="msg"></param>
        private void AddLog(string msg, LogLevel level)
        {
            if (this.InvokeRequired)
            {
                DelAddLog callback = new DelAddLog(this.AddLog);
                this.Invoke(callback, msg, level);
            }
            else
            {
                switch (level)
                {
                    case LogLevel.Warn:
                        logger.Warn(msg);
                        break;

                    case LogLevel.Off:
                        break;

                    case LogLevel.Info:
                    default:
                        logger.Info(msg);
                        break;
                }
                // Each line gets a millisecond timestamp in the form yyyy-MM-dd HH:mm:ss.fff, then
                // " | ", the message and CRLF.
                string _msg = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " | " + msg + "\r\n";
                if (textBox1 != null)
                {
                    if (!string.IsNullOrEmpty(tempLogMessage))
                    {
                        _msg = this.tempLogMessage + _msg;
                        tempLogMessage = "";
                    }
                    textBox1.AppendText(_msg);
                }
                else
                {
                    // Before InitializeComponent there is no text box yet, so lines pile up here
                    // in order.
                    tempLogMessage += _msg;
                }
            }
        }

        /// <summary>
        /// 新增Log（預設 level = Info）
        /// </summary>
        /// <param name="msg"></param>
        private void AddLog(string msg)
        {
            // Same marshalling as the two-argument overload, with the level fixed at Info.
            if (this.InvokeRequired)
            {
                DelAddLog callback = new DelAddLog(this.AddLog);
                this.Invoke(callback, msg, LogLevel.Info);
            }
            else
            {
                this.AddLog(msg, LogLevel.Info);
            }
        }

        /// <summary>
        /// Buffered lines come first because they were written earlier than anything in the box;
        /// used by KillOldProcess's error dialog.
        /// </summary>
        private string GetLog()
        {
            string log = "";
            if (!string.IsNullOrEmpty(tempLogMessage))
            {
                log += tempLogMessage;
            }
            if (textBox1 != null)
            {
                log += textBox1.Text;
            }
            return log;
        }

        #endregion Log

        #region Update

        /// <summary>
        /// Shows or hides the three update labels; pnlUpdateInfo's own visibility is handled by
        /// GetCurrentSignServerInfo.
        /// </summary>
        private void DisplayUpdateInfo(bool show)
        {
            label3.Visible = show;
            label_updateInfo.Visible = show;
            label_lastUpdateTime.Visible = show;
        }

        /// <summary>
        /// Takes only the first installed package. A USER package turns on update handling and
        /// shows the Update button and panel; any other type hides them. With no package, nothing
        /// changes and it returns null. It runs on every timer tick, so the UI follows installs and
        /// removals.
        /// </summary>
        private PackageInfo GetCurrentSignServerInfo()
        {
            List<PackageInfo> infos = Utils.GetInstalledSignServerInfos();
            if (infos.Count > 0)
            {
                currentSignServerInfo = infos[0];
                if (currentSignServerInfo.SignServerType == PackageInfo.Type.USER)
                {
                    enableUpdate = true;
                    btnUpdate.Visible = true;
                    pnlUpdateInfo.Visible = true;
                }
                else
                {
                    enableUpdate = false;
                    btnUpdate.Visible = false;
                    pnlUpdateInfo.Visible = false;
                }
                return infos[0];
            }
            return null;
        }

        /// <summary>
        /// Lets the watcher thread run the whole download-and-check on the UI thread and get its
        /// bool result back.
        /// </summary>
        private delegate bool DelDownloadAndCheckUpdate();

        private bool DownloadAndCheckUpdate()
        {
            if (this.InvokeRequired)
            {
                DelDownloadAndCheckUpdate callback = new DelDownloadAndCheckUpdate(this.DownloadAndCheckUpdate);
                // Invoke returns object, so the bool from CheckUpdate is unboxed here.
                return (bool)this.Invoke(callback);
            }
            else
            {
                return CheckUpdate(true);
            }
        }

        /// <summary>
        /// Refreshes the installed info, downloads if asked, and verifies. On success it enables
        /// Update, shows the version, for example "2.1.0 (USER 版)", in a 2-second balloon and
        /// pauses for that long; either way it stamps the check time and shows the update labels.
        /// </summary>
        private bool CheckUpdate(bool downloadUpdate = false)
        {
            bool result = false;

            this.GetCurrentSignServerInfo();

            if (downloadUpdate)
            {
                GetUpdate();
            }

            if (VerifyUpdate())
            {
                string verInfo = $"{updateSignServerInfo.Version} ({updateSignServerInfo.SignServerType.ToString()} 版)";
                result = true;
                label_updateInfo.Text = $"有可用的更新 - {verInfo}";
                label_updateInfo.ForeColor = Color.DarkBlue;
                btnUpdate.Enabled = true;
                notifyIcon1.ShowBalloonTip(2000, "有可用的更新", verInfo, ToolTipIcon.Info);
                Thread.Sleep(2000);
                AddLog($"Update is available: {verInfo}\r\n");
            }
            else
            {
                label_updateInfo.Text = "沒有可用的更新";
                label_updateInfo.ForeColor = Color.DimGray;
                btnUpdate.Enabled = false;
                AddLog($"Update not found.\r\n");
            }
            label_lastUpdateTime.Text = $"[{DateTime.Now.ToString()}]";
            DisplayUpdateInfo(true);
            return result;
        }

        private bool GetUpdate()
        {
            bool result = false;
            RemoveUpdate();
            try
            {
                string filePath = Path.Combine(updateDownloadDir, updateDownloadFileName);
                if (!Directory.Exists(updateDownloadDir))
                {
                    Directory.CreateDirectory(updateDownloadDir);
                }
                if (string.IsNullOrEmpty(getUpdateUrl))
                {
                    throw new Exception("更新網址不正確，無法下載更新檔。");
                }
                else if (!File.Exists(configPath))
                {
                    throw new Exception("找不到白名單，無法驗證更新網址。");
                }
                else
                {
                    Uri url = new Uri(getUpdateUrl);

                    JToken whiteList = JObject.Parse(File.ReadAllText(configPath))["whiteList"];

                    // GetLeftPart(UriPartial.Authority) keeps scheme, host and a non-default port
                    // and drops path and query, so entries must be written in that form with a
                    // trailing slash; the comparison is case-sensitive.
                    if (!JsonConvert.DeserializeObject<List<string>>(whiteList.ToString()).Contains(url.GetLeftPart(UriPartial.Authority) + "/"))
                    {
                        throw new Exception($"不受信任的更新網址: {getUpdateUrl}");
                    }
                    AddLog("Update url verified.");
                }

                using (WebClient MyWebClient = new WebClient())
                {
                    AddLog("Start to download update file.");
                    MyWebClient.DownloadFile(getUpdateUrl, filePath);
                    // Set only after DownloadFile returns, so a failed download leaves
                    // updateFilePath empty.
                    updateFilePath = filePath;
                    result = true;
                }
            }
            catch (Exception e)
            {
                AddLog($"取得更新檔失敗: {e.Message}\r\n");
            }
            finally
            {
                // Runs on success and failure, so the same URL is never downloaded twice without a
                // new info file.
                getUpdateUrl = "";
            }
            return result;
        }

        /// <summary>
        /// Accepts the downloaded MSI only if its version is higher than the installed one and its
        /// signature passes VerifyMsiFile. Any other result, including a missing file, deletes the
        /// download through RemoveUpdate.
        /// </summary>
        private bool VerifyUpdate()
        {
            bool result = false;
            try
            {
                if (string.IsNullOrEmpty(updateFilePath))
                {
                    AddLog($"目前沒有更新檔，結束驗證步驟。");
                    return false;
                }

                if (!File.Exists(updateFilePath))
                {
                    throw new Exception($"找不到更新檔 {updateFilePath}");
                }
                PackageInfo newInfo = new PackageInfo(updateFilePath);
                // Also refreshes currentSignServerInfo, which DoUpdate later reads.
                PackageInfo oldInfo = this.GetCurrentSignServerInfo();

                AddLog($"Update msi version: {newInfo.Version}");

                // CompareTo <= 0 rejects equal versions as well as older ones; with nothing
                // installed the version check is skipped.
                if (oldInfo != null && newInfo.CompareTo(oldInfo) <= 0)
                {
                    throw new Exception("更新檔版本小於執行中版本");
                }

                if (VerifyMsiFile(updateFilePath))
                {
                    updateSignServerInfo = newInfo;
                    result = true;
                }
            }
            catch (Exception e)
            {
                AddLog($"驗證更新檔失敗：\r\n{e.Message}\r\n");
            }
            finally
            {
                if (!result)
                {
                    RemoveUpdate();
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the embedded CMS signature through Crypt32Helper, takes the first signer's
        /// certificate, runs CheckSignature(false), which checks the signature and validates the
        /// certificate, and then requires the certificate's thumbprint to be in signCertWhiteList.
        /// Any exception is logged and gives false.
        /// </summary>
        private bool VerifyMsiFile(string msiFilePath)
        {
            bool result = false;

            try
            {
                AddLog("開始驗簽...\r\n");
                if (File.Exists(msiFilePath))
                {
                    PackageInfo info = new PackageInfo(msiFilePath);
                    AddLog($"Update file: {msiFilePath}");
                    AddLog($"\r\nInfomation: \r\n\r\n{info.ToString()}");

                    X509Certificate signCert = null;
                    bool VerifyResult = false;

                    SignedCms signedCms = Crypt32Helper.GetSignedCmsFromFile(msiFilePath);
                    if (signedCms != null)
                    {
                        signCert = signedCms.SignerInfos.Count > 0 ? signedCms.SignerInfos[0].Certificate : null;
                    }

                    if (signCert == null)
                    {
                        throw new Exception($"Can not get the signature certification of {msiFilePath}");
                    }

                    try
                    {
                        // With verifySignatureOnly=false, a certificate chain that does not
                        // validate throws here as well as a bad signature; the message is shown
                        // before the exception reaches the outer catch.
                        signedCms.CheckSignature(false);
                        VerifyResult = true;
                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        throw ex;
                    }
                    if (VerifyResult && !Array.Exists(this.signCertWhiteList, wl => wl == signCert.GetCertHashString()))
                    {
                        throw new Exception($"不明的數位簽署憑證:\r\n {signCert}");
                    }

                    result = true;
                    AddLog("驗簽成功!\r\n");
                }
                else
                {
                    throw new Exception($"File \"{msiFilePath}\" not found.");
                }
            }
            catch (System.Exception ex)
            {
                AddLog("驗簽失敗...");
                AddLog(ex.Message + "\r\n");
            }
            return result;
        }

        /// <summary>
        /// An empty updateFilePath fails the File.Exists check, so this can be called when nothing
        /// was downloaded.
        /// </summary>
        private void RemoveUpdate()
        {
            if (File.Exists(updateFilePath))
            {
                File.Delete(updateFilePath);
            }
            updateFilePath = "";
            updateSignServerInfo = null;
        }

        private delegate void DelDoUpdate();

        /// <summary>
        /// Re-verifies the file just before installing, because it may have been checked earlier in
        /// a separate call.
        /// </summary>
        private void DoUpdate()
        {
            if (this.InvokeRequired)
            {
                DelDoUpdate callback = new DelDoUpdate(this.DoUpdate);
                this.Invoke(callback);
            }
            else
            {
                if (!File.Exists(updateFilePath))
                {
                    MessageBox.Show("沒有可用的更新!", "", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    return;
                }

                try
                {
                    if (VerifyUpdate())
                    {
                        PackageInfo oldInfo = this.currentSignServerInfo;
                        PackageInfo newInfo = this.updateSignServerInfo;
                        // When the update has the same ProductName and ProductCode as what is
                        // installed, a batch file first uninstalls the old product code with
                        // /passive and then runs the new MSI. Otherwise Utils.MsiInstall installs
                        // it directly.
                        if (oldInfo != null && oldInfo.ProductName == updateSignServerInfo.ProductName && oldInfo.ProductCode == newInfo.ProductCode)
                        {
                            string _updateBat = Path.Combine(updateDownloadDir, "update.bat");
                            if (File.Exists(_updateBat))
                            {
                                File.Delete(_updateBat);
                            }
                            using (StreamWriter writer = new StreamWriter(_updateBat))
                            {
                                writer.WriteLine($"msiexec.exe /x {oldInfo.ProductCode} /passive");
                                writer.WriteLine($"msiexec.exe /i \"{updateFilePath}\"");
                            }

                            // UseShellExecute with a hidden window style starts the batch without
                            // a console; this code does not wait for it to finish.
                            Process p = new Process();
                            p.StartInfo.FileName = _updateBat;
                            p.StartInfo.CreateNoWindow = true;
                            p.StartInfo.RedirectStandardInput = false;
                            p.StartInfo.UseShellExecute = true;
                            p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                            p.Start();
                        }
                        else
                        {
                            Utils.MsiInstall(updateFilePath);
                        }

                        // Close is routed through MainForm_FormClosing, which cancels it unless
                        // Windows is shutting down, so the form ends up minimized to the tray.
                        Close();
                    }
                    else
                    {
                        throw new Exception("更新檔驗證失敗。");
                    }
                }
                catch (Exception e)
                {
                    AddLog($"更新失敗：\r\n{e.Message}\r\n");
                }
            }
        }

        #endregion Update

        #region Open Log File

        /// <summary>
        /// 開啟簽章元件的log檔案
        /// </summary>
        private void OpenElvoNoLogFile()
        {
            var logPropertiesPath = Path.Combine(baseDirectory, "log4cpp.properties");
            string filePath = "";
            if (System.IO.File.Exists(logPropertiesPath))
            {
                string[] lines = System.IO.File.ReadAllLines(logPropertiesPath);
                // The lookahead only excludes lines whose first character is '#'; group 1 captures
                // everything after the '='.
                Regex re = new Regex(@"^(?!#).*fileName\s*=\s*(.*)$");
                foreach (string line in lines)
                {
                    Match match = re.Match(line);
                    if (match.Success)
                    {
                        filePath = match.Groups[1].Value;
                        if (!Path.IsPathRooted(filePath))
                        {
                            filePath = Path.Combine(baseDirectory, filePath);
                        }
                        if (System.IO.File.Exists(filePath))
                        {
                            Process.Start(filePath);
                        }
                        else
                        {
                            AddLog("找不到 log 檔案: " + filePath);
                        }
                        // Stops at the first match even if that file is missing.
                        break;
                    }
                }
            }
            else
            {
                AddLog("無法取得 log 路徑...");
            }
        }

        #endregion Open Log File

        #region Event Handler

        /// <summary>
        /// 結束程式
        /// </summary>
        private void Exit()
        {
            // Cancel is the default button, so pressing Enter does not quit; confirming stops the
            // managed process, unless isCitrix, and then exits.
            if (System.Windows.Forms.MessageBox.Show("關閉後，簽章元件將會被停用，直到您重新執行本程式。\r\n\r\n確定要結束管理程式嗎?", "結束管理程式", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.OK)
            {
                this.StopElvoNo();
                this.Shutdown();
            }
        }

        /// <summary>
        /// Environment.Exit ends the process at once, which gets past the cancel in
        /// MainForm_FormClosing; the tray icon is hidden first so it does not linger.
        /// </summary>
        private void Shutdown()
        {
            this.StopInfoWatcher();
            this.RemoveAllFilesInFolder(appTempDirectory);
            if (notifyIcon1 != null)
            {
                notifyIcon1.Visible = false;
            }
            Environment.Exit(0);
        }

        private void MainForm_Resize(object sender, EventArgs e)
        {
            // Minimizing hides the window so only the tray icon remains; double-clicking the icon
            // restores it.
            if (WindowState == FormWindowState.Minimized)
                Hide();
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a Windows shutdown lets the form close; every other close, including Close()
            // after an update, is cancelled and minimized, which then hides the form.
            if (e.CloseReason == CloseReason.WindowsShutDown)
            {
                this.StopInfoWatcher();
            }
            else
            {
                e.Cancel = true;
                WindowState = FormWindowState.Minimized;
            }
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Removes leftover drop files and downloads once the form has really closed.
            this.RemoveAllFilesInFolder(appTempDirectory);
        }

        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.Show();
            this.WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// Fires every 2000 ms, as set in the designer, so the status labels and update panel
        /// follow outside changes.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            CheckElvoNo();
            GetCurrentSignServerInfo();
        }

        private void btnRestartSignServer_Click(object sender, EventArgs e)
        {
            // Both calls use callByClick=false, so neither does anything while isCitrix is true;
            // CheckElvoNo already disables Restart in that state.
            StopElvoNo();
            StartElvoNo();
        }

        private void btnStartSignServer_Click(object sender, EventArgs e)
        {
            StartElvoNo();
        }

        private void btnStopSignServer_Click(object sender, EventArgs e)
        {
            // The only caller that passes callByClick=true, so it can stop a CitrixUser instance;
            // it never goes through the keep-alive path.
            StopElvoNo(false, false, true);
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            DoUpdate();
        }

        #region Info File Watcher

        /// <summary>
        /// Handles each file or folder created in appTempDirectory. It waits one second for the
        /// writer to finish, then dispatches on the bare file name: "update" and "settings" are
        /// read and then deleted, the SignServerUpdate folder is kept, and anything else is
        /// deleted. It runs on a watcher thread and blocks while update work is marshalled to the
        /// UI thread.
        /// </summary>
        private void _watch_Created(object sender, FileSystemEventArgs e)
        {
            // Only files are removed; File.Exists is false for a directory, so a folder with an
            // unknown name is left in place.
            void deleteUnkwonFile(string filePath)
            {
                if (System.IO.File.Exists(filePath))
                {
                    AddLog($"Unknown file detected: " + filePath, LogLevel.Warn);
                    try
                    {
                        File.Delete(filePath);
                        AddLog("Delete unknown file success.", LogLevel.Off);
                        logger.Warn("Delete unknown file success: " + filePath);
                    }
                    catch (Exception ex)
                    {
                        AddLog("Delete unknown file failed.", LogLevel.Off);
                        logger.Error(ex, "Delete unknown file failed: " + filePath);
                    }
                }
            }

            string filePath = "";
            try
            {
                filePath = e.FullPath;
                Thread.Sleep(1000);
                switch (e.Name)
                {
                    case updateInfoFileName:
                        try
                        {
                            if (this.enableUpdate)
                            {
                                // Expects at least two lines: the download URL, then "1" to
                                // install without asking or anything else to ask first. A shorter
                                // file throws IndexOutOfRange, which the catch logs.
                                var infos = System.IO.File.ReadAllLines(filePath);
                                getUpdateUrl = infos[0];
                                autoUpdate = infos[1] == "1";
                                AddLog($"Find update url: {getUpdateUrl}, auto update: {autoUpdate.ToString().ToLower()}");

                                // The prompt appears only when the download verified and
                                // autoUpdate is false; short-circuiting skips it otherwise.
                                if (DownloadAndCheckUpdate() && (autoUpdate || System.Windows.Forms.MessageBox.Show("立即更新簽章元件？", "有可用的更新", MessageBoxButtons.OKCancel, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.OK))
                                {
                                    DoUpdate();
                                }
                            }
                            else
                            {
                                // Reads currentSignServerInfo, which is set only once an installed
                                // package has been found.
                                logger.Warn("版本(" + this.currentSignServerInfo.SignServerType.ToString() + ")不支援自動更新，略過更新。");
                            }
                        }
                        catch (Exception ex)
                        {
                            AddLog(ex.Message);
                        }
                        finally
                        {
                            // The info file is removed whether or not the update worked, so the
                            // same request is not run again.
                            if (File.Exists(filePath))
                            {
                                AddLog("Delete update info file.");
                                File.Delete(filePath);
                            }
                        }
                        break;

                    case updateDownloadSubDir:
                        // Keeps the update folder GetUpdate creates; a plain file with that name
                        // is removed like any unknown file.
                        if (File.GetAttributes(filePath) != FileAttributes.Directory)
                        {
                            deleteUnkwonFile(filePath);
                        }
                        break;

                    case settingsFileName:
                        try
                        {
                            // Only the first line is parsed, as one JSON object of names to
                            // values. Because type is dynamic, the Parse and TryParse overloads
                            // are chosen at run time from each value's actual type, and a binding
                            // failure lands in the catch below.
                            dynamic types = JsonConvert.DeserializeObject<Dictionary<string, Object>>(File.ReadAllLines(filePath)[0]);
                            foreach (dynamic type in types)
                            {
                                switch (type.Key as string)
                                {
                                    case "KeepAlive":
                                        {
                                            settings.keepAlive = DateTime.Parse(type.Value);
                                            AddLog("keepAlive update to " + settings.keepAlive.ToString("yyyy-MM-dd HH:mm:ss"));
                                            break;
                                        }
                                    case "KeepAliveCheckingInterval":
                                        {
                                            // A value that does not parse keeps the previous
                                            // interval, but the log line still reports the current
                                            // one. The new interval takes effect the next time
                                            // StartCheckingKeepAlive builds a timer.
                                            if (int.TryParse(type.Value, out int minuites))
                                            {
                                                settings.keepAliveCheckInterval = minuites;
                                            }
                                            AddLog($"keepAlive check interval update to {settings.keepAliveCheckInterval} minutes.");
                                            break;
                                        }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            AddLog(ex.Message);
                        }
                        finally
                        {
                            if (File.Exists(filePath))
                            {
                                AddLog("Close settings.");
                                File.Delete(filePath);
                            }
                        }
                        break;

                    default:
                        deleteUnkwonFile(filePath);
                        break;
                }
            }
            catch (Exception ex)
            {
                AddLog("Filewatcher error: " + ex.Message);
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
        }

        #endregion Info File Watcher

        private void label_processState_TextChanged(object sender, EventArgs e)
        {
            // Keeps the tray tooltip in step with the status label, since CheckElvoNo changes that
            // label on every timer tick.
            this.notifyIcon1.Text = $"安鈦簽章元件管理程式\r\n\r\n簽章元件 [{label_processState.Text}]";
        }

        private void 檢視LogLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OpenElvoNoLogFile();
        }

        private void 結束XToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Exit();
        }

        private void 結束ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Exit();
        }

        private void 關於AToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Shown modally, so the main form waits until it is dismissed.
            AboutBox box1 = new AboutBox();
            box1.ShowDialog();
        }

        private void 開啟程式所在目錄ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start(baseDirectory);
        }

        private void 匯出紀錄EToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Saves only what the log box shows, as UTF-8, to a timestamped file named in the form
            // SSAssistant_yyyyMMdd_HHmmss.log.
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.FileName = "SSAssistant_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".log";
            saveFileDialog1.Title = "匯出紀錄";
            saveFileDialog1.Filter = "log files (*.log)|*.log|All files (*.*)|*.*";
            saveFileDialog1.FilterIndex = 1;
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                Stream stream;
                // OpenFile creates or truncates the file the user chose; the writer is disposed in
                // finally so the text is flushed even if writing throws.
                if ((stream = saveFileDialog1.OpenFile()) != null)
                {
                    var streamWriter = new StreamWriter(stream, Encoding.UTF8);
                    try
                    {
                        streamWriter.Write(textBox1.Text);
                        streamWriter.Flush();
                    }
                    finally
                    {
                        streamWriter.Dispose();
                    }

                    stream.Close();
                    MessageBox.Show($"匯出紀錄成功!");
                }
            }
        }

        #endregion Event Handler

        private void 偏好設定ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Modal and centred on this form; the settings it edits live in UserSettingsForm.
            new UserSettingsForm()
            {
                StartPosition = FormStartPosition.CenterParent
            }.ShowDialog(this);
        }

        #region TEST
        /// <summary>
        /// Empty handler; the constructor disables and hides btnTEST.
        /// </summary>
        private void btnTEST_Click(object sender, EventArgs e)
        {
        }

        #endregion TEST
    }
}

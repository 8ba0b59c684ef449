/*
 * Entry point: sets the logging variable, installs a handler for unhandled exceptions, creates the
 * per-user folder and reads the command-line flags. It then migrates settings when required and
 * backs up the configuration before it shows MainForm. If migration or backup throws, the backup
 * is restored and the form is never shown. RestartApplication starts a fresh instance and exits
 * the current one.
 */
using NLog;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace SSAssistant
{
    static class Program
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Default false, and set only when LoadSettingsFromArgument finds the -isDynamicPort flag.
        /// </summary>
        public static bool isDynamicPort = false; // 偵測動態 Port。2024/4/30 v1.1.1.0： Citrix 環境特有的 ElvoNo 配置許可以動態 Port。【需搭配任務捷徑指定參數。ex：-isDynamicPort】

        public static readonly string userProfileAppFolderName = ".SSAssistant";

        /// <summary>
        /// Per-user folder under the profile; Operation keeps its discovered URL file here.
        /// </summary>
        public static readonly string userProfileAppDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), userProfileAppFolderName);

        private static string arguments;

        [STAThread]
        static void Main(string[] args)
        {
            // Set before the first log call, so that log entry already sees the variable.
            LogManager.Configuration.Variables["userProfileAppFolderName"] = userProfileAppFolderName;
            logger.Info($"【Application start. Process id: {Process.GetCurrentProcess().Id}】");

            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(ExHandler);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Does nothing if the folder already exists; it must exist before Operation writes its
            // URL file.
            Directory.CreateDirectory(userProfileAppDir);
            LoadSettingsFromArgument(args);

            bool isUpgradeSuccessfully = true;
            try
            {
                // Upgrade brings forward the previous settings, and Load runs on them. The flag is
                // then cleared and saved, so this block runs only once after an upgrade.
                if (Properties.Settings.Default.UpgradeRequired)
                {
                    Properties.Settings.Default.Upgrade();
                    Managers.SettingManager.Load();
                    Properties.Settings.Default.UpgradeRequired = false;
                    Properties.Settings.Default.Save();
                }
                Managers.ConfigManager.Backup();
            }
            catch
            {
                isUpgradeSuccessfully = false;
            }

            if (!isUpgradeSuccessfully)
            {
                // 異常時回復備份設定檔
                Managers.ConfigManager.Restore();
            }
            else
            {
                Application.Run(new MainForm());
            }
        }

        /// <summary>
        /// Logs the exception, then shows its message and stack trace in a modal box.
        /// </summary>
        private static void ExHandler(object sender, UnhandledExceptionEventArgs args)
        {
            Exception e = (Exception)args.ExceptionObject;
            logger.Error(e);

            MessageBox.Show(
                $"{e.Message}\r\n\r\nStack trace：\r\n{e.StackTrace}",
                "未預知的錯誤！",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error
            );
        }

        /// <summary>
        /// 設定啟動參數並寫log
        /// </summary>
        /// <param name="args">啟動參數</param>
        private static void LoadSettingsFromArgument(string[] args)
        {
            // 紀錄啟動參數
            arguments = string.Join(" ", args);

            // An empty args array joins to "", so nothing is parsed.
            if (string.IsNullOrEmpty(arguments))
            {
                logger.Info("No argument.");
                return;
            }

            // Each argument is upper-cased and trimmed before the match, so "-IsDynamicPort" or
            // "-isdynamicport" sets the flag, and any other argument is ignored.
            logger.Info("Arguments: " + arguments);

            // 將啟動參數指定的值存進對應的變數或物件
            foreach (string arg in args)
            {
                // Demo： TestClient-V2.1.5.exe -isDynamicPort
                if (arg.StartsWith("-") && arg.ToUpper().Trim() == "-ISDYNAMICPORT")
                {
                    // 佈署在 Citrix 時，勾選稀有功能的組別會以參數指定此值。
                    isDynamicPort = true;
                    logger.Info("<Availble> " + arg);
                    continue;
                }
            }
        }

        /// <summary>
        /// Starts a new instance with no arguments, so a -isDynamicPort flag is not passed on, and
        /// then exits this one.
        /// </summary>
        public static void RestartApplication()
        {
            logger.Warn("Restart application now...");
            Process.Start(Application.ExecutablePath, null);
            Application.Exit();
        }
    }
}

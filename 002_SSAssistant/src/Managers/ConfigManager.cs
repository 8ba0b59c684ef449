/*
 * Keeps a copy of the program's per-user configuration file beside it, with a .bak suffix, and can
 * roll the live file back to that copy. Both paths are fixed once when the type is first used.
 * Backup replaces any earlier copy. Restore deletes the live file, moves the copy into its place
 * and then asks Program to restart the application.
 */
using System.Configuration;
using System.IO;

using NLog;

using Newtonsoft.Json;

namespace SSAssistant.Managers
{
    public static class ConfigManager
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private static readonly string configFilePath = GetUserConfigPathSafely();
        private static readonly string configBackupFilePath = configFilePath + ".bak";

        /// <summary>
        /// If the configuration cannot be opened, the path is taken from the file name carried by
        /// the exception, so Backup and Restore still know which file to act on.
        /// </summary>
        private static string GetUserConfigPathSafely()
        {
            try
            {
                return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
            }
            catch (ConfigurationErrorsException exception)
            {
                return exception.Filename;
            }
        }

        public static void Backup()
        {
            if (File.Exists(configFilePath))
            {
                logger.Info($"[Config] Backup to {configBackupFilePath}");
                // The overwrite flag lets each Backup replace the previous copy instead of
                // throwing.
                File.Copy(configFilePath, configBackupFilePath, true);
                logger.Info($"[Config] Backup successful.");
                FormLogManager.AddLog("Backup config success.");
            }
            else
            {
                logger.Warn($"[Config] Backup stop. Not found {configFilePath}");
            }
        }

        public static void Restore()
        {
            logger.Warn($"[Config] Restore now...");
            if (File.Exists(configFilePath))
            {
                logger.Warn($"[Config] Delete origin: {configFilePath}");
                File.Delete(configFilePath);
            }
            // With no backup present, the live file stays deleted and the restart still goes
            // ahead.
            if (File.Exists(configBackupFilePath))
            {
                logger.Warn($"[Config] Restore from backup: {configBackupFilePath}");
                File.Copy(configBackupFilePath, configFilePath, true);
                logger.Warn($"[Config] Delete backup: {configBackupFilePath}");
                File.Delete(configBackupFilePath);
            }
            Program.RestartApplication();
        }
    }
}

/*
 * Saves the Properties.Settings values as a JSON name-to-value map in settings.json under the user
 * profile app directory, with a .bak copy beside it. Save gathers every setting, backs up the
 * current file, rewrites the file and then calls Load to read it back. Load copies values from the
 * file onto the default settings and refreshes the backup when it succeeds. When it fails, it
 * restores the backup and loads again.
 */
using System.Collections.Generic;
using System.Configuration;
using System.IO;

using NLog;

using Newtonsoft.Json;

namespace SSAssistant.Managers
{
    public static class SettingManager
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private static readonly string userProfileAppDir = Program.userProfileAppDir;
        private static readonly string settingsFilePath = Path.Combine(userProfileAppDir, "settings.json");

        private static readonly string settingsBackupFilePath = settingsFilePath + ".bak";

        public static void Save()
        {
            Dictionary<string, object> tmp = new Dictionary<string, object>();

            foreach (var item in Properties.Settings.Default.Properties)
            {
                var key = ((SettingsProperty)item).Name;
                // Assigning by key instead of calling Add keeps the last value if a name repeats,
                // rather than throwing.
                if (tmp.ContainsKey(key))
                {
                    tmp[key] = Properties.Settings.Default[key];
                }
                else
                {
                    tmp.Add(key, Properties.Settings.Default[key]);
                }
            }
            // [backup]
            Backup();

            // The backup taken above holds the previous file, so a later load failure can roll
            // back to it.
            if (File.Exists(settingsFilePath))
            {
                File.Delete(settingsFilePath);
            }

            // The file was just deleted, so AppendAllText writes it fresh; the Load that follows
            // reparses it and refreshes the backup.
            File.AppendAllText(settingsFilePath, JsonConvert.SerializeObject(tmp));
            Load();
        }

        public static void Load()
        {
            if (File.Exists(settingsFilePath))
            {
                try
                {
                    // Values come from a deserialized Properties.Settings instance and are copied
                    // key by key onto the default instance.
                    var tmp = JsonConvert.DeserializeObject<Properties.Settings>(File.ReadAllText(settingsFilePath));

                    foreach (var item in tmp.Properties)
                    {
                        var key = ((SettingsProperty)item).Name;
                        // Only settings that are non-null in memory are overwritten; a setting
                        // that is currently null stays null even if the file holds a value.
                        if (Properties.Settings.Default[key] != null)
                        {
                            Properties.Settings.Default[key] = tmp[key];
                        }
                    }
                    // [backup]
                    Backup();

                }
                catch (System.Exception e)
                {
                    // Any read or parse failure is logged and rolls back to the backup, which is
                    // then loaded; with no backup left the file on disk stays absent and the
                    // settings in memory keep their current values.
                    logger.Error(e);
                    Restore();
                    // Restore deletes the backup after copying it, so this recursion ends. If the
                    // restored file also fails, the second Restore finds no backup and leaves no
                    // file, and the third Load returns at once.
                    Load();
                }
            }
        }

        public static void Backup()
        {
            // Replaces any earlier backup; when no settings file exists, the old backup is kept.
            if (File.Exists(settingsFilePath))
            {
                logger.Info($"[Setting] Backup to {settingsBackupFilePath}");
                File.Copy(settingsFilePath, settingsBackupFilePath, true);
                logger.Info($"[Setting] Backup successful.");
                FormLogManager.AddLog("Backup settings success.");
            }
            else
            {
                logger.Warn($"[Setting] Backup stop. Not found {settingsFilePath}");
            }
        }

        /// <summary>
        /// Unlike the config Restore, this does not restart the program; the caller in Load reloads
        /// instead.
        /// </summary>
        public static void Restore()
        {
            logger.Warn($"[Setting] Restore now...");

            if (File.Exists(settingsFilePath))
            {
                logger.Warn($"[Setting] Delete origin: {settingsFilePath}");
                File.Delete(settingsFilePath);
            }
            if (File.Exists(settingsBackupFilePath))
            {
                logger.Warn($"[Setting] Restore backup: {settingsBackupFilePath}");
                // Copying and then deleting acts as a move, so a backup can be restored only once.
                File.Copy(settingsBackupFilePath, settingsFilePath, true);
                logger.Warn($"[Setting] Delete backup: {settingsBackupFilePath}");
                File.Delete(settingsBackupFilePath);
            }
        }
    }
}

/*
 * Finds running processes with the configured executable name and classifies each by owner,
 * install folder and listening ports. All lists the processes by name, and Parse wraps each one
 * and records its ports. A process with the same owner as this program is User when it runs
 * outside Program Files (x86). Inside that folder, it is CitrixUser if it has exactly one port
 * that is not a common one, and Machine otherwise. A process with another owner becomes
 * CitrixMachine only when the service reports dynamic ports and its first port is common;
 * otherwise it is Unknown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace SSAssistant.ElvoNo
{
    public class ProcessInfo // ElvoNo 程序屬性
    {
        private Process originProcess; // 從 Process.GetProcessesByName() 來的原始物件。

        public Process Process { get { return originProcess; } } // 排程器要用。

        /// <summary>
        /// MainModule can throw for processes this program cannot access, so All reads this only
        /// for same-owner processes.
        /// </summary>
        private string runningPath { get { return originProcess.MainModule.FileName; } }

        /// <summary>
        /// Ports are kept as strings so they can be matched against the configured common-port
        /// strings.
        /// </summary>
        public List<string> listeningPorts = new List<string>();

        public bool accessible = false; // 程式可否存取（程式是否與排程器同擁有者）

        public Type type = Type.Unknown; // ElvoNo 的任務啟動身分

        public enum Type
        {
            Unknown = 0, // 未知。exe 不存在、非當前使用者、排除常用 Port 但實際上不是正牌 sign server
            User = 1, // 使用者端。exe 存在、當前使用者、特殊安裝情境： Port 則是為 v1.0.0.0、執行檔（排程器的任務命令）不是在 Program Files (x86)
            Machine = 2, // 主機端。exe 存在、當前使用者、特殊安裝情境： Port 則是為 v1.0.0.0、執行檔（排程器的任務命令）是在 Program Files (x86)
            CitrixUser = 3, // 使用者端。exe 存在、當前使用者、排除常用 Port：50737, 50739, 50741, 50743
            CitrixMachine = 4, // 主機端。在 Programe Files (x86) 子目錄、沒有排程、使用常用 Port：50737, 50739, 50741, 50743
        }

        /// <summary>
        /// 取得所有執行中的 ElvoNo 程式相關屬性。
        /// </summary>
        public static List<ProcessInfo> All()
        {
            List<ProcessInfo> results = new List<ProcessInfo>();

            Process currentProcess = Process.GetCurrentProcess();

            Process[] allSignProcess = Process.GetProcessesByName(Properties.Settings.Default.ElvoNoExeName);
            List<string> ports = Properties.Settings.Default.ElvoNoCommonPorts.Cast<string>().ToList();

            foreach (Process item in allSignProcess)
            {
                ProcessInfo program;
                bool isElvoNo = Parse(item, out program);
                if (!isElvoNo)
                {
                    continue;
                }

                program.accessible = Utils.IsSameOwner(program.originProcess, currentProcess);

                if (program.accessible)
                {
                    var progFilesX86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
                    if (!Utils.IsPathInDirectoryOrSubdirectory(program.runningPath, progFilesX86))
                    {
                        program.type = ProcessInfo.Type.User; // 情境：以本機安裝release版，ElvoNo-v1.0.0.0 支援動態 Port。
                    }
                    else
                    {
                        // Example: a single port not in the common list gives CitrixUser, while no
                        // ports, two ports or one common port give Machine.
                        if (program.listeningPorts.Count == 1 && !ports.Contains(program.listeningPorts.FirstOrDefault()))
                        {
                            program.type = ProcessInfo.Type.CitrixUser; // 情境： Citrix Xenapp 使用者端。
                        }
                        else
                        {
                            program.type = ProcessInfo.Type.Machine; // 情境：以本機安裝release 版 ElvoNo-| v1.0.0.0 支援動態 Port。由於和主機角色的可執行檔放在同目錄，所以目錄特徵有重疊處。
                        }
                    }
                }
                else if (Operation.IsDynamicPort() && ports.Contains(program.listeningPorts.FirstOrDefault()))
                {
                    program.type = ProcessInfo.Type.CitrixMachine; // 情境：沒有特定排程，直接在主機用到，port: 50737, 50739, 50741, 50743
                }
                else
                {
                    program.type = ProcessInfo.Type.Unknown;
                }
                results.Add(program);
            }

            return results;
        }

        /// <summary>
        /// The name must match exactly, with case counted; otherwise elvoNoProcess is null and the
        /// result is false.
        /// </summary>
        public static bool Parse(Process process, out ProcessInfo elvoNoProcess)
        {
            if (!process.ProcessName.Equals(Properties.Settings.Default.ElvoNoExeName))
            {
                elvoNoProcess = null;
                return false; // 不是 ElvoNo。
            }

            elvoNoProcess = new ProcessInfo(process);

            // 程式佔用的連接埠
            elvoNoProcess.listeningPorts = Utils.GetListeningPortByProcessId(elvoNoProcess.originProcess.Id);

            return true; // 是 ElvoNo。
        }

        /// <summary>
        /// Private, so instances are made only through Parse.
        /// </summary>
        private ProcessInfo(Process process)
        {
            this.originProcess = process;
        }
    }
}

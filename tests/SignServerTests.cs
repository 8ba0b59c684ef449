/*
 * These tests check how SSAssistant finds and talks to the ElvoNo.exe process listening on
 * loopback port 53740. They also cover its helpers that classify installed packages, compare
 * versions, test whether a path lies inside a directory, and read netstat rows. Tests that need
 * the process start it with StartComponent and keep it in the component field so Dispose can end
 * it. Operation keeps its discovery in static fields, so NewProcess resets them before any test
 * that must discover again. Other tests steer the code through the MSI_STUB_PRODUCTS and PATH
 * environment variables and restore them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using SSAssistant;
using SSAssistant.ElvoNo;
using SSAssistant.Managers;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs the signing component stand-in beside SSAssistant.exe and ends it after each test.
    /// </summary>
    public class SignServerTests : IDisposable
    {
        /// <summary>
        /// Stays null in tests that never start the process, which is why Dispose checks it.
        /// </summary>
        private Process component;

        public static Process StartComponent()
        {
            var process = Process.Start(Path.Combine(Ui.Folder, "ElvoNo.exe"));
            // WaitUntil polls every 100 ms for up to 15 seconds, and a refused connect only means
            // the process is not ready yet, so the assertion fails only if the port never opens.
            Assert.True(Ui.WaitUntil(() =>
            {
                try
                {
                    // The probe connection is closed at once, because only a successful connect
                    // matters.
                    using (new TcpClient("127.0.0.1", 53740)) return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            }));
            return process;
        }

        public void Dispose()
        {
            if (component != null && !component.HasExited)
            {
                // WaitForExit makes sure the process is gone before the next test starts its own.
                component.Kill();
                component.WaitForExit();
            }
        }

        /// <summary>Forgets the discovery of an earlier test, as a new process would.</summary>
        private static void NewProcess()
        {
            // These are private static fields found by name: if either name stops matching,
            // GetField returns null and SetValue throws.
            typeof(Operation).GetField("ElvoNoCalled", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            typeof(Operation).GetField("_url", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, "");
            // File.Delete throws DirectoryNotFoundException when this folder is missing, so it
            // must exist before a test deletes the saved URL file.
            Directory.CreateDirectory(Program.userProfileAppDir);
        }

        [Fact]
        public void AllFindsTheRunningComponentWithItsPortAndType()
        {
            component = StartComponent();

            // Fails when any other instance is running as well as when none is found.
            var info = Assert.Single(ProcessInfo.All());

            Assert.Equal(component.Id, info.Process.Id);
            Assert.Equal(new List<string> { "53740" }, info.listeningPorts);
            Assert.True(info.accessible);
            Assert.Equal(ProcessInfo.Type.User, info.type);
        }

        [Fact]
        public void OperationAsksTheComponentAndSavesTheUrlThatAnswered()
        {
            component = StartComponent();
            NewProcess();
            string saved = Path.Combine(Program.userProfileAppDir, "atsiURL.txt");
            // Deleting first means the read below proves this call wrote the file; deleting a
            // missing file does nothing.
            File.Delete(saved);

            Assert.Equal("1.0.0.0", Operation.GetVersion());
            Assert.False(Operation.IsDynamicPort());
            Assert.Equal("http://localhost:53740", File.ReadAllText(saved));
        }

        [Fact]
        public void OperationWithoutComponentAnswersEmptyAndLogsTheFailure_ThenFindsItOnceItRuns()
        {
            NewProcess();
            var logged = new List<string>();
            Action<string> log = message => logged.Add(message);
            // OnLog is static, so the handler is removed in finally to keep it from collecting
            // other tests' messages.
            FormLogManager.OnLog += log;
            try
            {
                Assert.Equal("", Operation.GetVersion());
                Assert.False(Operation.IsDynamicPort());
            }
            finally
            {
                FormLogManager.OnLog -= log;
            }

            Assert.Contains(logged, m => m.StartsWith("Call ElvoNo [get_version] failed"));
            Assert.Contains(logged, m => m.StartsWith("Call ElvoNo [isDynamicPort] failed"));

            // No reset happens between the failed calls and this one, so an earlier failure must
            // not stop the next call from finding the process.
            component = StartComponent();
            Assert.Equal("1.0.0.0", Operation.GetVersion());
        }

        [Fact]
        public void InstalledSignServersAreTheProductsNamedElvoNo()
        {
            string list = Path.GetTempFileName();
            // Each row is product code, name and version separated by bars.
            File.WriteAllLines(list, new[]
            {
                "{11111111-1111-1111-1111-111111111111}|ElvoNo User|1.2.0.0",
                "{22222222-2222-2222-2222-222222222222}|Office Tools|16.0",
                "{33333333-3333-3333-3333-333333333333}|ElvoNo Machine|1.1.0.0",
            });
            Environment.SetEnvironmentVariable("MSI_STUB_PRODUCTS", list);
            try
            {
                var infos = Utils.GetInstalledSignServerInfos();

                // The non-ElvoNo row is dropped and the order of the others is kept.
                Assert.Equal(new[] { "ElvoNo User", "ElvoNo Machine" }, infos.Select(i => i.ProductName));
                Assert.Equal(new[] { PackageInfo.Type.USER, PackageInfo.Type.MACHINE }, infos.Select(i => i.SignServerType).ToArray());
                Assert.Equal(new[] { "1.2.0.0", "1.1.0.0" }, infos.Select(i => i.Version));
                Assert.Equal("{33333333-3333-3333-3333-333333333333}", infos[1].ProductCode);
            }
            finally
            {
                Environment.SetEnvironmentVariable("MSI_STUB_PRODUCTS", null);
                File.Delete(list);
            }
        }

        /// <summary>
        /// A trailing "User" wins over an earlier "Machine", and the lowercase "user" row gives
        /// UNKNOWN, so the match is case-sensitive.
        /// </summary>
        [Theory]
        [InlineData("ElvoNo User", PackageInfo.Type.USER)]
        [InlineData("ElvoNo Machine", PackageInfo.Type.MACHINE)]
        [InlineData("ElvoNo Machine for User", PackageInfo.Type.USER)]
        [InlineData("ElvoNo", PackageInfo.Type.UNKNOWN)]
        [InlineData("ElvoNo user", PackageInfo.Type.UNKNOWN)]
        public void PackageTypeComesFromTheProductName(string productName, PackageInfo.Type type)
        {
            Assert.Equal(type, new PackageInfo(productName, "{00000000-0000-0000-0000-000000000000}").SignServerType);
        }

        [Theory]
        [InlineData("1.10.0.0", "1.9.0.0", 1)]
        [InlineData("1.2.0.0", "1.2.0.0", 0)]
        [InlineData("1.2", "1.2.0.1", -1)]
        [InlineData("", "1.2.0.0", -1)]
        public void PackagesCompareByVersionNumbers(string version, string other, int sign)
        {
            var package = new PackageInfo("ElvoNo User", "{0}") { Version = version };
            var otherPackage = new PackageInfo("ElvoNo User", "{0}") { Version = other };

            Assert.Equal(sign, Math.Sign(package.CompareTo(otherPackage)));
        }

        /// <summary>
        /// The directory matches without regard to case. A trailing separator on it, a mere name
        /// prefix such as /opt/pfx, the directory itself and an empty directory all give false.
        /// </summary>
        [Theory]
        [InlineData("/opt/pf/ElvoNo/ElvoNo.exe", "/opt/pf", true)]
        [InlineData("/opt/pf/ElvoNo.exe", "/OPT/PF", true)]
        [InlineData("/opt/pf/ElvoNo.exe", "/opt/pf/", false)]
        [InlineData("/opt/pfx/ElvoNo.exe", "/opt/pf", false)]
        [InlineData("/opt/pf", "/opt/pf", false)]
        [InlineData("/home/user/ElvoNo.exe", "", false)]
        public void PathIsInsideOnlyBelowTheDirectory(string path, string directory, bool inside)
        {
            Assert.Equal(inside, Utils.IsPathInDirectoryOrSubdirectory(path, directory));
        }

        [Fact]
        public void OnlyLoopbackListeningRowsOfTheProcessGivePorts()
        {
            string folder = Path.Combine(Path.GetTempPath(), "netstat-rows");
            Directory.CreateDirectory(folder);
            string netstat = Path.Combine(folder, "netstat");
            File.WriteAllText(netstat, string.Join("\n",
                "#!/bin/sh",
                "echo '  TCP    127.0.0.1:50737        0.0.0.0:0              LISTENING       4321'",
                "echo '  TCP    127.0.0.1:50739        0.0.0.0:0              LISTENING       14321'",
                "echo '  TCP    127.0.0.1:50741        0.0.0.0:0              LISTENING       43210'",
                "echo '  TCP    127.0.0.1:50743        127.0.0.1:50800        ESTABLISHED     4321'",
                "echo '  TCP    0.0.0.0:50745          0.0.0.0:0              LISTENING       4321'",
                "echo '  TCP    127.0.0.1:50747        0.0.0.0:0              LISTENING       4321'",
                ""));
            Process.Start("chmod", $"+x \"{netstat}\"").WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // Putting the folder first makes this script run instead of any netstat already on
            // PATH.
            Environment.SetEnvironmentVariable("PATH", folder + Path.PathSeparator + path);
            try
            {
                Assert.Equal(new List<string> { "50737", "50747" }, Utils.GetListeningPortByProcessId(4321));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }
    }
}

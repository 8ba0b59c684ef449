/*
 * ProgramTests runs Tests.exe as its own process. Its StartAndExit entry point calls SSAssistant's
 * entry point with a timer that inspects MainForm, leaves an update.msi behind and picks 結束. The
 * test then checks the exit code and the printed line, that no ElvoNo process survives, that the
 * temp folder is empty and that a log records the start.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using SSAssistant;
using Xunit;

namespace Tests
{
    public class ProgramTests
    {
        [Fact]
        public async Task StartsInTheTray_ExitStopsTheComponentAndEmptiesTheTempFolder()
        {
            // ElvoNo processes from earlier tests are killed first, so the final ComponentRunning
            // check reflects only this run.
            MainFormFixture.StopComponents();
            var run = Process.Start(new ProcessStartInfo(Path.Combine(Ui.Folder, "Tests.exe"))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // Stdout is read asynchronously before WaitForExit, so a full output pipe cannot block
            // the child.
            var output = run.StandardOutput.ReadToEndAsync();

            // The child gets up to 60000 ms to exit.
            Assert.True(run.WaitForExit(60000));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("hidden, in the tray, component running", (await output).Trim());
            Assert.False(MainFormFixture.ComponentRunning);
            Assert.Empty(Directory.GetFiles(Path.Combine(Environment.GetEnvironmentVariable("TEMP"), "ssassistant"), "*", SearchOption.AllDirectories));
            Assert.Contains(Directory.GetFiles(Path.Combine(Program.userProfileAppDir, "logs")), log => File.ReadAllText(log).Contains("【Application start."));
        }
    }

    /// <summary>
    /// Tests.exe: starts SSAssistant as its start command does (Program.Main); once MainForm is
    /// up, prints how it shows, leaves a download behind and chooses 結束, answering OK.
    /// </summary>
    static class StartAndExit
    {
        [STAThread]
        static void Main()
        {
            var timer = new Timer { Interval = 500 };
            timer.Tick += (s, e) =>
            {
                // Polled every 500 ms until MainForm is open; the timer then stops so the rest
                // runs once.
                var form = Application.OpenForms.OfType<MainForm>().FirstOrDefault();
                if (form == null)
                {
                    return;
                }
                timer.Stop();
                Console.WriteLine($"{(form.Visible ? "shown" : "hidden")}, {(Ui.Field<NotifyIcon>(form, "notifyIcon1").Visible ? "in the tray" : "no tray icon")}, component {(MainFormFixture.ComponentRunning ? "running" : "stopped")}");
                string download = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), "ssassistant", "SignServerUpdate");
                Directory.CreateDirectory(download);
                File.WriteAllText(Path.Combine(download, "update.msi"), "");

                // Every 300 ms, OK is pressed on any other visible form, so boxes raised while the
                // 結束 click runs are answered.
                var answer = new Timer { Interval = 300 };
                answer.Tick += (s2, e2) =>
                {
                    var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form && f.Visible);
                    if (box != null)
                    {
                        Ui.Press(box, DialogResult.OK);
                    }
                };
                answer.Start();
                Ui.Field<ToolStripMenuItem>(form, "結束XToolStripMenuItem").PerformClick();
            };
            timer.Start();
            // SSAssistant's entry point is invoked by reflection with empty args on this STA
            // thread, after the timer has been started.
            typeof(MainForm).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
        }
    }
}

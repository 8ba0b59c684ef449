/*
 * Integration tests of SSAssistant's MainForm through one shared MainFormFixture. The fixture
 * points the form's program folder at Ui.Folder, sets MSI_STUB_PRODUCTS to a one-line product
 * list, then creates and shows the form once. Tests drive it by writing files into the ssassistant
 * folder under TEMP and waiting for them to vanish, by feeding session messages to WndProc, or by
 * calling private members by name, and they judge the result from the text the form appended to
 * its log box meanwhile. Dispose unhooks logging, stops the form, kills ElvoNo processes and
 * restores the whitelist and environment.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SSAssistant;
using SSAssistant.Managers;
using Xunit;

namespace Tests
{
    /// <summary>
    /// MainForm as Program.Main builds it, on the UI thread, with an installed User package (so
    /// updates are allowed) and the signing component stand-in that it starts itself.
    /// </summary>
    public sealed class MainFormFixture : IDisposable
    {
        /// <summary>
        /// IClassFixture creates this once for the whole MainFormTests class, so settings,
        /// whitelist and running components carry over from test to test.
        /// </summary>
        public readonly MainForm Form;
        /// <summary>
        /// The folder Drop writes into; if TEMP is unset, Path.Combine throws on the null.
        /// </summary>
        public readonly string Folder = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), "ssassistant");
        /// <summary>
        /// AllowUpdatesFrom overwrites this file and Dispose writes the text read into
        /// shippedWhiteList back.
        /// </summary>
        public readonly string WhiteList = Path.Combine(Ui.Folder, "config.txt");
        private readonly string shippedWhiteList;
        /// <summary>
        /// GetTempFileName creates the empty file at once; the constructor fills it and Dispose
        /// deletes it.
        /// </summary>
        private readonly string products = Path.GetTempFileName();

        public MainFormFixture()
        {
            // The program folder: without an AppDomain of their own, the tests run from the test host's.
            typeof(MainForm).GetField("baseDirectory", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, Ui.Folder);
            // Read before any test overwrites it; File.ReadAllText throws if config.txt is absent
            // from Ui.Folder.
            shippedWhiteList = File.ReadAllText(WhiteList);
            // One line of GUID, product name and version separated by |, written before
            // MSI_STUB_PRODUCTS names the file.
            File.WriteAllText(products, "{3F2A6C1E-8B4D-4E7A-9C15-2D6B8E0F4A71}|ElvoNo User|1.0.0.0\n");
            Environment.SetEnvironmentVariable("MSI_STUB_PRODUCTS", products);
            // Shown as Application.Run shows it: minimized, it hides itself in the tray.
            Form = Ui.Run(() =>
            {
                // Built only after baseDirectory and MSI_STUB_PRODUCTS are set, so the constructor
                // already finds the test values.
                var form = new MainForm();
                form.Show();
                return form;
            });
        }

        /// <summary>
        /// Read from the private textBox1 by name on each access, so every read returns the current
        /// log text.
        /// </summary>
        public string Log => Ui.Run(() => Ui.Field<TextBox>(Form, "textBox1").Text);

        /// <summary>Runs action and returns what MainForm logged meanwhile.</summary>
        public string Logged(Action action)
        {
            // Everything after the old length is new output; with 120 characters before and 150
            // after, the last 30 are returned. If the text got shorter, Substring throws.
            int mark = Log.Length;
            action();
            return Log.Substring(mark);
        }

        /// <summary>
        /// True while any process named ElvoNo exists, whoever started it.
        /// </summary>
        public static bool ComponentRunning => Process.GetProcessesByName("ElvoNo").Length > 0;

        /// <summary>
        /// Each kill is awaited with WaitForExit, so a ComponentRunning check right after sees none
        /// of these processes.
        /// </summary>
        public static void StopComponents()
        {
            foreach (var process in Process.GetProcessesByName("ElvoNo"))
            {
                process.Kill();
                process.WaitForExit();
            }
        }

        public void AllowUpdatesFrom(string origin)
        {
            // Replaces config.txt with a whiteList array holding only this origin, so earlier
            // allowed origins are gone.
            File.WriteAllText(WhiteList, "{\"whiteList\": [\"" + origin + "\"]}");
        }

        /// <summary>
        /// Drops a file into the watched folder, waits until MainForm has taken it away and
        /// returns what it logged meanwhile.
        /// </summary>
        public string Drop(string name, string content)
        {
            string path = Path.Combine(Folder, name);
            return Logged(() =>
            {
                File.WriteAllText(path, content);
                // The file must disappear within Ui.WaitUntil's limit, and the returned log slice
                // covers the whole wait.
                Assert.True(Ui.WaitUntil(() => !File.Exists(path)));
            });
        }

        /// <summary>Delivers WM_WTSSESSION_CHANGE, which only Windows sends.</summary>
        public void Session(int change)
        {
            // WndProc is protected, so it is called by name; wParam carries the change code such
            // as WTS_SESSION_LOCK, lParam is zero.
            Ui.Run(() => Ui.Call(Form, "WndProc", Message.Create(Form.Handle, 0x2b1, (IntPtr)change, IntPtr.Zero)));
        }

        public void Dispose()
        {
            // A delegate with the same target and method compares equal, so if MainForm subscribed
            // its own AddLog, -= removes it and later log events no longer reach the disposed
            // form.
            FormLogManager.OnLog -= (Action<string>)Delegate.CreateDelegate(typeof(Action<string>), Form, "AddLog");
            Ui.Run(() =>
            {
                Ui.Call(Form, "StopInfoWatcher");
                Form.Dispose();
            });
            // Components still running are killed only after the form is gone; the shipped
            // whitelist, the variable and the product file are then restored or removed.
            StopComponents();
            File.WriteAllText(WhiteList, shippedWhiteList);
            Environment.SetEnvironmentVariable("MSI_STUB_PRODUCTS", null);
            File.Delete(products);
        }
    }

    /// <summary>
    /// xUnit runs the tests of one class one after another on the shared form, so each test writes
    /// the settings or whitelist it relies on itself.
    /// </summary>
    public class MainFormTests : IClassFixture<MainFormFixture>
    {
        /// <summary>
        /// Change codes that Session passes as wParam.
        /// </summary>
        private const int WTS_SESSION_LOCK = 0x7;
        private const int WTS_SESSION_UNLOCK = 0x8;

        private readonly MainFormFixture main;

        public MainFormTests(MainFormFixture main)
        {
            this.main = main;
        }

        /// <summary>Serves a file that is no .msi at any path of a free local port, counting requests.</summary>
        private sealed class UpdateServer : IDisposable
        {
            /// <summary>
            /// Each request is counted and answered with the bytes of "not an msi"; only then is
            /// the next request awaited.
            /// </summary>
            private readonly HttpListener listener = new HttpListener();
            public readonly string Origin;
            public int Requests;

            public UpdateServer()
            {
                // Port 0 lets the system pick a free loopback port; the probe only reads it and is
                // stopped before HttpListener binds the same port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                // HttpListener prefixes must end in /, and the same string is what the tests
                // whitelist.
                Origin = $"http://localhost:{((IPEndPoint)probe.LocalEndpoint).Port}/";
                probe.Stop();
                listener.Prefixes.Add(Origin);
                listener.Start();
                listener.BeginGetContext(Serve, null);
            }

            /// <summary>
            /// Once Dispose closes the listener, the pending callback's EndGetContext throws;
            /// returning without re-arming ends the serve loop.
            /// </summary>
            private void Serve(IAsyncResult result)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.EndGetContext(result);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    return;
                }
                // Serve runs on a thread-pool callback while the test reads Requests on its own
                // thread, hence Interlocked.
                Interlocked.Increment(ref Requests);
                byte[] body = Encoding.ASCII.GetBytes("not an msi");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
                // Re-armed only after a full response, so requests are served one at a time.
                listener.BeginGetContext(Serve, null);
            }

            public void Dispose() => listener.Close();
        }

        [Fact]
        public void UpdateFromAWhitelistedUrlIsDownloadedThenStopsWhereTheMsiIsRead()
        {
            using (var server = new UpdateServer())
            {
                main.AllowUpdatesFrom(server.Origin);

                // Line one is the download URL, line two the install-without-asking flag; the URL
                // must be fetched once, accepted, and then fail verification with no update.msi
                // left in SignServerUpdate.
                string log = main.Drop("update", server.Origin + "ElvoNo.msi\n1\n");

                Assert.Equal(1, server.Requests);
                Assert.Contains("Update url verified.", log);
                Assert.Contains("驗證更新檔失敗", log);
                Assert.False(File.Exists(Path.Combine(main.Folder, "SignServerUpdate", "update.msi")));
            }
        }

        /// <summary>
        /// The expected results say the host is compared case-insensitively and the path ignored,
        /// and port 80 matches an origin without a port. https, port 8001 or a host that only
        /// begins with localhost are refused, and null deletes the whitelist.
        /// </summary>
        [Theory]
        [InlineData("http://localhost:8000/ElvoNo.msi", "http://localhost:8000/", true)]
        [InlineData("http://LOCALHOST:8000/v2/ElvoNo.msi", "http://localhost:8000/", true)]
        [InlineData("http://localhost:80/ElvoNo.msi", "http://localhost/", true)]
        [InlineData("https://localhost:8000/ElvoNo.msi", "http://localhost:8000/", false)]
        [InlineData("http://localhost:8001/ElvoNo.msi", "http://localhost:8000/", false)]
        [InlineData("http://localhost.evil.example:8000/ElvoNo.msi", "http://localhost:8000/", false)]
        [InlineData("http://localhost:8000/ElvoNo.msi", null, false)]
        public void OnlyUrlsOfAWhitelistedOriginAreDownloaded(string url, string origin, bool admitted)
        {
            // A null origin removes config.txt entirely, so the refusal must read 找不到白名單 instead
            // of 不受信任的更新網址.
            if (origin == null)
            {
                File.Delete(main.WhiteList);
            }
            else
            {
                main.AllowUpdatesFrom(origin);
            }

            string log = main.Logged(() => Ui.Run(() =>
            {
                // Sets the private getUpdateUrl and calls GetUpdate by name, skipping the update
                // file and its second line.
                Ui.SetField(main.Form, "getUpdateUrl", url);
                Ui.Call(main.Form, "GetUpdate");
            }));

            // Exactly one of the two outcomes, accepted or refused, must be logged for each case.
            Assert.Equal(admitted, log.Contains("Update url verified."));
            Assert.Equal(!admitted, log.Contains(origin == null ? "找不到白名單" : "不受信任的更新網址"));
        }

        [Theory]
        [InlineData("1", true)]
        [InlineData("0", false)]
        [InlineData("", false)]
        public void SecondLineOneOfTheUpdateFileMeansInstallWithoutAsking(string second, bool auto)
        {
            // Only line two matters here: 1 must set autoUpdate, while 0 or an empty line must
            // leave it false.
            main.Drop("update", "http://localhost:1/ElvoNo.msi\n" + second + "\n");

            Assert.Equal(auto, Ui.Run(() => Ui.Field<bool>(main.Form, "autoUpdate")));
        }

        [Fact]
        public void UpdateFileWithoutItsSecondLineIsDeletedAndNothingIsDownloaded()
        {
            // With no second line, the log must show IndexOutOfRangeException's message and no
            // download start, while Drop still requires the file to be taken away.
            string log = main.Drop("update", "http://localhost:1/ElvoNo.msi");

            Assert.Contains("Index was outside the bounds of the array.", log);
            Assert.DoesNotContain("Start to download", log);
        }

        /// <summary>
        /// Writes the timestamp as yyyy-MM-dd HH:mm:ss, for example 2030-01-01 08:00:00, and the
        /// interval as the quoted string 5.
        /// </summary>
        private static string KeepAlive(DateTime until)
        {
            return "{\"KeepAlive\": \"" + until.ToString("yyyy-MM-dd HH:mm:ss") + "\", \"KeepAliveCheckingInterval\": \"5\"}";
        }

        [Fact]
        public void LockedSessionKeepsTheComponentUntilKeepAliveHasPassed_UnlockStartsItAgain()
        {
            // An hour ahead: locking must leave ElvoNo running.
            main.Drop("settings", KeepAlive(DateTime.Now.AddHours(1)));
            main.Session(WTS_SESSION_LOCK);
            Assert.True(MainFormFixture.ComponentRunning);
            main.Session(WTS_SESSION_UNLOCK);

            // A minute in the past: locking must stop ElvoNo, and the following unlock must start
            // it again.
            main.Drop("settings", KeepAlive(DateTime.Now.AddMinutes(-1)));
            main.Session(WTS_SESSION_LOCK);
            Assert.False(MainFormFixture.ComponentRunning);

            main.Session(WTS_SESSION_UNLOCK);
            Assert.True(MainFormFixture.ComponentRunning);
        }

        /// <summary>
        /// Each case starts from 2030-01-01 08:00:00 with interval 5 and then drops a one-entry
        /// file. A KeepAlive or interval that parses replaces only its own field; next week or ten
        /// leaves both as they were. For example, 10 gives interval 10 and keeps the 2030 date.
        /// </summary>
        [Theory]
        [InlineData("\"KeepAlive\": \"2031-02-03 04:05:06\"", "2031-02-03 04:05:06", 5)]
        [InlineData("\"KeepAlive\": \"next week\"", "2030-01-01 08:00:00", 5)]
        [InlineData("\"KeepAliveCheckingInterval\": \"10\"", "2030-01-01 08:00:00", 10)]
        [InlineData("\"KeepAliveCheckingInterval\": \"ten\"", "2030-01-01 08:00:00", 5)]
        public void SettingsFileChangesOnlyWhatParses(string entry, string keepAlive, int interval)
        {
            main.Drop("settings", KeepAlive(new DateTime(2030, 1, 1, 8, 0, 0)));

            main.Drop("settings", "{" + entry + "}");

            // Reads the private settings object by name to compare both fields.
            var settings = Ui.Run(() => Ui.Field<Settings>(main.Form, "settings"));
            Assert.Equal(DateTime.Parse(keepAlive), settings.keepAlive);
            Assert.Equal(interval, settings.keepAliveCheckInterval);
        }

        /// <summary>
        /// Any other name must be removed too, including Settings in another case, update.msi and
        /// the download folder's name; a directory of that name is deleted first so the file can be
        /// written.
        /// </summary>
        [Theory]
        [InlineData("readme.txt")]
        [InlineData("Settings")]
        [InlineData("update.msi")]
        [InlineData("SignServerUpdate")]
        public void AnyOtherFileIsDeleted(string name)
        {
            string path = Path.Combine(main.Folder, name);
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }

            main.Drop(name, "?");
        }

        [Fact]
        public void FoldersStay()
        {
            // Unlike files, a folder created in the watched folder must still exist after 2000 ms.
            string download = Path.Combine(main.Folder, "SignServerUpdate");
            if (Directory.Exists(download))
            {
                Directory.Delete(download, true);
            }

            Directory.CreateDirectory(download);
            Thread.Sleep(2000);

            Assert.True(Directory.Exists(download));
        }

        [Fact]
        public void ExportWritesTheLogBoxToTheChosenFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "SSAssistant_export.log");
            File.Delete(file);
            string shown = null;

            // Each dialog goes to Ui.ChooseFile, and OK is pressed where that returns false. Two
            // answers are expected, and the exported file must equal the log text read just before
            // the export handler ran.
            int answered = Ui.Answering(dialog =>
            {
                if (!Ui.ChooseFile(dialog, file))
                {
                    Ui.Press(dialog, DialogResult.OK);
                }
            }, () =>
            {
                shown = Ui.Field<TextBox>(main.Form, "textBox1").Text;
                Ui.Call(main.Form, "匯出紀錄EToolStripMenuItem_Click", null, EventArgs.Empty);
            });

            Assert.Equal(2, answered);
            Assert.Equal(shown, File.ReadAllText(file));
        }

        [Fact]
        public void StopStartAndRestartButtonsDriveTheComponent()
        {
            // Clicks a private button by name and returns the state label text right after the
            // click.
            string Click(string button) => Ui.Run(() =>
            {
                Ui.Field<Button>(main.Form, button).PerformClick();
                return Ui.Field<Label>(main.Form, "label_processState").Text;
            });
            // Assert.Single fails unless exactly one ElvoNo process exists, and its id is
            // returned.
            int Component() => Assert.Single(Process.GetProcessesByName("ElvoNo")).Id;
            // Running, and the window shown from the tray.
            Ui.Run(() =>
            {
                // StartElvoNo is called with false, and the tray handler gets a synthetic
                // two-click left MouseEventArgs.
                Ui.Call(main.Form, "StartElvoNo", false);
                Ui.Call(main.Form, "notifyIcon1_MouseDoubleClick", null, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
            });
            try
            {
                Assert.Equal("未執行", Click("btnStopSignServer"));
                Assert.False(MainFormFixture.ComponentRunning);

                Assert.Equal("執行中 (53740)", Click("btnStartSignServer"));
                int started = Component();

                // The label stays the same, but the process id must change, so restart launched a
                // new process.
                Assert.Equal("執行中 (53740)", Click("btnRestartSignServer"));
                Assert.NotEqual(started, Component());
            }
            finally
            {
                // Hidden again even on failure, so later tests find the window as the fixture left
                // it.
                Ui.Run(() => main.Form.Hide());
            }
        }

        [Fact]
        public void AboutShowsTheAssemblysTitleVersionAndCopyright()
        {
            string[] shown = null;

            // The handler reads the three labels of the dialog that opens, then closes it; the
            // expected values come from the same attributes AboutBox reads.
            Ui.Answering(dialog =>
            {
                shown = new[] { "labelProductName", "labelVersion", "labelCopyright" }.Select(label => Ui.Field<Label>(dialog, label).Text).ToArray();
                dialog.Close();
            }, () => Ui.Field<ToolStripMenuItem>(main.Form, "關於AToolStripMenuItem").PerformClick());

            var assembly = typeof(MainForm).Assembly;
            Assert.Equal(new[] { assembly.GetCustomAttribute<AssemblyTitleAttribute>().Title, "版本 " + assembly.GetName().Version, assembly.GetCustomAttribute<AssemblyCopyrightAttribute>().Copyright }, shown);
        }

        [Fact]
        public void ViewLogTakesTheFirstUncommentedFileNameOfLog4cppProperties()
        {
            string properties = Path.Combine(Ui.Folder, "log4cpp.properties");
            // Without log4cpp.properties the log must say 無法取得 log 路徑.... With the file, the #
            // line is skipped and the first real fileName is combined with Ui.Folder, so
            // logs/missing.log is reported as not found, ending in CRLF.
            string ViewLog() => main.Logged(() => Ui.Run(() => Ui.Field<ToolStripMenuItem>(main.Form, "檢視LogLToolStripMenuItem").PerformClick()));
            File.Delete(properties);

            Assert.Contains("無法取得 log 路徑...", ViewLog());

            File.WriteAllLines(properties, new[] { "#log4cpp.appender.file.fileName = commented.log", "log4cpp.appender.file.fileName = logs/missing.log" });
            try
            {
                Assert.Contains("找不到 log 檔案: " + Path.Combine(Ui.Folder, "logs/missing.log") + "\r\n", ViewLog());
            }
            finally
            {
                File.Delete(properties);
            }
        }

        [Fact]
        public void ClosingTheWindowKeepsTheProgramInTheTray()
        {
            // After Close, the form must not be disposed and the tray icon must stay visible; it
            // is then hidden to restore the fixture's state.
            Ui.Run(() =>
            {
                main.Form.Show();
                Assert.True(main.Form.Visible);

                main.Form.Close();

                // Minimizing, which then hides the window, needs a window manager, which Xvfb lacks.
                Assert.False(main.Form.IsDisposed);
                Assert.True(Ui.Field<NotifyIcon>(main.Form, "notifyIcon1").Visible);
                main.Form.Hide();
            });
        }
    }
}

/*
 * Checks the web launcher in two ways. The first calls UpvWebLaunchHelper and Form1 in-process
 * against the test host's registry. The second runs the launcher assembly under mono and reads its
 * log and the registry files Mono writes under a temporary HOME. The constructor calls Dispose to
 * clear protocol keys and the temporary folder, then creates the folders both registries need, so
 * every test starts from the same empty state. The launched process does not share the host's
 * registry, so StoreForUser and UserKeyFile read and write its key files directly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Serilog;
using UpvWebLauncher;
using Xunit;

namespace Launcher.Tests
{
    /// <summary>
    /// In-process registry tests run in the test host's own HOME and MONO_REGISTRY_PATH (launcher.runsettings);
    /// each test starts and ends with no protocol keys. The program itself runs with a temporary HOME.
    /// xunit.runner.json keeps the tests in the host's own domain, which has the entry assembly that registration reads.
    /// </summary>
    public class LauncherTests : IDisposable
    {
        /// <summary>
        /// Parent of the protocol key in both hives.
        /// </summary>
        const string Classes = @"Software\Classes";
        /// <summary>
        /// The logger is built with no sinks configured, so the helper's log output goes nowhere.
        /// </summary>
        readonly UpvWebLaunchHelper _helper = new UpvWebLaunchHelper(new LoggerConfiguration().CreateLogger());
        /// <summary>
        /// A new GUID for each test instance keeps each launched program's home apart.
        /// </summary>
        readonly string _home = Path.Combine(Path.GetTempPath(), "launcher-test-" + Guid.NewGuid());

        public LauncherTests()
        {
            // Running Dispose first removes keys and folders left over from an earlier run.
            Dispose();
            // Windows always has this key; Mono's file-backed registry starts empty.
            Registry.CurrentUser.CreateSubKey(Classes);
            // Creates the launched program's Software\Classes folder in its own home, matching the
            // key created above for the host.
            Directory.CreateDirectory(Path.Combine(_home, ".mono/registry/CurrentUser/software/classes"));
        }

        public void Dispose()
        {
            // Passing false to DeleteSubKeyTree tolerates a missing protocol key, and ?. skips a
            // hive whose Software\Classes cannot be opened.
            foreach (var hive in new[] { Registry.CurrentUser, Registry.LocalMachine })
                hive.OpenSubKey(Classes, true)?.DeleteSubKeyTree("UPVApi", false);
            if (Directory.Exists(_home))
                Directory.Delete(_home, true);
        }

        /// <summary>Starts the program as a user would, waits until done() holds, then ends it; returns its log.</summary>
        string RunLauncher(Func<bool> done, params string[] args)
        {
            // Each argument, including the launcher assembly's path, is wrapped in double quotes
            // and joined with spaces into one mono command line. UseShellExecute must be false for
            // the environment variables below to apply.
            var startInfo = new ProcessStartInfo("mono", string.Join(" ", new[] { typeof(Form1).Assembly.Location }.Concat(args).Select(a => "\"" + a + "\""))) { UseShellExecute = false };
            // Pointing HOME, MONO_REGISTRY_PATH and TMPDIR into _home puts the log, the user
            // registry and the machine registry where the helpers below look for them.
            startInfo.EnvironmentVariables["HOME"] = _home;
            startInfo.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(_home, "machine");
            startInfo.EnvironmentVariables["TMPDIR"] = _home;
            using (var process = Process.Start(startInfo))
            {
                // Polls every 100 ms, up to 600 times: about 60 seconds.
                for (int i = 0; i < 600 && !done(); i++)
                    Thread.Sleep(100);
                // The log so far becomes the failure message.
                Assert.True(done(), ReadLog());
                // The extra second lets the program exit on its own. A process still alive after
                // it is killed, and the returned log is tagged with [still running].
                Thread.Sleep(1000);
                var stillRunning = !process.HasExited;
                if (stillRunning)
                    process.Kill();
                return ReadLog() + (stillRunning ? "[still running]" : "");
            }
        }

        string ReadLog()
        {
            var path = Path.Combine(_home, "UpvWebLauncher.log");
            // A missing log reads as empty text, so done() callbacks can check it before the
            // program has written anything.
            if (!File.Exists(path))
                return "";
            // FileShare.ReadWrite lets the file be read while the launcher still has it open for
            // writing.
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd();
        }

        // Mono keeps each key in a folder named in lower case.
        string UserKeyFile(string key) => Path.Combine(_home, ".mono/registry/CurrentUser/software/classes/upvapi", key, "values.xml");

        /// <summary>
        /// Writes a values.xml holding only the key's unnamed default value as a string. This sets
        /// a launcher setting without using the registry API.
        /// </summary>
        void StoreForUser(string key, string value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(UserKeyFile(key)));
            File.WriteAllText(UserKeyFile(key), "<values><value name=\"\" type=\"string\">" + value + "</value></values>");
        }

        // L1
        [Fact]
        public void StartedWithoutArgumentsRegistersTheHandlerAndKeepsTheWindowOpen()
        {
            var command = UserKeyFile("shell/open/command");
            // Started with no arguments, the launcher registers itself; the command file appearing
            // ends the wait.
            var log = RunLauncher(() => File.Exists(command));
            // In values.xml quotes are stored as &quot;, so the command reads
            // "…UpvWebLauncher.exe" -model "%1".
            Assert.Contains("UpvWebLauncher.exe&quot; -model &quot;%1&quot;", File.ReadAllText(command));
            Assert.Contains("URL:UPVApi Protocol", File.ReadAllText(UserKeyFile("")));
            Assert.DoesNotContain("[Error]", log);
            // The window staying open means RunLauncher had to kill the process.
            Assert.EndsWith("[still running]", log);
        }

        static Form1 Open(UpvWebLaunchHelper helper)
        {
            var form = new Form1(null, helper);
            form.Show();
            return form;
        }

        /// <summary>
        /// Searches nested controls by name and requires exactly one match.
        /// </summary>
        static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        // L2
        [Fact]
        public void OkStoresTheSettingsAfterTheSignalingPromptAndCancelStoresNothing()
        {
            // Registering first creates the protocol key, giving the settings a hive to go to.
            _helper.RegisterProtocolHandler();
            var form = Open(_helper);
            Find<RadioButton>(form, "radioButtonWeb").Checked = true;
            Find<TextBox>(form, "textBoxWebUrl").Text = " https://127.0.0.1:8443/ ";
            Find<Button>(form, "buttonOk").PerformClick();
            // The first OK trims the spaces and appends /signaling to a URL that lacks it, but
            // stores nothing yet.
            Assert.Equal("https://127.0.0.1:8443/signaling", Find<TextBox>(form, "textBoxWebUrl").Text);
            Assert.Equal("\"/signaling\" appended, click OK again", Find<Label>(form, "labelMessage").Text);
            // Nothing stored yet reads back as empty text.
            Assert.Equal("", _helper.GetUpvWebServicesUrl());
            // The second OK stores the shown URL and the web choice.
            Find<Button>(form, "buttonOk").PerformClick();
            Assert.Equal("https://127.0.0.1:8443/signaling", _helper.GetUpvWebServicesUrl());
            Assert.True(_helper.GetUseWeb());

            // A new form loads the stored values back into its controls.
            form = Open(_helper);
            Assert.Equal("https://127.0.0.1:8443/signaling", Find<TextBox>(form, "textBoxWebUrl").Text);
            Assert.True(Find<RadioButton>(form, "radioButtonWeb").Checked);
            Find<RadioButton>(form, "radioButtonLocal").Checked = true;
            Find<TextBox>(form, "textBoxWebUrl").Text = "partial";
            // With Local chosen, the text is stored as typed, with no suffix and no second click.
            Find<Button>(form, "buttonOk").PerformClick();
            Assert.Equal("partial", _helper.GetUpvWebServicesUrl());
            Assert.False(_helper.GetUseWeb());

            form = Open(_helper);
            Find<TextBox>(form, "textBoxWebUrl").Text = "other";
            // Cancel leaves the stored URL at "partial".
            Find<Button>(form, "buttonCancel").PerformClick();
            Assert.Equal("partial", _helper.GetUpvWebServicesUrl());
        }

        // L3: the stored "web services URL" is a folder holding an executable named as the expected URL,
        // because Mono's shell execute runs a file but cannot open a web address.
        [Fact]
        public void LinkIsForwardedToTheWebServices()
        {
            var web = Path.Combine(_home, "web/signaling");
            // The launcher should forward the link's query text, decoded, then base64-encoded and
            // URL-escaped, as commands, and the link's host as modelPath.
            var commands = Convert.ToBase64String(Encoding.UTF8.GetBytes("Name = 'P-100'"));
            var browser = Path.Combine(web, "upvapi/open?modelPath=Plant%20A&commands=" + Uri.EscapeDataString(commands));
            var opened = Path.Combine(_home, "opened");
            Directory.CreateDirectory(Path.GetDirectoryName(browser));
            // The script only touches the opened file, so that file appearing shows the launcher
            // executed exactly this path.
            File.WriteAllText(browser, "#!/bin/sh\ntouch '" + opened + "'\n");
            // WaitForExit ensures the script is executable before the launcher starts.
            Process.Start("chmod", "+x \"" + browser + "\"").WaitForExit();
            StoreForUser("upvwebservicesurl", web);
            StoreForUser("useweb", "True");
            // The link escapes spaces and quotes; the launcher must decode them before encoding
            // the query as commands.
            var log = RunLauncher(() => File.Exists(opened), "-model", "upvapi://Plant%20A/?Name%20=%20%27P-100%27");
            Assert.Contains("Successfully launched URL", log);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("False")]
        public void LinkWithoutStoredWebChoiceCannotLaunch(string useWeb)
        {
            StoreForUser("upvwebservicesurl", "https://127.0.0.1:8443/signaling");
            if (useWeb != null)
                StoreForUser("useweb", useWeb);
            // The test passes once this error line appears within the wait; RunLauncher's own
            // assert is the only check.
            RunLauncher(() => ReadLog().Contains("[Error] Cannot launch locally!"), "-model", "upvapi://Plant");
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RegistrationKeepsAWorkingExistingCommand(bool working)
        {
            // A working command points at the test assembly, an existing file; the other points at
            // a path that does not exist.
            var existing = (working ? "\"" + typeof(LauncherTests).Assembly.Location : "\"/missing/UpvApi.exe") + "\" -model \"%1\"";
            Registry.CurrentUser.CreateSubKey(Classes + @"\UPVApi\shell\open\command").SetValue("", existing);
            Assert.True(_helper.RegisterProtocolHandler());
            var command = Registry.CurrentUser.OpenSubKey(Classes + @"\UPVApi\shell\open\command").GetValue("");
            // An existing command is kept only when it works; otherwise registration writes this
            // program's own path.
            Assert.Equal(working ? existing : "\"" + Application.ExecutablePath + "\" -model \"%1\"", command);
        }

        [Fact]
        public void MachineWideRegistrationClearsTheUserCopy()
        {
            Registry.LocalMachine.CreateSubKey(Classes + @"\UPVApi");
            Registry.CurrentUser.CreateSubKey(Classes + @"\UPVApi\UseWeb").SetValue("", true);
            Assert.True(_helper.RegisterProtocolHandler());
            // A protocol key in the machine hive makes registration delete the whole user copy,
            // UseWeb included.
            Assert.Null(Registry.CurrentUser.OpenSubKey(Classes + @"\UPVApi"));
        }

        [Fact]
        public void SettingsGoToTheFirstHiveHoldingTheProtocol()
        {
            // With neither hive holding the protocol key, the call returns this error text; a null
            // return means success.
            Assert.Equal("Cannot write to registry HKEY_LOCAL_MACHINE", _helper.UpdateRegistry("https://x/signaling", true));
            Registry.LocalMachine.CreateSubKey(Classes + @"\UPVApi");
            Assert.Null(_helper.UpdateRegistry("https://x/signaling", true));
            // Once the machine hive holds the key, the settings are written under it, and
            // GetUseWeb reads them back from there.
            Assert.Equal("https://x/signaling", Registry.LocalMachine.OpenSubKey(Classes + @"\UPVApi\UpvWebServicesUrl").GetValue(""));
            Assert.True(_helper.GetUseWeb());
        }
    }
}

/*
 * Drives Form1 end to end, with saved settings written first and a local Discord server as the
 * bot's backend. Each test calls Saved to store settings, then Open to create and show the form,
 * then clicks and sets controls, and uses Pump to run the message loop until a condition holds or
 * 15 seconds pass. StandIn starts the server as a dotnet child process on a free loopback port,
 * collects its printed lines and sets DISCORD_URL; Changes reads those lines back as each guild's
 * nicknames in order. Dispose closes the form, kills the process and clears DISCORD_URL, and tests
 * run one at a time because they share the settings store and that variable.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Discord_跑馬燈;
using Discord_跑馬燈.My;

using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test opens Form1 the way the program does and works it through its controls; the bot's
    /// jobs run against the Discord server stand-in, started here with the test's own state.
    /// </summary>
    public class Form1Tests : IDisposable
    {
        // The bot's id 123456789012345678 in base64, then two parts.
        private const string Token = "MTIzNDU2Nzg5MDEyMzQ1Njc4.abc.def";

        private Form1 form;
        private StandIn server;

        static Form1Tests()
        {
            // ThrowException lets an exception in a form's handler propagate out of DoEvents and
            // fail the test instead of being routed to a dialog; it must be set before the first
            // control exists, which the static constructor ensures.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
        }

        public void Dispose()
        {
            // Closing first and then pumping lets the form's closing handlers and queued messages
            // run before it is disposed.
            if (form != null && !form.IsDisposed) form.Close();
            Application.DoEvents();
            // Mono's NotifyIcon doesn't join the form's container, so the form's Dispose leaves it.
            form?.NotifyIcon1.Dispose();
            form?.Dispose();
            server?.Dispose();
            // Cleared so that a client made later falls back to Discord's own hosts rather than
            // this killed server.
            Environment.SetEnvironmentVariable("DISCORD_URL", null);
        }

        [Fact]
        public void NicknameList_AddsMovesAndDeletesTheSelectedEntry()
        {
            Saved("", 2, false);
            Form1 f = Open();
            // With TextBox1 empty, Button3 must add no row.
            f.Button3.PerformClick();
            Assert.Empty(Rows(f));

            foreach (string text in new[] { "a", "b", "c" })
            {
                f.TextBox1.Text = text;
                f.Button3.PerformClick();
            }
            // Each add clears TextBox1 and numbers the entry by its place, giving 1 a, 2 b, 3 c.
            Assert.Equal("", f.TextBox1.Text);
            Assert.Equal(new[] { "1 a", "2 b", "3 c" }, Rows(f));

            // With nothing selected Button1, Button2 and Button5 change nothing, and neither do
            // Button1 on the first row or Button2 on the last.
            f.Button1.PerformClick();
            f.Button2.PerformClick();
            f.Button5.PerformClick();
            Select(f, 0).Button1.PerformClick();
            Select(f, 2).Button2.PerformClick();
            Assert.Equal(new[] { "1 a", "2 b", "3 c" }, Rows(f));

            // Button1 moves "2 b" above "1 a"; the selection stays on "2 b", so two clicks of
            // Button2 carry it from index 0 to the end, giving 1 a, 3 c, 2 b.
            Select(f, 1).Button1.PerformClick();
            Assert.Equal(new[] { "2 b", "1 a", "3 c" }, Rows(f));
            f.Button2.PerformClick();
            f.Button2.PerformClick();
            Assert.Equal(new[] { "1 a", "3 c", "2 b" }, Rows(f));

            // Deleting index 1 removes "3 c" from 1 a, 3 c, 2 b.
            Select(f, 1).Button5.PerformClick();
            Assert.Equal(new[] { "1 a", "2 b" }, Rows(f));
        }

        [Fact]
        public void Interval_IsTheSecondsBoxInMillisecondsFromTheStart()
        {
            // A saved 1 shows as 2 and gives 2000 ms; 2.5 gives 2500 ms, so the box takes
            // fractions and the timer follows it at once.
            Saved("", 1, false);
            Form1 f = Open();
            Assert.Equal(2m, f.NumericUpDown1.Value);
            Assert.Equal(2000, f.Timer1.Interval);

            f.NumericUpDown1.Value = 2.5m;
            Assert.Equal(2500, f.Timer1.Interval);
        }

        [Fact]
        public void Settings_AreShownAtStartAndSavedOnClose()
        {
            Saved("old token", 3, false, "x", "y");
            Form1 f = Open();
            Assert.Equal("old token", f.MaskedTextBox1.Text);
            Assert.Equal('*', f.MaskedTextBox1.PasswordChar);
            Assert.Equal(new[] { "1 x", "2 y" }, Rows(f));
            Assert.Equal(3m, f.NumericUpDown1.Value);
            Assert.False(f.CheckBox1.Checked);

            f.MaskedTextBox1.Focus();
            f.MaskedTextBox1.Text = "new token";
            f.TextBox1.Focus();
            // Deleting index 0 twice empties the two-entry list, so the saved List must come back
            // empty rather than null.
            Select(f, 0).Button5.PerformClick();
            Select(f, 0).Button5.PerformClick();
            f.NumericUpDown1.Value = 4;
            f.CheckBox1.Checked = true;
            f.Close();

            MySettings settings = MySettingsProperty.Settings;
            // Reload rereads the stored values, so the asserts check what Close wrote, not what
            // this instance holds in memory.
            settings.Reload();
            Assert.Equal("new token", settings.Token);
            Assert.Empty(settings.List);
            Assert.Equal(4, settings.sec);
            Assert.True(settings.AutoStart);
        }

        [Fact]
        public void Tray_MinimisingHidesTheWindowBehindTheTrayIcon()
        {
            Saved("", 2, false);
            Form1 f = Open();
            // Minimising takes once the window manager has mapped the window.
            Pump(() =>
            {
                if (f.Visible) f.WindowState = FormWindowState.Minimized;
                return !f.Visible;
            });
            Assert.True(f.NotifyIcon1.Visible);
        }

        [Fact]
        public void Bot_StartsRunsTheMarqueeAndStopRestoresTheNickname()
        {
            // One guild named Home with the nickname Start Nick; each change prints as "Home:
            // nickname".
            server = new StandIn("--bot", "Marquee#4821", "--guild", "Home=Start Nick");
            Saved(Token, 2, false, "One", "Two", "Three");
            Form1 f = Open();

            // A refused token gives the button back.
            MySettingsProperty.Settings.Token = "wrong";
            // Only the settings hold the wrong token while the text box still shows the saved one,
            // so the button must take the token from the settings.
            f.Button4.PerformClick();
            Pump(() => f.Button4.Enabled);
            Assert.Equal("無法連接", f.Button4.Text);

            MySettingsProperty.Settings.Token = Token;
            f.Button4.PerformClick();
            Pump(() => f.Button4.Text == "停止");
            Assert.Equal(Color.FromArgb(0, 195, 0), f.Button4.BackColor);
            Assert.Equal("Marquee", f.LabelName.Text);
            Assert.Equal("#4821", f.LabelHashtag.Text);
            // With no --avatar the icon at pixel (32, 4) must be this fixed colour, where the
            // several-servers test's red file shows through instead.
            Assert.Equal(Color.FromArgb(43, 44, 49).ToArgb(), ((Bitmap)f.PictureBox_BotIcon.Image).GetPixel(32, 4).ToArgb());
            Assert.Equal("Home", f.Button6.Text);

            // Every period the next entry, round and round.
            Pump(() => server.Changes("Home").Length >= 4);
            // With three entries the fourth change wraps to One; against the local server a change
            // takes under a second, so the elapsed label reads 0.
            Assert.Equal(new[] { "One", "Two", "Three", "One" }, server.Changes("Home").Take(4));
            Assert.StartsWith("耗時 : 0 秒", f.Label3.Text);

            // The worker waits for a change that the server holds up, and 耗時 shows how long it took.
            server.Hold(3500);
            // The fifth change, Two, arrives only once the frozen server resumes after 3.5
            // seconds, and the label then shows between 1 and 3 seconds.
            Pump(() => server.Changes("Home").Length >= 5);
            Assert.Equal("Two", server.Changes("Home")[4]);
            Pump(() => f.Label3.Text != "耗時 : 0 秒");
            Assert.Matches("耗時 : [1-3] 秒", f.Label3.Text);

            // Deleting the entries past the marquee's place lets it go on with what is left.
            Select(f, 2).Button5.PerformClick();
            Select(f, 1).Button5.PerformClick();
            Pump(() => server.Changes("Home").Length >= 6);
            // The marquee last sent Two at index 1; with Three and Two deleted only One is left,
            // so the sixth change wraps to One.
            Assert.Equal("One", server.Changes("Home")[5]);

            f.Button4.PerformClick();
            // Stopping must send one more change that puts Start Nick back, and the labels return
            // to NickName and #0000.
            Pump(() => f.Button4.Text == "啟動" && server.Changes("Home").Last() == "Start Nick");
            Assert.Equal("NickName", f.LabelName.Text);
            Assert.Equal("#0000", f.LabelHashtag.Text);

            // A second start after a stop must succeed as well.
            f.Button4.PerformClick();
            Pump(() => f.Button4.Text == "停止");

            // Closing while the bot runs saves the settings before the window is gone.
            f.NumericUpDown1.Value = 5;
            f.Close();
            // Reload shows that Close saved the new interval even with the bot running.
            MySettingsProperty.Settings.Reload();
            Assert.Equal(5, MySettingsProperty.Settings.sec);
        }

        [Fact]
        public void Bot_InSeveralServers_RunsTheMarqueeInTheOneChosenInForm2()
        {
            // A 64 by 64 red PNG becomes the avatar; the server serves it only at the MD5 hash it
            // computed from the file.
            string avatar = Path.Combine(Path.GetTempPath(), "marquee-avatar.png");
            using (var picture = new Bitmap(64, 64))
            {
                using (Graphics g = Graphics.FromImage(picture)) g.Clear(Color.Red);
                picture.Save(avatar, ImageFormat.Png);
            }
            server = new StandIn("--bot", "Marquee#4821", "--avatar", avatar, "--guild", "First=one", "--guild", "Second");
            Saved(Token, 2, false, "Hello");
            Form1 f = Open();
            // A Forms timer ticks in whatever message loop this thread is running, including a
            // dialog's own, so it can find the visible Form2, choose its second entry and confirm.
            var chooser = new System.Windows.Forms.Timer { Interval = 100 };
            chooser.Tick += (s, e) =>
            {
                Form2 dialog = Application.OpenForms.OfType<Form2>().FirstOrDefault(d => d.Visible);
                if (dialog == null) return;
                chooser.Stop();
                dialog.ListBox1.SelectedIndex = 1;
                dialog.Button1.PerformClick();
            };
            chooser.Start();

            f.Button4.PerformClick();
            // Only Second gets changes, so the marquee runs in the guild chosen in Form2.
            Pump(() => server.Changes("Second").Length >= 1);
            Assert.Equal("Hello", server.Changes("Second")[0]);
            Assert.Equal("Second", f.Button6.Text);
            Assert.Equal(Color.Red.ToArgb(), ((Bitmap)f.PictureBox_BotIcon.Image).GetPixel(32, 32).ToArgb());

            f.Button4.PerformClick();
            // Second started with no nickname, so restoring it sends an empty one, which the
            // server prints as "Second: " and Changes reads as "".
            Pump(() => server.Changes("Second").LastOrDefault() == "");
            Assert.Empty(server.Changes("First"));
        }

        [Fact]
        public void Bot_InNoServer_StartsAndStops()
        {
            server = new StandIn("--bot", "Marquee#4821");
            Saved(Token, 2, false, "One");
            Form1 f = Open();
            f.Button4.PerformClick();
            // With no guilds READY leaves nothing pending, so Ready fires at once; the button must
            // still switch and Timer1 run.
            Pump(() => f.Button4.Text == "停止" && f.Timer1.Enabled);
            f.Button4.PerformClick();
            Pump(() => f.Button4.Text == "啟動");
        }

        [Fact]
        public void AutoStart_SavedChecked_StartsTheBotAtLaunch()
        {
            server = new StandIn("--bot", "Marquee#4821", "--guild", "Home");
            // AutoStart saved as true must start the bot at launch without a click.
            Saved(Token, 2, true, "One");
            Form1 f = Open();
            Assert.True(f.CheckBox1.Checked);
            Pump(() => f.Button4.Text == "停止");
            Pump(() => server.Changes("Home").Contains("One"));
        }

        private static void Saved(string token, int sec, bool autoStart, params string[] list)
        {
            MySettings settings = MySettingsProperty.Settings;
            settings.Token = token;
            settings.sec = sec;
            settings.AutoStart = autoStart;
            // A new collection replaces List each time, since a fresh store gives null; Save
            // writes all four values for Form1 to read when it opens.
            settings.List = new StringCollection();
            settings.List.AddRange(list);
            settings.Save();
        }

        private Form1 Open()
        {
            // Set before the form is made, so that continuations of the form's awaits are posted
            // back to this thread and run while DoEvents or Pump pumps messages.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // The same place Program gets its main form from.
            form = MyProject.Forms.Form1;
            form.Show();
            Application.DoEvents();
            return form;
        }

        private static Form1 Select(Form1 f, int index)
        {
            // Clearing first leaves exactly one selected row, as a user's click would.
            f.ListView1.SelectedItems.Clear();
            f.ListView1.Items[index].Selected = true;
            return f;
        }

        private static string[] Rows(Form1 f)
        {
            // Each row reads as its number and its text, for example "1 a".
            return f.ListView1.Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text).ToArray();
        }

        internal static void Pump(Func<bool> until, int milliseconds = 15000)
        {
            var watch = Stopwatch.StartNew();
            while (!until())
            {
                // Fails the test once the time is up; each turn runs the message queue so that
                // handlers, timers and awaited continuations can make the condition true.
                Assert.True(watch.ElapsedMilliseconds < milliseconds, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }

    /// <summary>
    /// The Discord server stand-in of stubs/DiscordServer, run on a free loopback port with the
    /// client pointed at it; it prints each nickname change as "server: nickname".
    /// </summary>
    internal sealed class StandIn : IDisposable
    {
        private readonly Process process;
        private readonly List<string> lines = new List<string>();

        public StandIn(params string[] args)
        {
            // Port 0 lets the system pick a free port, which is read and then released for the
            // server to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // Climbs from the test assembly's output folder to the server's Debug build, which
            // must exist before the tests run.
            string dll = Path.Combine(Path.GetDirectoryName(typeof(StandIn).Assembly.Location), "../../../../stubs/DiscordServer/bin/Debug/net10.0/DiscordServer.dll");
            // Each argument is quoted, so names with spaces such as "Home=Start Nick" reach the
            // server whole.
            string arguments = string.Join(" ", new[] { dll, "--urls", url }.Concat(args).Select(a => "\"" + a + "\""));
            process = Process.Start(new ProcessStartInfo("dotnet", arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8
            });
            process.OutputDataReceived += (s, e) =>
            {
                // The handler runs on another thread, so every access to lines takes the lock.
                if (e.Data != null) lock (lines) lines.Add(e.Data);
            };
            process.BeginOutputReadLine();
            // The server filters only Microsoft.AspNetCore logs to warnings, so this startup line
            // from Microsoft.Hosting.Lifetime still prints, and only after the port is bound.
            Form1Tests.Pump(() => Lines.Any(l => l.Contains("Now listening on")));
            // Set only after the server listens, and before Open, because the client reads
            // DISCORD_URL once, when it is constructed.
            Environment.SetEnvironmentVariable("DISCORD_URL", url);
        }

        private string[] Lines
        {
            get { lock (lines) return lines.ToArray(); }
        }

        /// <summary>The nicknames that the server took in one guild, in order.</summary>
        public string[] Changes(string guild)
        {
            // The prefix is the guild name plus ": ", so "Home: One" gives "One" and "Second: "
            // gives "".
            return Lines.Where(l => l.StartsWith(guild + ": ")).Select(l => l.Substring(guild.Length + 2)).ToArray();
        }

        /// <summary>Stops the server's process for a while, so that a request waits.</summary>
        public void Hold(int milliseconds)
        {
            // SIGSTOP through the kill command freezes the whole server process, so requests wait
            // unanswered until a background thread sends SIGCONT; this needs a system with kill.
            Process.Start("kill", "-STOP " + process.Id).WaitForExit();
            new Thread(() =>
            {
                Thread.Sleep(milliseconds);
                Process.Start("kill", "-CONT " + process.Id).WaitForExit();
            }).Start();
        }

        public void Dispose()
        {
            // Killing the process ends the server and all its sockets; waiting makes sure it is
            // gone before the next test starts another.
            process.Kill();
            process.WaitForExit();
        }
    }
}

/*
 * Runs a Discord bot that cycles its own nickname in one guild through a list the user edits, and
 * keeps the token, list, speed and auto-start choice between runs. Button4_Click logs the shared
 * Module1.discord client in or out, while Timer_Connection polls its connection and login state to
 * update that button. The client's Ready event fills in the bot's name and avatar, picks a guild
 * and enables Timer1. Each Timer1 tick takes the entry at nameIndex and hands it to
 * BackgroundWorker1, which pauses Timer1, sets the nickname, reports the elapsed seconds, advances
 * nameIndex and restarts Timer1. Controls are changed on the UI thread; the client events and the
 * worker reach them through Invoke wrappers.
 */
namespace Discord_跑馬燈
{
    using Discord;
    using Discord.WebSocket;

    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;

    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    using Discord_跑馬燈.My;

    using Color = System.Drawing.Color;
    using Image = System.Drawing.Image;

    [DesignerGenerated()]
    public partial class Form1 : Form
    {

        /// <summary>
        /// Hooks the form's own Load, Resize and Closing events; the controls themselves are built
        /// by InitializeComponent.
        /// </summary>
        public Form1()
        {
            Load += this.Form1_Load;
            Resize += this.Form1_Resize;
            Closing += this.Form1_Closing;
            InitializeComponent();
        }

        /// <summary>
        /// Id of the guild whose nickname is changed. It is stored as long and cast to ulong at
        /// each use, and SelectGuild sets it to 0 when the bot is in no guild.
        /// </summary>
        public long Guild;
        /// <summary>
        /// Holds the nickname the bot had in the chosen guild when SelectGuild ran, and
        /// RestoreNickname writes it back. It is null when no nickname was set or the guild is not
        /// found.
        /// </summary>
        string originalNickname = "'";
        /// <summary>
        /// True after a login call in Button4_Click succeeds. It decides whether the next click
        /// logs in or out, and whether Timer_Connection runs.
        /// </summary>
        bool started = false;

        delegate void Button4CallBack(string Text);

        private async void Button4_Click(object sender, EventArgs e)
        {
            // The nickname is put back while the client is still logged in. Any failure there,
            // such as GetGuild finding no guild, is ignored so that logout still goes ahead.
            if (started)
            {
                try
                {
                    await RestoreNickname();
                }
                catch (Exception ex)
                {

                }
                await Module1.discord.LogoutAsync();
                await Module1.discord.StopAsync();
            }
            else
            {
                // Stays disabled until Timer_Connection_Tick sees a connected or failed state and
                // enables it again, or until the login fails here.
                Button4.Enabled = false;
                try
                {
                    await Module1.discord.LoginAsync(TokenType.Bot, MySettingsProperty.Settings.Token);
                    await Module1.discord.StartAsync();
                }
                catch (Exception ex)
                {
                    Button4.Text = "無法連接";
                    Button4.Enabled = true;
                    return;
                }
            }

            // Reached after a logout, or after a login call that did not throw. Timer_Connection
            // runs only while started is true, and Button6 is disabled in both directions.
            started = !started;
            Timer_Connection.Enabled = started;
            Button6.Enabled = false;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // The client is created here, so the auto-start call at the end of Load and every
            // later use of Module1.discord find it set. The message cache is sized at 500.
            Module1.discord = new DiscordSocketClient(new DiscordSocketConfig()
            {
                
                MessageCacheSize = 500
            });

            // Ready and Disconnected update controls only through the InvokeRequired wrappers
            // below.
            Module1.discord.Ready += Ready;

            // The exception is dropped, so every disconnect resets the bot panel the same way.
            Module1.discord.Disconnected += exception => Disconnected();


            // The saved token is shown masked. It goes back into Settings only when the box loses
            // focus.
            MaskedTextBox1.Text = MySettingsProperty.Settings.Token;

            // Each saved entry becomes a row numbered 1, 2, 3… in the first column, with its text
            // in the second column.
            if (MySettingsProperty.Settings.List != null)
            {
                foreach (string nickname in MySettingsProperty.Settings.List)
                {
                    ListViewItem Item = new ListViewItem() { Text = (ListView1.Items.Count + 1).ToString() };
                    Item.SubItems.Add(nickname);
                    ListView1.Items.Add(Item);
                }
            }



            // 速度
            try
            {
                // A saved value outside the control's range makes the setter throw, and the
                // minimum of 2 is used instead; a saved 1, for example, loads as 2.
                NumericUpDown1.Value = MySettingsProperty.Settings.sec;
            }
            catch (Exception ex)
            {
                NumericUpDown1.Value = NumericUpDown1.Minimum;
            }

            CheckBox1.Checked = MySettingsProperty.Settings.AutoStart;
            // Auto-start reuses the button handler, so the started flag and the timers go through
            // the same path as a click.
            if (CheckBox1.Checked) Button4_Click(Button4, e);
        }

        /// <summary>
        /// Runs as async void, so the form can finish closing before the awaits return; the
        /// settings are saved before the logout for that reason.
        /// </summary>
        private async void Form1_Closing(object sender, CancelEventArgs e)
        {
            // 保存
            {
                // Items are copied in their current on-screen order, so reordering in the list is
                // what gets saved, and an empty list is saved empty.
                StringCollection list = new StringCollection();
                int loopTo = ListView1.Items.Count - 1;
                for (int i = 0; i <= loopTo; i++)
                    list.Add(ListView1.Items[i].SubItems[1].Text);
                MySettingsProperty.Settings.List = list;
            }

            // Convert.ToInt32 rounds the one-decimal value to even, so 2.5 is saved as 2 and 3.7
            // as 4. The fraction is lost on the next load.
            MySettingsProperty.Settings.sec = Convert.ToInt32(NumericUpDown1.Value);

            MySettingsProperty.Settings.AutoStart = CheckBox1.Checked;

            // Writes the token, list, speed and auto-start flag together. The token was already
            // put into Settings by MaskedTextBox1_Leave.
            MySettingsProperty.Settings.Save();

            // 登出
            try
            {
                // Any failure in logout or stop is swallowed.
                await Module1.discord.LogoutAsync();
                await Module1.discord.StopAsync();
            }
            catch (Exception ex)
            {

            }
        }

        private void Form1_Resize(object sender, EventArgs e)
        {
            // Minimizing hides the window and shows the tray balloon. The icon is made visible
            // again here because the double-click handler hides it.
            if (WindowState == FormWindowState.Minimized)
            {
                Hide();
                NotifyIcon1.ShowBalloonTip(1);
                NotifyIcon1.Visible = true;
            }
        }

        private void NotifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Shows the window again at normal size, then hides the tray icon until the next
            // minimize.
            this.Show();
            this.StartPosition = FormStartPosition.CenterScreen;
            this.WindowState = FormWindowState.Normal;
            this.NotifyIcon1.Visible = false;
        }


        delegate void ShowDialogCallBack();
        /// <summary>
        /// Reads the logged-in bot account and shows its name, discriminator and avatar. It then
        /// picks the guild and starts Timer1 on the UI thread, and returns a completed task because
        /// it awaits nothing.
        /// </summary>
        private Task Ready()
        {
            var currentUser = Module1.discord.CurrentUser;
            UpdateUserStatus(currentUser.Username, currentUser.Discriminator, currentUser.GetAvatarUrl());

            UpdateShowDialog();
            return Task.CompletedTask;
        }

        public void SelectGuild()
        {

            // With more than one guild, Form2 is shown modally. Otherwise the first guild is used,
            // or 0 when there is none.
            if (Module1.discord.Guilds.Count > 1)
                MyProject.Forms.Form2.ShowDialog();
            else
            {
                Guild = (long)(Module1.discord.Guilds.ElementAtOrDefault(0)?.Id ?? 0);
            }

            // GetGuild gives null for an unknown id such as 0. The ?. chains then make the button
            // text and originalNickname null instead of throwing.
            Button6.Text = Module1.discord.GetGuild((ulong)Guild)?.Name;
            // The nickname found at startup is kept so that stopping can put it back through
            // RestoreNickname.
            originalNickname = Module1.discord.GetGuild((ulong)Guild)?.CurrentUser.Nickname;
        
        }

        private void UpdateShowDialog()
        {
            // Invoke blocks the calling thread until SelectGuild returns, including the whole time
            // Form2 is open.
            if (this.InvokeRequired)
            {
                ShowDialogCallBack d = new ShowDialogCallBack(UpdateShowDialog);
                this.Invoke(d, null);
            }
            else
            {
                SelectGuild();
                // Timer1 starts only after a guild has been chosen, so the first tick already has
                // Guild set.
                Timer1.Enabled = true;
            }
        }

        /// <summary>
        /// Returns the ModifyAsync task without awaiting it. If GetGuild returns null, the call
        /// throws before any task exists, and Button4_Click catches that.
        /// </summary>
        public Task RestoreNickname()
        {
            return Module1.discord.GetGuild((ulong)Guild).CurrentUser.ModifyAsync(x => x.Nickname = originalNickname);
        }

        /// <summary>
        /// UpdateButton4Status does not use its Text argument. Any disconnect returns the button
        /// and the bot panel to their logged-out look.
        /// </summary>
        private Task Disconnected()
        {
            UpdateButton4Status("");
            return Task.CompletedTask;
        }

        private void UpdateButton4Status(string Text)
        {
            // Moves to the UI thread with Invoke. It then restores Button4 to 啟動 in its idle
            // colour and clears the name, discriminator and avatar.
            if (this.InvokeRequired)
            {
                Button4CallBack d = new Button4CallBack(UpdateButton4Status);
                this.Invoke(d, new object[] { Text });
            }
            else
            {
                Button4.BackColor = Color.FromArgb(2, 75, 93);
                Button4.Text = "啟動";
                LabelName.Text = "NickName";
                LabelHashtag.Text = "#0000";
                PictureBox_BotIcon.Image = null;
            }
        }

        private void Timer_Connection_Tick(object sender, EventArgs e)
        {
            // The interval is 1, so this runs as often as the message loop allows while started is
            // true. Both states are read once, so every branch judges the same snapshot. The first
            // branch only recolours the button; the text for the in-progress cases is set by the
            // last block.
            ConnectionState connectionState = Module1.discord.ConnectionState;
            LoginState loginState = Module1.discord.LoginState;

            // 連線狀態
            if (connectionState == ConnectionState.Connecting || loginState == LoginState.LoggingIn)
                Button4.BackColor = Color.FromArgb(215, 172, 106);
            else if (connectionState == ConnectionState.Disconnected && loginState == LoginState.LoggedOut)
            {
                // Disconnected while logged out means the login did not hold. The button is
                // re-enabled with 無法連接, and polling continues because the timer stays on.
                Button4.Text = "無法連接";
                Button4.Enabled = true;
                try
                {
                    Module1.discord.StopAsync();
                }
                catch (Exception ex)
                {

                }
            }
            else if (connectionState == ConnectionState.Connected && loginState == LoginState.LoggedIn)
            {
                // On success the polling stops, so later disconnects are reported only through the
                // Disconnected event.
                Button4.Text = "停止";
                Button4.Enabled = true;
                Button4.BackColor = Color.FromArgb(0, 195, 0);
                Timer_Connection.Enabled = false;
            }


            // Custom 狀態
            if (connectionState == ConnectionState.Connecting)
                Button4.Text = "連線中";
            else if (loginState == LoginState.LoggingIn)
                Button4.Text = "登入中";
        }

        private void MaskedTextBox1_Leave(object sender, EventArgs e)
        {
            // The token is kept in Settings in memory until Save runs on close. A login uses
            // whatever value is in Settings at that moment.
            MySettingsProperty.Settings.Token = MaskedTextBox1.Text;
        }


        delegate void UserStatusCallBack(string Username, string hashtag, string IconURL);

        private void UpdateUserStatus(string Username, string hashtag, string IconURL)
        {
            if (this.InvokeRequired)
            {
                UserStatusCallBack d = new UserStatusCallBack(UpdateUserStatus);

                this.Invoke(d, new object[] { Username, hashtag, IconURL });
            }
            else
            {
                LabelName.Text = Username;
                LabelHashtag.Text = "#" + hashtag;

                // GetAvatarUrl gives null when the account has no avatar set. In that case a
                // filled circle the size of the picture box is drawn in its place.
                if (IconURL == null)
                {
                    var pic = new Bitmap(PictureBox_BotIcon.Width, PictureBox_BotIcon.Height);
                    var g = Graphics.FromImage(pic);

                    StringFormat format = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };

                    Pen borderPen = new Pen(Color.FromArgb(43, 44, 49));
                    SolidBrush fillBrush = new SolidBrush(Color.FromArgb(43, 44, 49));

                    // The ellipse spans 0 to 63, so on a 64-pixel box it stays inside the bitmap's
                    // last row and column.
                    g.DrawEllipse(borderPen, 0, 0, 63, 63);
                    g.FillEllipse(fillBrush, 0, 0, 63, 63);
                    // Draws the first character of the name as a placeholder avatar. This assumes
                    // Username is not empty, since First() throws on an empty string.
                    using (Font font = new Font(Font.FontFamily, 24, FontStyle.Bold))
                        g.DrawString(Username.First().ToString(), font, Brushes.White, new RectangleF(0f, 0f, PictureBox_BotIcon.Width,PictureBox_BotIcon.Height), format);

                    g.Dispose();
                    format.Dispose();
                    borderPen.Dispose();
                    fillBrush.Dispose();


                    // The drawing objects are disposed above, but the bitmap is handed to the
                    // picture box and stays in use.
                    PictureBox_BotIcon.Image = pic;
                }
                else
                {
                    // The download runs synchronously on the UI thread inside this call.
                    PictureBox_BotIcon.Image = GetImageFromURL(IconURL);
                }
            }
        }

        /// <summary>
        /// Returns null for a blank URL or after any failure, once the error has been shown in a
        /// message box.
        /// </summary>
        public Image GetImageFromURL(string url)
        {
            Image result = null;

            try
            {
                if (!string.IsNullOrWhiteSpace(url))
                {
                    WebRequest webRequest = WebRequest.Create(url.Trim());
                    using (WebResponse webResponse = webRequest.GetResponse())
                    {
                        using (Stream stream = webResponse.GetResponseStream())
                        {
                            // A new Bitmap is copied from the decoded image so the result is still
                            // usable after the stream and response are disposed.
                            using (Image image = Image.FromStream(stream))
                                result = new Bitmap(image);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // {0} is used twice, which puts an empty line between the heading and the message.
                MessageBox.Show(string.Format("An error occurred:{0}{0}{1}", Constants.vbCrLf, ex.Message), "Exception Thrown", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return result;
        }

        private void Button3_Click(object sender, EventArgs e)
        {
            // Empty text is ignored. The new row's number is Count + 1, so adding to a 3-row list
            // shows 4. Numbers are not recalculated when rows move or are removed, and the marquee
            // does not read them.
            if (TextBox1.Text != "")
            {
                ListViewItem Item = new ListViewItem() { Text = (ListView1.Items.Count + 1).ToString() };
                Item.SubItems.Add(TextBox1.Text);
                ListView1.Items.Add(Item);

                TextBox1.Text = "";
            }
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            if (ListView1.SelectedIndices.Count == 0)
                return;

            int index = ListView1.Items.IndexOf(ListView1.SelectedItems[0]);

            // move List item up one position
            if (index != 0)
            {
                ListViewItem item = ListView1.SelectedItems[0];
                ListView1.SelectedItems[0].Remove();
                ListView1.Items.Insert(index - 1, item);
            }

            // keep the item in focus
            ListView1.Focus();
        }

        private void Button2_Click(object sender, EventArgs e)
        {
            if (ListView1.SelectedIndices.Count == 0)
                return;

            int index = ListView1.Items.IndexOf(ListView1.SelectedItems[0]);

            // move List item down one position
            if (index != (ListView1.Items.Count - 1))
            {
                ListViewItem item = ListView1.SelectedItems[0];
                ListView1.SelectedItems[0].Remove();
                ListView1.Items.Insert(index + 1, item);
            }

            // keep the item in focus
            ListView1.Focus();
        }

        private void Button5_Click(object sender, EventArgs e)
        {
            if (ListView1.SelectedIndices.Count == 0)
                return;

            // Removes the selected row; MultiSelect is off, so there is only one. nameIndex is not
            // changed here, and Timer1_Tick wraps it if it now points past the end.
            int index = ListView1.Items.IndexOf(ListView1.SelectedItems[0]);

            ListView1.Items.RemoveAt(index);
        }

        private void NumericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            // Converts seconds to milliseconds, so 2.5 gives 2500. The worker turns Timer1 off and
            // back on for each change, so the interval counts from the end of the previous change.
            Timer1.Interval = Convert.ToInt32(NumericUpDown1.Value * 1000);
        }

        private void Button6_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// nextNickname is written by Timer1_Tick on the UI thread and read by the worker.
        /// nameIndex is advanced only by the worker.
        /// </summary>
        string nextNickname;
        int nameIndex = 0;
        private void Timer1_Tick(object sender, EventArgs e)
        {

            // A tick is dropped while the worker is still busy or the list is empty, so at most
            // one nickname change runs at a time.
            if (BackgroundWorker1.IsBusy || (ListView1.Items.Count == 0))
                return;


            // nameIndex can point past the end if items were removed since the last tick; the
            // marquee then starts again from the first entry.
            if (nameIndex >= ListView1.Items.Count)
                nameIndex = 0;
            // The nickname comes from the second column.
            nextNickname = ListView1.Items[nameIndex].SubItems[1].Text;

            // BackgroundWorker1_DoWork then runs on a thread-pool thread, away from the UI thread.
            BackgroundWorker1.RunWorkerAsync();
        }

        delegate void Timer1CallBack(bool Enabled);
        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // Timer1 is stopped before the change and restarted at the end, so the next wait
            // starts only after this change finishes.
            UpdateTimer1(false);

            // The cast later truncates the elapsed time, so a change taking 1.8 seconds is
            // reported as 1.
            DateTime startTime = DateTime.Now;

            if (nextNickname != "")
            {


                try
                {
                    // Waited for, so the catch sees its errors and the time covers the whole change.
                    Module1.discord.GetGuild((ulong)Guild).CurrentUser.ModifyAsync(x => x.Nickname = nextNickname).Wait();
                }
                catch (Exception ex)
                {

                }

                // The whole seconds that the change took.
                UpdateBgWork((int)(DateTime.Now - startTime).TotalSeconds);
               



                // Wraps to 0 after the last item, so the list cycles. An empty text is skipped
                // without advancing nameIndex, so the rotation stays on that item.
                if ((int)this.Invoke(new Func<int>(() => ListView1.Items.Count)) - 1 == nameIndex)
                    nameIndex = 0;
                else
                    nameIndex = nameIndex + 1;


            }

            // Runs whether the change succeeded, failed or was skipped, so the marquee keeps
            // going.
            UpdateTimer1(true);

        }

        private void UpdateTimer1(bool Enabled)
        {
            // Invoke is synchronous, so when this returns Timer1 is already in the requested
            // state.
            if (this.InvokeRequired)
            {
                Timer1CallBack d = new Timer1CallBack(UpdateTimer1);
                this.Invoke(d, new object[] { Enabled });
            }
            else
            {
                Timer1.Enabled = Enabled;
            }
        }

        delegate void BgWorkCallBack(int seconds);
        private void UpdateBgWork(int seconds)
        {
            // Shows the elapsed seconds in Label3 on the UI thread, for example 耗時 : 1 秒.
            if (this.InvokeRequired)
            {
                BgWorkCallBack d = new BgWorkCallBack(UpdateBgWork);
                this.Invoke(d, new object[] { seconds });
            }
            else
            {
                Label3.Text = "耗時 : " + seconds + " 秒";
            }
        }
    }
}

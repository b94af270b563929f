namespace Discord_跑馬燈
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class Form1
    {
        private IContainer components;

        internal MaskedTextBox MaskedTextBox1;
        internal Label Label1;
        internal ListView ListView1;
        internal ColumnHeader ColumnHeader1;
        internal ColumnHeader ColumnHeader2;
        internal Button Button1;
        internal Button Button2;
        internal TextBox TextBox1;
        internal GroupBox GroupBox1;
        internal Button Button3;
        internal GroupBox GroupBox2;
        internal Label Label2;
        internal NumericUpDown NumericUpDown1;
        internal Label LabelHashtag;
        internal Label LabelName;
        internal PictureBox PictureBox_BotIcon;
        internal CheckBox CheckBox1;
        internal Button Button4;
        internal NotifyIcon NotifyIcon1;
        internal System.Windows.Forms.Timer Timer1;
        internal System.Windows.Forms.Timer Timer_Connection;
        internal Button Button5;
        internal Button Button6;
        internal BackgroundWorker BackgroundWorker1;
        internal Label Label3;

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form1));
            this.MaskedTextBox1 = new MaskedTextBox();
            this.Label1 = new Label();
            this.ListView1 = new ListView();
            this.ColumnHeader1 = new ColumnHeader();
            this.ColumnHeader2 = new ColumnHeader();
            this.Button1 = new Button();
            this.Button2 = new Button();
            this.TextBox1 = new TextBox();
            this.GroupBox1 = new GroupBox();
            this.Label3 = new Label();
            this.Label2 = new Label();
            this.NumericUpDown1 = new NumericUpDown();
            this.Button3 = new Button();
            this.Button5 = new Button();
            this.GroupBox2 = new GroupBox();
            this.Button6 = new Button();
            this.LabelHashtag = new Label();
            this.LabelName = new Label();
            this.PictureBox_BotIcon = new PictureBox();
            this.CheckBox1 = new CheckBox();
            this.Button4 = new Button();
            this.NotifyIcon1 = new NotifyIcon(this.components);
            this.Timer1 = new System.Windows.Forms.Timer(this.components);
            this.Timer_Connection = new System.Windows.Forms.Timer(this.components);
            this.BackgroundWorker1 = new BackgroundWorker();
            this.GroupBox1.SuspendLayout();
            ((ISupportInitialize)this.NumericUpDown1).BeginInit();
            this.GroupBox2.SuspendLayout();
            ((ISupportInitialize)this.PictureBox_BotIcon).BeginInit();
            this.SuspendLayout();
            // 
            // MaskedTextBox1
            // 
            this.MaskedTextBox1.BackColor = System.Drawing.Color.White;
            this.MaskedTextBox1.Font = new Font("微軟正黑體", 12f);
            this.MaskedTextBox1.ForeColor = System.Drawing.Color.Black;
            this.MaskedTextBox1.Location = new Point(91, 12);
            this.MaskedTextBox1.Name = "MaskedTextBox1";
            this.MaskedTextBox1.PasswordChar = '*';
            this.MaskedTextBox1.Size = new Size(259, 29);
            this.MaskedTextBox1.TabIndex = 0;
            this.MaskedTextBox1.TextAlign = HorizontalAlignment.Center;
            this.MaskedTextBox1.Leave += new EventHandler(this.MaskedTextBox1_Leave);
            // 
            // Label1
            // 
            this.Label1.BorderStyle = BorderStyle.FixedSingle;
            this.Label1.Font = new Font("微軟正黑體", 12f);
            this.Label1.ForeColor = System.Drawing.Color.White;
            this.Label1.Location = new Point(12, 12);
            this.Label1.Name = "Label1";
            this.Label1.Size = new Size(79, 29);
            this.Label1.TabIndex = 1;
            this.Label1.Text = "Token :";
            this.Label1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // ListView1
            // 
            this.ListView1.BackColor = System.Drawing.Color.White;
            this.ListView1.BorderStyle = BorderStyle.FixedSingle;
            this.ListView1.Columns.AddRange(new ColumnHeader[] { this.ColumnHeader1, this.ColumnHeader2 });
            this.ListView1.ForeColor = System.Drawing.Color.Black;
            this.ListView1.FullRowSelect = true;
            this.ListView1.GridLines = true;
            this.ListView1.HideSelection = false;
            this.ListView1.LabelEdit = true;
            this.ListView1.Location = new Point(6, 57);
            this.ListView1.MultiSelect = false;
            this.ListView1.Name = "ListView1";
            this.ListView1.RightToLeft = RightToLeft.No;
            this.ListView1.Size = new Size(293, 209);
            this.ListView1.TabIndex = 2;
            this.ListView1.UseCompatibleStateImageBehavior = false;
            this.ListView1.View = View.Details;
            // 
            // ColumnHeader1
            // 
            this.ColumnHeader1.Text = "";
            this.ColumnHeader1.Width = 31;
            // 
            // ColumnHeader2
            // 
            this.ColumnHeader2.Text = "內容";
            this.ColumnHeader2.Width = 248;
            // 
            // Button1
            // 
            this.Button1.BackColor = System.Drawing.Color.White;
            this.Button1.FlatStyle = FlatStyle.Flat;
            this.Button1.Image = (System.Drawing.Image)resources.GetObject("Button1.Image");
            this.Button1.Location = new Point(305, 67);
            this.Button1.Name = "Button1";
            this.Button1.Size = new Size(27, 38);
            this.Button1.TabIndex = 3;
            this.Button1.UseVisualStyleBackColor = false;
            this.Button1.Click += new EventHandler(this.Button1_Click);
            // 
            // Button2
            // 
            this.Button2.BackColor = System.Drawing.Color.White;
            this.Button2.FlatStyle = FlatStyle.Flat;
            this.Button2.Image = (System.Drawing.Image)resources.GetObject("Button2.Image");
            this.Button2.Location = new Point(305, 111);
            this.Button2.Name = "Button2";
            this.Button2.Size = new Size(27, 34);
            this.Button2.TabIndex = 3;
            this.Button2.UseVisualStyleBackColor = false;
            this.Button2.Click += new EventHandler(this.Button2_Click);
            // 
            // TextBox1
            // 
            this.TextBox1.Location = new Point(6, 22);
            this.TextBox1.Name = "TextBox1";
            this.TextBox1.Size = new Size(269, 23);
            this.TextBox1.TabIndex = 4;
            // 
            // GroupBox1
            // 
            this.GroupBox1.Controls.Add(this.Label3);
            this.GroupBox1.Controls.Add(this.Label2);
            this.GroupBox1.Controls.Add(this.NumericUpDown1);
            this.GroupBox1.Controls.Add(this.ListView1);
            this.GroupBox1.Controls.Add(this.TextBox1);
            this.GroupBox1.Controls.Add(this.Button3);
            this.GroupBox1.Controls.Add(this.Button1);
            this.GroupBox1.Controls.Add(this.Button5);
            this.GroupBox1.Controls.Add(this.Button2);
            this.GroupBox1.ForeColor = System.Drawing.Color.White;
            this.GroupBox1.Location = new Point(12, 56);
            this.GroupBox1.Name = "GroupBox1";
            this.GroupBox1.Size = new Size(338, 302);
            this.GroupBox1.TabIndex = 5;
            this.GroupBox1.TabStop = false;
            this.GroupBox1.Text = "跑馬燈設置";
            // 
            // Label3
            // 
            this.Label3.Location = new Point(172, 274);
            this.Label3.Name = "Label3";
            this.Label3.Size = new Size(164, 21);
            this.Label3.TabIndex = 7;
            this.Label3.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // Label2
            // 
            this.Label2.BorderStyle = BorderStyle.FixedSingle;
            this.Label2.Font = new Font("微軟正黑體", 12f, FontStyle.Regular, GraphicsUnit.Point, (byte)136);
            this.Label2.ForeColor = System.Drawing.Color.White;
            this.Label2.Location = new Point(6, 268);
            this.Label2.Name = "Label2";
            this.Label2.Size = new Size(101, 29);
            this.Label2.TabIndex = 6;
            this.Label2.Text = "速度 (Sec) :";
            this.Label2.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // NumericUpDown1
            // 
            this.NumericUpDown1.DecimalPlaces = 1;
            this.NumericUpDown1.Font = new Font("微軟正黑體", 12f, FontStyle.Regular, GraphicsUnit.Point, (byte)136);
            this.NumericUpDown1.Location = new Point(107, 268);
            this.NumericUpDown1.Minimum = new decimal(new int[] { 2, 0, 0, 0 });
            this.NumericUpDown1.Name = "NumericUpDown1";
            this.NumericUpDown1.Size = new Size(61, 29);
            this.NumericUpDown1.TabIndex = 5;
            this.NumericUpDown1.Value = new decimal(new int[] { 2, 0, 0, 0 });
            this.NumericUpDown1.ValueChanged += new EventHandler(this.NumericUpDown1_ValueChanged);
            // 
            // Button3
            // 
            this.Button3.Font = new Font("微軟正黑體", 9.75f, FontStyle.Bold, GraphicsUnit.Point, (byte)136);
            this.Button3.ForeColor = System.Drawing.Color.Black;
            this.Button3.Location = new Point(272, 21);
            this.Button3.Name = "Button3";
            this.Button3.Size = new Size(60, 25);
            this.Button3.TabIndex = 3;
            this.Button3.Text = "加入";
            this.Button3.UseVisualStyleBackColor = true;
            this.Button3.Click += new EventHandler(this.Button3_Click);
            // 
            // Button5
            // 
            this.Button5.BackColor = System.Drawing.Color.White;
            this.Button5.FlatStyle = FlatStyle.Flat;
            this.Button5.Image = (System.Drawing.Image)resources.GetObject("Button5.Image");
            this.Button5.Location = new Point(305, 151);
            this.Button5.Name = "Button5";
            this.Button5.Size = new Size(27, 34);
            this.Button5.TabIndex = 3;
            this.Button5.UseVisualStyleBackColor = false;
            this.Button5.Click += new EventHandler(this.Button5_Click);
            // 
            // GroupBox2
            // 
            this.GroupBox2.BackColor = System.Drawing.Color.FromArgb(54, 57, 63);
            this.GroupBox2.Controls.Add(this.Button6);
            this.GroupBox2.Controls.Add(this.LabelHashtag);
            this.GroupBox2.Controls.Add(this.LabelName);
            this.GroupBox2.Controls.Add(this.PictureBox_BotIcon);
            this.GroupBox2.Controls.Add(this.CheckBox1);
            this.GroupBox2.Controls.Add(this.Button4);
            this.GroupBox2.ForeColor = System.Drawing.Color.White;
            this.GroupBox2.Location = new Point(12, 364);
            this.GroupBox2.Name = "GroupBox2";
            this.GroupBox2.Size = new Size(338, 110);
            this.GroupBox2.TabIndex = 6;
            this.GroupBox2.TabStop = false;
            this.GroupBox2.Text = "BOT";
            // 
            // Button6
            // 
            this.Button6.BackColor = System.Drawing.Color.FromArgb(106, 112, 122);
            this.Button6.FlatStyle = FlatStyle.Flat;
            this.Button6.Font = new Font("微軟正黑體", 11.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)136);
            this.Button6.ForeColor = System.Drawing.Color.White;
            this.Button6.Location = new Point(93, 80);
            this.Button6.Name = "Button6";
            this.Button6.Size = new Size(243, 27);
            this.Button6.TabIndex = 7;
            this.Button6.Text = "伺服器";
            this.Button6.UseVisualStyleBackColor = false;
            this.Button6.Click += new EventHandler(this.Button6_Click);
            // 
            // LabelHashtag
            // 
            this.LabelHashtag.Font = new Font("微軟正黑體", 12f, FontStyle.Regular, GraphicsUnit.Point, (byte)136);
            this.LabelHashtag.ForeColor = System.Drawing.Color.White;
            this.LabelHashtag.Location = new Point(161, 41);
            this.LabelHashtag.Name = "LabelHashtag";
            this.LabelHashtag.Size = new Size(70, 23);
            this.LabelHashtag.TabIndex = 5;
            this.LabelHashtag.Text = "#0000";
            // 
            // LabelName
            // 
            this.LabelName.Font = new Font("微軟正黑體", 14.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)136);
            this.LabelName.ForeColor = System.Drawing.Color.FromArgb(255, 255, 192);
            this.LabelName.Location = new Point(160, 14);
            this.LabelName.Name = "LabelName";
            this.LabelName.Size = new Size(172, 23);
            this.LabelName.TabIndex = 6;
            this.LabelName.Text = "NickName";
            // 
            // PictureBox_BotIcon
            // 
            this.PictureBox_BotIcon.Location = new Point(94, 14);
            this.PictureBox_BotIcon.Name = "PictureBox_BotIcon";
            this.PictureBox_BotIcon.Size = new Size(64, 64);
            this.PictureBox_BotIcon.SizeMode = PictureBoxSizeMode.Zoom;
            this.PictureBox_BotIcon.TabIndex = 2;
            this.PictureBox_BotIcon.TabStop = false;
            // 
            // CheckBox1
            // 
            this.CheckBox1.AutoSize = true;
            this.CheckBox1.ForeColor = System.Drawing.Color.White;
            this.CheckBox1.Location = new Point(10, 80);
            this.CheckBox1.Name = "CheckBox1";
            this.CheckBox1.Size = new Size(75, 20);
            this.CheckBox1.TabIndex = 1;
            this.CheckBox1.Text = "自動啟動";
            this.CheckBox1.UseVisualStyleBackColor = true;
            // 
            // Button4
            // 
            this.Button4.BackColor = System.Drawing.Color.FromArgb(2, 75, 93);
            this.Button4.FlatStyle = FlatStyle.Flat;
            this.Button4.Font = new Font("微軟正黑體", 12f, FontStyle.Regular, GraphicsUnit.Point, (byte)136);
            this.Button4.ForeColor = System.Drawing.Color.White;
            this.Button4.Location = new Point(6, 22);
            this.Button4.Name = "Button4";
            this.Button4.Size = new Size(82, 52);
            this.Button4.TabIndex = 0;
            this.Button4.Text = "啟動";
            this.Button4.UseVisualStyleBackColor = false;
            this.Button4.Click += new EventHandler(this.Button4_Click);
            // 
            // NotifyIcon1
            // 
            this.NotifyIcon1.BalloonTipIcon = ToolTipIcon.Info;
            this.NotifyIcon1.BalloonTipText = "最小化執行中...  雙擊圖示打開";
            this.NotifyIcon1.BalloonTipTitle = "Disocrd 跑馬燈";
            this.NotifyIcon1.Icon = (Icon)resources.GetObject("NotifyIcon1.Icon");
            this.NotifyIcon1.Text = "Disocrd 跑馬燈";
            this.NotifyIcon1.Visible = true;
            this.NotifyIcon1.MouseDoubleClick += new MouseEventHandler(this.NotifyIcon1_MouseDoubleClick);
            // 
            // Timer1
            // 
            this.Timer1.Interval = 2000;
            this.Timer1.Tick += new EventHandler(this.Timer1_Tick);
            // 
            // Timer_Connection
            // 
            this.Timer_Connection.Interval = 1;
            this.Timer_Connection.Tick += new EventHandler(this.Timer_Connection_Tick);
            // 
            // BackgroundWorker1
            // 
            this.BackgroundWorker1.DoWork += new DoWorkEventHandler(this.BackgroundWorker1_DoWork);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new SizeF(7f, 16f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(54, 57, 63);
            this.ClientSize = new Size(362, 486);
            this.Controls.Add(this.GroupBox2);
            this.Controls.Add(this.GroupBox1);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.MaskedTextBox1);
            this.Font = new Font("微軟正黑體", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)136);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "Disocrd 跑馬燈   Made by DorlaRa   ";
            this.GroupBox1.ResumeLayout(false);
            this.GroupBox1.PerformLayout();
            ((ISupportInitialize)this.NumericUpDown1).EndInit();
            this.GroupBox2.ResumeLayout(false);
            this.GroupBox2.PerformLayout();
            ((ISupportInitialize)this.PictureBox_BotIcon).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

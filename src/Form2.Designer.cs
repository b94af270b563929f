namespace Discord_跑馬燈
{
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class Form2
    {
        private IContainer components;

        internal ListBox ListBox1;
        internal Button Button1;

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
            this.ListBox1 = new ListBox();
            this.Button1 = new Button();
            this.SuspendLayout();
            // 
            // ListBox1
            // 
            this.ListBox1.BackColor = System.Drawing.Color.White;
            this.ListBox1.DisplayMember = "Name";
            this.ListBox1.ValueMember = "Id";
            this.ListBox1.Font = new Font("微軟正黑體", 12f);
            this.ListBox1.ForeColor = System.Drawing.Color.Black;
            this.ListBox1.Location = new Point(12, 12);
            this.ListBox1.Name = "ListBox1";
            this.ListBox1.Size = new Size(260, 184);
            this.ListBox1.TabIndex = 0;
            this.ListBox1.SelectedIndexChanged += new System.EventHandler(this.ListBox1_SelectedIndexChanged);
            // 
            // Button1
            // 
            this.Button1.Font = new Font("微軟正黑體", 12f);
            this.Button1.ForeColor = System.Drawing.Color.Black;
            this.Button1.Location = new Point(192, 204);
            this.Button1.Name = "Button1";
            this.Button1.Size = new Size(80, 32);
            this.Button1.TabIndex = 1;
            this.Button1.Text = "確定";
            this.Button1.UseVisualStyleBackColor = true;
            this.Button1.Click += new System.EventHandler(this.Button1_Click);
            // 
            // Form2
            // 
            this.AcceptButton = this.Button1;
            this.BackColor = System.Drawing.Color.FromArgb(54, 57, 63);
            this.ClientSize = new Size(284, 248);
            this.Controls.Add(this.ListBox1);
            this.Controls.Add(this.Button1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form2";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "伺服器";
            this.ResumeLayout(false);
        }
    }
}

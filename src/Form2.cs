namespace Discord_跑馬燈
{
    using Microsoft.VisualBasic.CompilerServices;

    using System;
    using System.Linq;
    using System.Windows.Forms;

    using Discord_跑馬燈.My;

    [DesignerGenerated()]
    public partial class Form2 : Form
    {

        /// <summary>
        /// Lets the user pick the server of the marquee when the bot is in several. The chosen
        /// server's Id is put into Form1.Guild; the first one is chosen to begin with.
        /// </summary>
        public Form2()
        {
            Load += this.Form2_Load;
            InitializeComponent();
        }

        private void Form2_Load(object sender, EventArgs e)
        {
            ListBox1.DataSource = Module1.discord.Guilds.ToList();
            ListBox1_SelectedIndexChanged(ListBox1, e);
        }

        private void ListBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ListBox1.SelectedValue != null)
                MyProject.Forms.Form1.Guild = (long)(ulong)ListBox1.SelectedValue;
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}

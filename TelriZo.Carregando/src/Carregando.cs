/*
 * Shows a borderless splash window with a caller-supplied phrase, a marquee progress bar and a
 * timer that animates trailing dots once per second. A mouse-down on the label, the background
 * button or the hidden picture lets the user drag the window, and the "x" label ends the process.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TelriZo.Carregando
{
    public class Carregando : Form
    {
        /// <summary>
        /// Used together in Form_MouseDown to post a fake title-bar click, which is what lets the
        /// borderless window be moved.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;

        private IContainer components;
        private Timer timer1;
        private PictureBox pictureBox1;
        private Label label2;
        public Label label1;
        private Button button2;
        private Panel panel1;
        private PictureBox pctTitulo;
        private ProgressBar progressBar1;

        #region "Variaveis"
            [DllImport("user32.dll")]
            public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
            [DllImportAttribute("user32.dll")]
            public static extern bool ReleaseCapture();
        #endregion
        #region "Form"
            public Carregando(string frase)
            {
                InitializeComponent();
                // This must run after InitializeComponent, which creates label1.
                label1.Text = frase;
            }

            private void label1_Click(object sender, EventArgs e)
            {

            }

            private void Carregando_Load(object sender, EventArgs e)
            {

            }
            private void timer1_Tick(object sender, EventArgs e)
            {
                // Tag holds the step: the designer sets it to the string "0", and this method then
                // stores ints, which Convert.ToInt16 reads both ways. Each step strips every
                // period, including any in the phrase itself, then appends the next count of dots,
                // so "Abc" cycles "Abc.", "Abc..", "Abc...", "Abc".
                if (Convert.ToInt16(label1.Tag) == 0) {
                    label1.Tag = 1;
                    label1.Text = label1.Text.Replace(".", "") + ".";
                }
                else if (Convert.ToInt16(label1.Tag) == 1) {
                    label1.Tag = 2;
                    label1.Text = label1.Text.Replace(".", "") + "..";
                }
                else if (Convert.ToInt16(label1.Tag) == 2) {
                    label1.Tag = 3;
                    label1.Text = label1.Text.Replace(".", "") + "...";
                }
                else if (Convert.ToInt16(label1.Tag) == 3) {
                    label1.Tag = 0;
                    label1.Text = label1.Text.Replace(".", "") + "";
                }
            }

            #endregion

        private void label2_Click(object sender, EventArgs e)
        {
            // Exits the whole process, not just this form.
            Environment.Exit(0);
        }
        private void Form_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The mouse capture is released first so the window can act on the posted caption
                // click as a drag.
                ReleaseCapture();
                SendMessage(Handle, Carregando.WM_NCLBUTTONDOWN, Carregando.HT_CAPTION, 0);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Carregando));
            label1 = new Label();
            timer1 = new Timer(components);
            pictureBox1 = new PictureBox();
            label2 = new Label();
            button2 = new Button();
            panel1 = new Panel();
            pctTitulo = new PictureBox();
            progressBar1 = new ProgressBar();
            ((ISupportInitialize)pictureBox1).BeginInit();
            panel1.SuspendLayout();
            ((ISupportInitialize)pctTitulo).BeginInit();
            SuspendLayout();
            // label1
            label1.Font = new Font("Century Gothic", 12.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label1.ForeColor = Color.FromArgb(238, 238, 238);
            label1.Location = new Point(15, 95);
            label1.Name = "label1";
            label1.Size = new Size(451, 54);
            label1.TabIndex = 2;
            label1.Tag = "0";
            label1.Text = "Carregando Componentes";
            label1.TextAlign = ContentAlignment.MiddleLeft;
            label1.Click += new EventHandler(label1_Click);
            label1.MouseDown += new MouseEventHandler(Form_MouseDown);
            // timer1
            timer1.Enabled = true;
            timer1.Interval = 1000;
            timer1.Tick += new EventHandler(timer1_Tick);
            // pictureBox1
            pictureBox1.Image = TelriZo.Carregando.Properties.Resources._3341;
            pictureBox1.Location = new Point(435, 30);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(55, 55);
            pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox1.TabIndex = 4;
            pictureBox1.TabStop = false;
            pictureBox1.Visible = false;
            pictureBox1.MouseDown += new MouseEventHandler(Form_MouseDown);
            // label2
            label2.AutoSize = true;
            label2.BackColor = Color.FromArgb(27, 53, 88);
            label2.Cursor = Cursors.Hand;
            label2.Font = new Font("Verdana", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label2.ForeColor = Color.White;
            label2.Location = new Point(471, 9);
            label2.Name = "label2";
            label2.Size = new Size(19, 18);
            label2.TabIndex = 5;
            label2.Text = "x";
            label2.Click += new EventHandler(label2_Click);
            // button2
            button2.BackColor = Color.FromArgb(32, 74, 125);
            button2.BackgroundImageLayout = ImageLayout.None;
            button2.Cursor = Cursors.Arrow;
            button2.Dock = DockStyle.Fill;
            button2.FlatAppearance.BorderColor = Color.FromArgb(27, 53, 88);
            button2.FlatAppearance.BorderSize = 2;
            button2.FlatAppearance.MouseDownBackColor = Color.FromArgb(32, 74, 125);
            button2.FlatAppearance.MouseOverBackColor = Color.FromArgb(32, 74, 125);
            button2.FlatStyle = FlatStyle.Flat;
            button2.Font = new Font("Verdana", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
            button2.ForeColor = Color.FromArgb(238, 238, 238);
            button2.ImageAlign = ContentAlignment.MiddleLeft;
            button2.Location = new Point(0, 92);
            button2.Name = "button2";
            button2.Size = new Size(494, 68);
            button2.TabIndex = 8;
            button2.UseVisualStyleBackColor = false;
            button2.MouseDown += new MouseEventHandler(Form_MouseDown);
            // panel1
            panel1.BackColor = Color.FromArgb(27, 53, 88);
            panel1.Controls.Add(pctTitulo);
            panel1.Controls.Add(pictureBox1);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new Size(494, 92);
            panel1.TabIndex = 46;
            // pctTitulo
            pctTitulo.BackColor = Color.FromArgb(27, 53, 88);
            pctTitulo.Image = TelriZo.Carregando.Properties.Resources.LogoAtualizador290;
            pctTitulo.ImageLocation = "";
            pctTitulo.Location = new Point(15, 15);
            pctTitulo.Margin = new Padding(10);
            pctTitulo.Name = "pctTitulo";
            pctTitulo.Size = new Size(451, 61);
            pctTitulo.TabIndex = 24;
            pctTitulo.TabStop = false;
            // progressBar1
            progressBar1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            progressBar1.Location = new Point(2, 151);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new Size(490, 7);
            progressBar1.Style = ProgressBarStyle.Marquee;
            progressBar1.TabIndex = 47;
            // Carregando
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(32, 74, 125);
            ClientSize = new Size(494, 160);
            Controls.Add(progressBar1);
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(button2);
            Controls.Add(panel1);
            FormBorderStyle = FormBorderStyle.None;
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "Carregando";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Carregando";
            Load += new EventHandler(Carregando_Load);
            ((ISupportInitialize)pictureBox1).EndInit();
            panel1.ResumeLayout(false);
            ((ISupportInitialize)pctTitulo).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}

/*
 * A Windows Forms dialog that lists the account folders under the user's local Messenger data
 * folder and packs one chosen account's files into a zip archive saved with an .emo extension. On
 * load it fills listView1 with the folder names. The button opens a save dialog, and its FileOk
 * handler calls startziping. startziping collects relative paths from up to three ObjectStore
 * folders, according to the checkboxes, and from the Working subfolders via listWorkingFiles, and
 * shows them in test. zipFiles then writes new.zip through the java.util.zip streams and moves it
 * to the chosen path, stepping the progress bar par through fixed values.
 */
using System;
using System.Collections.Generic;

namespace msnSearcher
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.IO;
    using java.util.zip;
    using java.io;

    public class backup : Form
    {
        public string[] names;
        private ListView listView1;
        private ColumnHeader columnHeader2;
        private Button button1;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripProgressBar par;
        private SaveFileDialog saveFileDialog1;
        /// <summary>
        /// Hidden list that listWorkingFiles uses as a scratch buffer for the names it collects.
        /// </summary>
        private ListView database;
        private ColumnHeader columnHeader1;
        private Button button2;
        private CheckBox cbem;
        private CheckBox cbwin;
        private CheckBox cbpr;
        private CheckBox checkBox4;
        private GroupBox groupBox1;
        /// <summary>
        /// Visible list of the relative paths to archive; zipFiles receives its item texts as both
        /// entry names and file paths.
        /// </summary>
        private ListView test;
        private ColumnHeader columnHeader3;
        private CheckBox checkBox1;
        private IContainer components = null;

        public backup()
        {
            InitializeComponent();
        }

        private void startziping(string email)
        {
            // Directory.GetDirectories inside listWorkingFiles throws if the account has no
            // Working folder, whereas a missing ObjectStore folder is only checked with Exists.
            string[] allfile = listWorkingFiles(listView1.SelectedItems[0].Text);
                par.Value = 15;
                //emotions, winks and profile pics
                string picap=Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Microsoft\\Messenger\\"+email+"\\ObjectStore\\CustomEmoticons";
                string profpa=Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Microsoft\\Messenger\\" + email + "\\ObjectStore\\UserTile";
                string wipa=Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Microsoft\\Messenger\\" + email + "\\ObjectStore\\Winks3";
                                DirectoryInfo di = new DirectoryInfo(picap);
          // A missing folder gives an empty array, so that category adds nothing to the list.
          FileInfo[] Files = di.Exists ? di.GetFiles() : new FileInfo[0];


                                                   DirectoryInfo di2 = new DirectoryInfo(profpa);
          FileInfo[] Files2 = di2.Exists ? di2.GetFiles() : new FileInfo[0];

                                                   DirectoryInfo di3 = new DirectoryInfo(wipa);
          FileInfo[] FilesW3 = di3.Exists ? di3.GetFiles() : new FileInfo[0];
          // Cleared so that a second backup in the same session does not repeat the previous run's
          // names.
          test.Items.Clear();
          if(cbem.Checked)
          {
                   foreach (FileInfo fi in Files)
          {
              test.Items.Add(email+"\\ObjectStore\\CustomEmoticons\\"+fi.Name);
          }}
          if(cbpr.Checked)
          {
                              foreach (FileInfo fi in Files2)
          {
              test.Items.Add(email + "\\ObjectStore\\UserTile\\" + fi.Name);
          }}
          if(cbwin.Checked)
          {
                              foreach (FileInfo fi in FilesW3)
          {
              test.Items.Add(email + "\\ObjectStore\\Winks3\\" + fi.Name);
          }}

                  foreach (string fi in allfile)
          {
                 // Each name starts with the account folder, so it only resolves relative to the
                 // Messenger root that zipFiles switches to.
                 test.Items.Add(email+"\\SharingMetadata\\Working\\" + fi);
          }


                  // Order in the archive follows the list: emoticons, user tiles, winks, then the
                  // Working files.
                  string[] filenames = new string[test.Items.Count];
                  for (int i = 0; i < test.Items.Count; i++)
                  {
                      filenames[i] = test.Items[i].Text;
                  }

                  Directory.SetCurrentDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Microsoft\\Messenger\\" + email + "\\");

                  // new.zip is created relative to the current directory, which zipFiles sets to
                  // the Messenger root.
                  zipFiles("new.zip", filenames,email);
        }
        /// <summary>
        /// Lists "subfolder\file" for every file in every Working subfolder in the hidden database
        /// list, which is cleared first, and returns those names.
        /// </summary>
        private string[] listWorkingFiles(string email)
        {
            string strfile = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Microsoft\\Messenger\\"+email+"\\SharingMetadata\\Working";
            database.Items.Clear();
            // Goes only one level deep, so files directly in Working or in deeper folders are not
            // listed. For example, Working\x\a.db becomes "x\a.db".
            foreach (string d in Directory.GetDirectories(strfile))
            {
                DirectoryInfo direInfo = new DirectoryInfo(d);
                string p=direInfo.Name;
                
                FileInfo[] Files = direInfo.GetFiles("*");

                foreach (FileInfo fi in Files)
                {
                    database.Items.Add(p+"\\"+fi.Name);
                }
            }
            string[] names2 = new string[database.Items.Count];
            for (int i = 0; i < database.Items.Count; i++)
            {
                names2[i] = database.Items[i].Text;
            }
            return names2;
        }
        /// <summary>
        /// Each path in sourceFile is opened relative to the Messenger root and stored under that
        /// same relative name, so the archive keeps the account-folder layout.
        /// </summary>
        private void zipFiles(string zname, string[] sourceFile, string email)
         {
             Directory.SetCurrentDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Microsoft\\Messenger\\");
             par.Value = 30;
             ZipOutputStream zipStream = new ZipOutputStream(new FileOutputStream(zname));
             FileInputStream _in = null;
             // The streams are closed in finally, so a file that can't be read leaves no open handle.
             try
             {
             foreach (string _file in sourceFile)
             {
                 ZipEntry _entry = new ZipEntry(_file);
                 _entry.setMethod(ZipEntry.DEFLATED);
                 // In java.util.zip, putNextEntry closes any entry still open, so a single
                 // closeEntry after the loop is enough.
                 zipStream.putNextEntry(_entry);
                 _in = new FileInputStream(_file);
                 // The Java-style stream API takes sbyte buffers. read returns -1 at end of
                 // stream, which ends the loop; for example, a 2500-byte file is copied as 1024,
                 // 1024 and 452 bytes.
                 sbyte[] _byt = new sbyte[1024];
                 int _len;
                 while ((_len = _in.read(_byt, 0, _byt.Length)) > 0)
                 {
                     zipStream.write(_byt, 0, _len);
                 }
                 _in.close();
             }
             par.Value = 75;
             zipStream.closeEntry();
             }
             finally
             {
                 if (_in != null)
                     _in.close();
                 zipStream.close();
             }

             par.Value = 85;

             // File.Move throws when the target exists, so an existing file at the chosen path is
             // deleted first.
             if (File.Exists(saveFileDialog1.FileName))
                 File.Delete(saveFileDialog1.FileName);
             par.Value = 90;
             File.Move("new.zip", saveFileDialog1.FileName);
             MessageBox.Show("fineshed");

             par.Value = 100;
         }

private void backup_Load(object sender, EventArgs e)
{
    MessageBox.Show("لتجنب اي خطا ارجو عدم استخدام اي ايميل مفتوح حاليا \n to avoid any proplems please sign out \n from the email u well back up now ", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
    string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Microsoft\\Messenger"; 
DirectoryInfo di = new DirectoryInfo(path);
   listView1.Items.Clear();

// Every subfolder except Brands is treated as an account; GetDirectories throws if the Messenger
// folder does not exist.
DirectoryInfo[] subDiInfo = di.GetDirectories();
foreach (DirectoryInfo s in subDiInfo)
{  if (s.Name != "Brands")
{
listView1.Items.Add(s.Name);}
}
}
private void button1_Click_1(object sender, EventArgs e)
{
    par.Value = 0;
    // MultiSelect is off, so at most one account can be selected. The dialog is preset to the
    // account name plus ".emo".
    if (listView1.SelectedItems.Count == 1)
    {
    saveFileDialog1.FileName = listView1.SelectedItems[0].Text + ".emo"; ;
        saveFileDialog1.ShowDialog();
    }
    else
        MessageBox.Show("please choose acc to back up");

}

private void saveFileDialog1_FileOk(object sender, CancelEventArgs e)
{
    // FileOk fires before the dialog closes, with FileName already set to the chosen path, which
    // zipFiles later reads.
    startziping(listView1.SelectedItems[0].Text);
}

private void button2_Click(object sender, EventArgs e)
{
    // Catches the exception from SelectedItems[0] when no account is selected, as well as any
    // other exception.
    try
    {
        listWorkingFiles(listView1.SelectedItems[0].Text);
    }
    catch
    {
        MessageBox.Show("please choose a email");
    }
}
private void checkBox4_CheckedChanged(object sender, EventArgs e)
{
    // The "everything" box sets all three category boxes; unchecking it clears all three.
    if (checkBox4.Checked == true)
    {
        cbem.Checked = true;
        cbwin.Checked = true;
        cbpr.Checked = true;
    }
    if (checkBox4.Checked == false)
    {
        cbem.Checked = false; 
        cbwin.Checked = false;
        cbpr.Checked = false;
    }

}

private void checkBox1_CheckedChanged(object sender, EventArgs e)
{
    // Forces the database box to stay checked, matching startziping, which always includes the
    // Working files.
    checkBox1.Checked = true;
}
protected override void Dispose(bool disposing)
{
    // components is only disposed when disposing is true, that is, when called from Dispose rather
    // than a finalizer.
    if (disposing && (components != null))
    {
        components.Dispose();
    }
    base.Dispose(disposing);
}

/// <summary>
/// Builds and places the controls and wires the Load, Click, FileOk and CheckedChanged handlers;
/// database and button2 are created hidden.
/// </summary>
private void InitializeComponent()
{
    ComponentResourceManager resources = new ComponentResourceManager(typeof(backup));
    this.listView1 = new ListView();
    this.columnHeader2 = new ColumnHeader();
    this.button1 = new Button();
    this.statusStrip1 = new StatusStrip();
    this.toolStripStatusLabel1 = new ToolStripStatusLabel();
    this.par = new ToolStripProgressBar();
    this.saveFileDialog1 = new SaveFileDialog();
    this.database = new ListView();
    this.columnHeader1 = new ColumnHeader();
    this.button2 = new Button();
    this.cbem = new CheckBox();
    this.cbwin = new CheckBox();
    this.cbpr = new CheckBox();
    this.checkBox4 = new CheckBox();
    this.groupBox1 = new GroupBox();
    this.test = new ListView();
    this.columnHeader3 = new ColumnHeader();
    this.checkBox1 = new CheckBox();
    this.statusStrip1.SuspendLayout();
    this.groupBox1.SuspendLayout();
    base.SuspendLayout();
    this.listView1.Columns.AddRange(new ColumnHeader[] { this.columnHeader2 });
    this.listView1.FullRowSelect = true;
    this.listView1.GridLines = true;
    this.listView1.Location = new Point(0xc, 0x74);
    this.listView1.MultiSelect = false;
    this.listView1.Name = "listView1";
    this.listView1.Size = new Size(0xc7, 130);
    this.listView1.TabIndex = 2;
    this.listView1.UseCompatibleStateImageBehavior = false;
    this.listView1.View = View.Details;
    this.columnHeader2.Text = "Mail name";
    this.columnHeader2.Width = 0xb2;
    this.button1.BackColor = Color.FromArgb(0xff, 0xd5, 40);
    this.button1.FlatAppearance.BorderColor = Color.Black;
    this.button1.FlatAppearance.BorderSize = 2;
    this.button1.FlatAppearance.MouseDownBackColor = Color.FromArgb(0xff, 0x80, 0);
    this.button1.FlatAppearance.MouseOverBackColor = Color.FromArgb(0xff, 0xc0, 0x80);
    this.button1.FlatStyle = FlatStyle.Flat;
    this.button1.Font = new Font("Tahoma", 15.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
    this.button1.Location = new Point(0x147, 0xfc);
    this.button1.Name = "button1";
    this.button1.Size = new Size(0xa3, 0x2d);
    this.button1.TabIndex = 3;
    this.button1.Text = "back up to file";
    this.button1.UseVisualStyleBackColor = false;
    this.button1.Click += new EventHandler(this.button1_Click_1);
    this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.toolStripStatusLabel1, this.par });
    this.statusStrip1.Location = new Point(0, 400);
    this.statusStrip1.Name = "statusStrip1";
    this.statusStrip1.Size = new Size(0x1f6, 0x16);
    this.statusStrip1.TabIndex = 4;
    this.statusStrip1.Text = "statusStrip1";
    this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
    this.toolStripStatusLabel1.Size = new Size(0x5c, 0x11);
    this.toolStripStatusLabel1.Text = "taltarex.example";
    this.par.Name = "par";
    this.par.Size = new Size(100, 0x10);
    this.saveFileDialog1.DefaultExt = "*.emo";
    this.saveFileDialog1.Filter = "emo files|*.emo |all files |*.*";
    this.saveFileDialog1.RestoreDirectory = true;
    this.saveFileDialog1.Title = "taltarex.example";
    this.saveFileDialog1.FileOk += new CancelEventHandler(this.saveFileDialog1_FileOk);
    this.database.Columns.AddRange(new ColumnHeader[] { this.columnHeader1 });
    this.database.FullRowSelect = true;
    this.database.GridLines = true;
    this.database.Location = new Point(0x20f, -4);
    this.database.MultiSelect = false;
    this.database.Name = "database";
    this.database.Size = new Size(0x34, 0x68);
    this.database.TabIndex = 5;
    this.database.UseCompatibleStateImageBehavior = false;
    this.database.View = View.Details;
    this.database.Visible = false;
    this.columnHeader1.Text = "Mail name";
    this.columnHeader1.Width = 0xb2;
    this.button2.Location = new Point(0x209, 0x6f);
    this.button2.Name = "button2";
    this.button2.Size = new Size(10, 0x2d);
    this.button2.TabIndex = 6;
    this.button2.Text = "back up to file";
    this.button2.UseVisualStyleBackColor = true;
    this.button2.Visible = false;
    this.button2.Click += new EventHandler(this.button2_Click);
    this.cbem.AutoSize = true;
    this.cbem.Location = new Point(0x2a, 0x1d);
    this.cbem.Name = "cbem";
    this.cbem.Size = new Size(0x67, 0x17);
    this.cbem.TabIndex = 7;
    this.cbem.Text = "emotions";
    this.cbem.UseVisualStyleBackColor = true;
    this.cbwin.AutoSize = true;
    this.cbwin.Location = new Point(0x2a, 0x34);
    this.cbwin.Name = "cbwin";
    this.cbwin.Size = new Size(0x4b, 0x17);
    this.cbwin.TabIndex = 8;
    this.cbwin.Text = "winks";
    this.cbwin.UseVisualStyleBackColor = true;
    this.cbpr.AutoSize = true;
    this.cbpr.Location = new Point(0x2a, 0x4d);
    this.cbpr.Name = "cbpr";
    this.cbpr.Size = new Size(0x75, 0x17);
    this.cbpr.TabIndex = 9;
    this.cbpr.Text = "profile pics";
    this.cbpr.UseVisualStyleBackColor = true;
    this.checkBox4.AutoSize = true;
    this.checkBox4.Location = new Point(6, 0);
    this.checkBox4.Name = "checkBox4";
    this.checkBox4.Size = new Size(0xb2, 0x17);
    this.checkBox4.TabIndex = 10;
    this.checkBox4.Text = "back up evry thing";
    this.checkBox4.UseVisualStyleBackColor = true;
    this.checkBox4.CheckedChanged += new EventHandler(this.checkBox4_CheckedChanged);
    this.groupBox1.BackColor = Color.White;
    this.groupBox1.Controls.Add(this.checkBox1);
    this.groupBox1.Controls.Add(this.cbem);
    this.groupBox1.Controls.Add(this.checkBox4);
    this.groupBox1.Controls.Add(this.cbwin);
    this.groupBox1.Controls.Add(this.cbpr);
    this.groupBox1.Font = new Font("Tahoma", 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
    this.groupBox1.Location = new Point(0xe7, 0x67);
    this.groupBox1.Name = "groupBox1";
    this.groupBox1.Size = new Size(240, 130);
    this.groupBox1.TabIndex = 11;
    this.groupBox1.TabStop = false;
    this.groupBox1.Text = "groupBox1";
    this.test.Columns.AddRange(new ColumnHeader[] { this.columnHeader3 });
    this.test.FullRowSelect = true;
    this.test.GridLines = true;
    this.test.Location = new Point(12, 0xfc);
    this.test.MultiSelect = false;
    this.test.Name = "test";
    this.test.Size = new Size(0x135, 110);
    this.test.TabIndex = 12;
    this.test.UseCompatibleStateImageBehavior = false;
    this.test.View = View.Details;
    this.columnHeader3.Text = "backed files";
    this.columnHeader3.Width = 300;
    this.checkBox1.AutoSize = true;
    this.checkBox1.Checked = true;
    this.checkBox1.CheckState = CheckState.Checked;
    this.checkBox1.ForeColor = SystemColors.ButtonShadow;
    this.checkBox1.Location = new Point(0x2a, 0x65);
    this.checkBox1.Name = "checkBox1";
    this.checkBox1.Size = new Size(0x67, 0x17);
    this.checkBox1.TabIndex = 11;
    this.checkBox1.Text = "database";
    this.checkBox1.UseVisualStyleBackColor = true;
    this.checkBox1.CheckedChanged += new EventHandler(this.checkBox1_CheckedChanged);
    base.AutoScaleDimensions = new SizeF(6f, 13f);
    base.AutoScaleMode = AutoScaleMode.Font;
    this.BackgroundImage = Properties.Resources.emotions_back;
    base.ClientSize = new Size(0x1f6, 0x1a6);
    base.Controls.Add(this.test);
    base.Controls.Add(this.groupBox1);
    base.Controls.Add(this.button2);
    base.Controls.Add(this.database);
    base.Controls.Add(this.statusStrip1);
    base.Controls.Add(this.button1);
    base.Controls.Add(this.listView1);
    base.FormBorderStyle = FormBorderStyle.FixedDialog;
    base.Icon = ((Icon)(resources.GetObject("$this.Icon")));
    base.MaximizeBox = false;
    base.Name = "backup";
    base.StartPosition = FormStartPosition.CenterParent;
    this.Text = "backup";
    base.Load += new EventHandler(this.backup_Load);
    this.statusStrip1.ResumeLayout(false);
    this.statusStrip1.PerformLayout();
    this.groupBox1.ResumeLayout(false);
    this.groupBox1.PerformLayout();
    base.ResumeLayout(false);
    base.PerformLayout();
}
}
}

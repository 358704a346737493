/*
 * Drives the backup form end to end over a temporary Messenger folder that holds three account
 * folders. Each test builds the folder, opens the form and works it through its own controls. A
 * timer closes every other form that opens and records what it closed. This lets modal message
 * boxes and the save dialog return, and lets a test assert which ones appeared. Backups are read
 * back as zip archives and compared with the source files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;

namespace msnSearcher.Tests
{
    // Drives the form backup through its own controls, over a small Messenger folder made for each test.
    [TestFixture]
    public class BackupTests
    {
        const string Account = "someone@example.com";
        /// <summary>
        /// Paths inside an account folder, written with backslashes because archive entry names use
        /// them; Open turns them into '/' paths to create the files.
        /// </summary>
        static readonly string[] Parts = { "ObjectStore\\CustomEmoticons\\smile.dat", "ObjectStore\\UserTile\\tile.dat",
            "ObjectStore\\Winks3\\wink.dat", "SharingMetadata\\Working\\1a2b\\contacts.dat" };
        string root;
        backup form;
        /// <summary>
        /// What the timer closed while the form was created and shown, kept apart from later steps.
        /// </summary>
        string[] atStart;
        // The message boxes and dialogs that the timer closed: a message box by its text, others by type.
        List<string> closed = new List<string>();
        /// <summary>
        /// Ticks every 100 ms on the UI thread; a modal form's message loop keeps it ticking, which
        /// is how a call that shows a dialog returns.
        /// </summary>
        Timer closer = new Timer { Interval = 100 };

        public BackupTests()
        {
            closer.Tick += delegate
            {
                // ToList copies the open forms first, because closing one changes
                // Application.OpenForms during enumeration.
                foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                {
                    // A form with a private msgbox_text field is recorded by that text, any other
                    // by its type name, such as "DialogForm" for the save dialog.
                    FieldInfo text = open.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    closed.Add(text != null ? (string)text.GetValue(open) : open.GetType().Name);
                    open.Close();
                }
            };
        }

        [SetUp]
        public void Open()
        {
            // A random folder per test keeps runs from sharing files.
            root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            foreach (string account in new[] { Account, "other@example.com", "Brands" })
                foreach (string part in Parts)
                {
                    // Each file holds its own entry name, so an entry's bytes show where they came from.
                    string file = Path.Combine(root, "Microsoft/Messenger", account, part.Replace('\\', '/'));
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllText(file, account + "\\" + part);
                }
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", root);
            // The timer starts before the form exists, so a box shown during creation or Show is
            // closed instead of blocking.
            closer.Start();
            form = new backup();
            form.Show();
            // Startup boxes move to atStart and the list is emptied, so asserts see only what the
            // test's own steps opened.
            atStart = closed.ToArray();
            closed.Clear();
        }

        [TearDown]
        public void Close()
        {
            form.Close();
            closer.Stop();
            closed.Clear();
            // Moves the current directory out of root first, since Windows cannot delete a folder
            // that is the process's current directory.
            Directory.SetCurrentDirectory(Path.GetTempPath());
            Directory.Delete(root, true);
        }

        T Find<T>(string name) where T : Control
        {
            // Searches nested controls too; with no match, indexing the empty result throws and
            // fails the test.
            return (T)form.Controls.Find(name, true)[0];
        }

        SaveFileDialog SaveDialog()
        {
            // The dialog is a private field of the form, read by reflection.
            return (SaveFileDialog)typeof(backup).GetField("saveFileDialog1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        // Chooses the account and the parts, then saves over an older file as the save dialog would.
        Dictionary<string, string> BackUp(params string[] untick)
        {
            Find<ListView>("listView1").FindItemWithText(Account).Selected = true;
            // checkBox4 ticks all three part boxes; untick then clears the named ones, for example
            // "cbwin" drops Winks3.
            Find<CheckBox>("checkBox4").Checked = true;
            foreach (string box in untick)
                Find<CheckBox>(box).Checked = false;
            string target = Path.Combine(root, Account + ".emo");
            // An existing file at the target checks that the backup replaces it, since it must
            // open below as a zip.
            File.WriteAllText(target, "an older backup");
            SaveDialog().FileName = target;
            // Raising FileOk through the protected OnFileOk runs the form's save handler as if
            // Save were pressed, without showing the dialog.
            typeof(FileDialog).GetMethod("OnFileOk", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(SaveDialog(), new object[] { new CancelEventArgs() });

            // "fineshed" must be the only box the timer closed during the backup.
            CollectionAssert.AreEqual(new[] { "fineshed" }, closed);
            Assert.AreEqual(100, ((ToolStripProgressBar)Find<StatusStrip>("statusStrip1").Items["par"]).Value);
            Dictionary<string, string> entries = new Dictionary<string, string>();
            // Dictionary.Add throws on a repeated entry name, so a file zipped twice fails here.
            using (ZipArchive zip = new ZipArchive(File.OpenRead(target)))
                foreach (ZipArchiveEntry entry in zip.Entries)
                    using (StreamReader reader = new StreamReader(entry.Open()))
                        entries.Add(entry.FullName, reader.ReadToEnd());
            // The form's "test" list must show the entry names in the archive's order.
            CollectionAssert.AreEqual(entries.Keys, Find<ListView>("test").Items.Cast<ListViewItem>().Select(i => i.Text));
            return entries;
        }

        [Test]
        public void StartWarnsThenListsTheAccountsButNotBrands()
        {
            Assert.AreEqual(1, atStart.Length);
            StringAssert.Contains("please sign out", atStart[0]);
            // Brands lies in the same folder but must not be listed.
            CollectionAssert.AreEquivalent(new[] { Account, "other@example.com" },
                Find<ListView>("listView1").Items.Cast<ListViewItem>().Select(i => i.Text));
        }

        [Test]
        public void BackUpToFileAsksForOneAccountThenOffersItsEmoFile()
        {
            Find<Button>("button1").PerformClick();
            CollectionAssert.AreEqual(new[] { "please choose acc to back up" }, closed);

            closed.Clear();
            Find<ListView>("listView1").FindItemWithText(Account).Selected = true;
            Find<Button>("button1").PerformClick();
            // With an account chosen, the save dialog opens, the timer closes it, and its
            // suggested name is left to check.
            CollectionAssert.AreEqual(new[] { "DialogForm" }, closed);
            Assert.AreEqual(Account + ".emo", SaveDialog().FileName);
        }

        [Test]
        public void BackupZipsEveryTickedPartWithTheSourceBytes()
        {
            Dictionary<string, string> entries = BackUp();
            // Each source file holds its own entry name, so equal key and value show every entry
            // carries its matching file's bytes.
            CollectionAssert.AreEquivalent(Parts.Select(p => Account + "\\" + p), entries.Keys);
            foreach (KeyValuePair<string, string> entry in entries)
                Assert.AreEqual(entry.Key, entry.Value);
        }

        [Test]
        public void BackupLeavesOutAnUntickedPart()
        {
            CollectionAssert.AreEquivalent(Parts.Where(p => !p.Contains("Winks3")).Select(p => Account + "\\" + p), BackUp("cbwin").Keys);
        }

        [Test]
        public void BackupSkipsAMissingPartFolderAndTakesEveryWorkingSubfolderOnce()
        {
            string account = Path.Combine(root, "Microsoft/Messenger", Account);
            Directory.Delete(Path.Combine(account, "ObjectStore/Winks3"), true);
            Directory.CreateDirectory(Path.Combine(account, "SharingMetadata/Working/5e6f"));
            File.WriteAllText(Path.Combine(account, "SharingMetadata/Working/5e6f/more.dat"), Account + "\\SharingMetadata\\Working\\5e6f\\more.dat");
            // The backup runs twice on the same form, clearing closed between runs because BackUp
            // expects "fineshed" alone; the second archive must still hold each file exactly once.
            BackUp();
            closed.Clear();
            CollectionAssert.AreEquivalent(Parts.Where(p => !p.Contains("Winks3")).Concat(new[] { "SharingMetadata\\Working\\5e6f\\more.dat" })
                .Select(p => Account + "\\" + p), BackUp().Keys);
        }

        [Test]
        public void BackUpEveryThingTicksAndClearsTheThreeParts()
        {
            CheckBox all = Find<CheckBox>("checkBox4");
            string[] parts = { "cbem", "cbwin", "cbpr" };
            all.Checked = true;
            Assert.IsTrue(parts.All(p => Find<CheckBox>(p).Checked));
            all.Checked = false;
            Assert.IsFalse(parts.Any(p => Find<CheckBox>(p).Checked));
        }

        [Test]
        public void DatabaseCannotBeUnticked()
        {
            // Unticking checkBox1 is undone, so it reads as ticked again.
            Find<CheckBox>("checkBox1").Checked = false;
            Assert.IsTrue(Find<CheckBox>("checkBox1").Checked);
        }
    }
}

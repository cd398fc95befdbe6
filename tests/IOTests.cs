/*
 * Exercises the IO helpers against files in a temporary folder. The helpers are a language file
 * that writes and reloads the texts of a WinForms control tree, a text log, per-day event logs,
 * size and attribute helpers, process lookups, typed registry values and typed XML child values.
 * Each test writes through a helper and reads back either through the helper or directly from
 * disk. Dispose first clears read-only flags under the folder so that files still marked read-only
 * do not block base.Dispose from removing it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Raylib.IO;
using Xunit;

namespace Raylib.Tests
{
    public class IOTests : TempFolder
    {
        public override void Dispose() { Files.SetDirectoryReadWrite(dir); base.Dispose(); }

        /// <summary>
        /// Builds one form with each control kind the language writer handles: a button with a tool
        /// tip, a menu with a drop-down item, a tool strip with a button and a combo box, a list
        /// box, a list view with a group and an item, and a tree with a nested node. It is called
        /// once for writing and once for loading, so the load pass starts from the original English
        /// texts.
        /// </summary>
        private static Form BuildForm(ToolTip tip)
        {
            Form form = new Form { Name = "frmMain", Text = "Main" };
            Button ok = new Button { Name = "btnOk", Text = "OK" };
            tip.SetToolTip(ok, "Accept");
            MenuStrip menu = new MenuStrip { Name = "menu" };
            ToolStripMenuItem file = new ToolStripMenuItem("File") { Name = "mnuFile" };
            file.DropDownItems.Add(new ToolStripMenuItem("Open") { Name = "mnuOpen" });
            menu.Items.Add(file);
            ToolStrip tools = new ToolStrip { Name = "tools" };
            tools.Items.Add(new ToolStripButton("Save") { Name = "tbSave" });
            ToolStripComboBox combo = new ToolStripComboBox { Name = "cbUnit" };
            combo.Items.Add("Celsius");
            tools.Items.Add(combo);
            ListBox list = new ListBox { Name = "lbHeads" };
            list.Items.Add("Head");
            ListView lv = new ListView { Name = "lvFiles" };
            lv.Groups.Add(new ListViewGroup("Recent"));
            lv.Items.Add("First");
            TreeView tv = new TreeView { Name = "tvBox" };
            // Nodes.Add(key, text) sets the node key the language file uses, which is why the
            // expected entries are tvBox_root and tvBox_child rather than indexes.
            tv.Nodes.Add("root", "Box").Nodes.Add("child", "Sensor");
            form.Controls.AddRange(new Control[] { ok, menu, tools, list, lv, tv });
            return form;
        }

        [Fact]
        public void IniLanguageFileWritesAndLoadsControlTree()
        {
            string file = F("lang.ini");
            // A foreign section written first must survive: the assertion below expects [Other]
            // and keep=1 to stay on the first two lines, with [Main] appended after them.
            File.WriteAllLines(file, new[] { "[Other]", "keep=1" });
            IniLanguageFile lang = new IniLanguageFile(file);
            ToolTip tip = new ToolTip();
            using (Form form = BuildForm(tip))
            {
                lang.WriteControlLanguage("Main", form, tip);
                // Writing the same section twice checks that keys are not duplicated; each
                // expected line is then found exactly once.
                lang.WriteControlLanguage("Main", form, tip);
            }
            // The file is read and rewritten with code page 1250. The umlauts in the replacement
            // texts exist in that code page, so loading them back checks the encoding round trip.
            string[] lines = File.ReadAllLines(file, Encoding.GetEncoding(1250));
            Assert.Equal(new[] { "[Other]", "keep=1", "[Main]" }, new[] { lines[0], lines[1], lines[2] });
            // The keys show the naming scheme: the plain control name, name plus ToolTip, combo
            // and list box entries as name_index, list view groups and items as nameGroupN and
            // nameItemN, and tree nodes as name_key.
            foreach (string key in new[] { "frmMain=Main", "btnOk=OK", "btnOkToolTip=Accept", "mnuFile=File", "mnuOpen=Open",
                "tbSave=Save", "cbUnit_0=Celsius", "lbHeads_0=Head", "lvFilesGroup0=Recent", "lvFilesItem0=First",
                "tvBox_root=Box", "tvBox_child=Sensor" })
                Assert.Single(Array.FindAll(lines, l => l == key));

            // Each Replace targets "=text", so only values change, never key names such as btnOk.
            string german = File.ReadAllText(file, Encoding.GetEncoding(1250))
                .Replace("=OK", "=Übernehmen").Replace("=Accept", "=Annehmen").Replace("=Open", "=Öffnen")
                .Replace("=Save", "=Speichern").Replace("=Celsius", "=Grad").Replace("=Head", "=Kopf")
                .Replace("=Recent", "=Zuletzt").Replace("=First", "=Erste").Replace("=Sensor", "=Fühler");
            File.WriteAllText(file, german, Encoding.GetEncoding(1250));
            tip = new ToolTip();
            using (Form form = BuildForm(tip))
            {
                lang.LoadControlLanguage("Main", form, tip);
                Assert.Equal("Übernehmen", form.Controls["btnOk"].Text);
                Assert.Equal("Annehmen", tip.GetToolTip(form.Controls["btnOk"]));
                Assert.Equal("Öffnen", ((ToolStripMenuItem)((MenuStrip)form.Controls["menu"]).Items[0]).DropDownItems[0].Text);
                ToolStrip tools = (ToolStrip)form.Controls["tools"];
                Assert.Equal("Speichern", tools.Items[0].Text);
                Assert.Equal("Grad", ((ToolStripComboBox)tools.Items[1]).Items[0]);
                Assert.Equal("Kopf", ((ListBox)form.Controls["lbHeads"]).Items[0]);
                ListView lv = (ListView)form.Controls["lvFiles"];
                Assert.Equal("Zuletzt", lv.Groups[0].Header);
                Assert.Equal("Erste", lv.Items[0].Text);
                Assert.Equal("Fühler", ((TreeView)form.Controls["tvBox"]).Nodes[0].Nodes[0].Text);
            }
            // LoadLanguage returns the stored string, or the given default when either the key or
            // the whole section is absent.
            Assert.Equal("1", lang.LoadLanguage("Other", "keep", "x"));
            Assert.Equal("x", lang.LoadLanguage("Other", "missing", "x"));
            Assert.Equal("x", lang.LoadLanguage("Nothing", "keep", "x"));

            // A blank line between two sections: the new key goes in ahead of it.
            File.WriteAllLines(file, new[] { "[Main]", "lblName=Name", "", "[Other]", "x=1" });
            using (Form form = new Form { Name = "Main" })
            {
                form.Controls.Add(new Label { Name = "lblName", Text = "Name" });
                form.Controls.Add(new Button { Name = "btnOk", Text = "OK" });
                lang.WriteControlLanguage("Main", form, null);
            }
            // The new btnOk line lands right after the last key of [Main], before the blank line,
            // and the existing lblName is not written a second time.
            Assert.Equal(new[] { "[Main]", "lblName=Name", "btnOk=OK", "", "[Other]", "x=1" }, File.ReadAllLines(file));

            // A separator in a context menu is passed over, and so is a line without '='.
            using (ContextMenuStrip context = new ContextMenuStrip { Name = "ctx" })
            {
                context.Items.Add(new ToolStripMenuItem("Copy") { Name = "mnuCopy" });
                context.Items.Add(new ToolStripSeparator());
                // A ContextMenuStrip is passed as the root with a null tool tip; both the write
                // and the load must accept the missing tip.
                lang.WriteControlLanguage("Menu", context, null);
                Assert.Contains("mnuCopy=Copy", File.ReadAllLines(file));
                File.WriteAllLines(file, new[] { "[Menu]", "; edited", "mnuCopy=Kopieren" });
                lang.LoadControlLanguage("Menu", context, null);
                Assert.Equal("Kopieren", context.Items[0].Text);
            }
        }

        [Fact]
        public void LogFileTextHexBinaryAndExceptions()
        {
            string file = F("log.txt");
            // The header is written at construction even while logging is disabled: the file
            // starts with the file name and "LogFile from", yet "not enabled" never appears.
            LogFile lf = new LogFile(file);
            lf.Log("not enabled");
            lf.Enabled = true;
            // With hex decoding on, control characters are written as bracketed hex, so "A\r\n"
            // appears as A[0D][0A].
            lf.Log("A\r\n");
            // In binary mode every character becomes a two-digit hex byte, so "AB" gives 41 42.
            lf.Binary = true;
            lf.Log("AB");
            lf.Binary = false;
            // With DecodeHex off, the tab is written unchanged.
            lf.DecodeHex = false;
            lf.Log("plain\ttext");
            // Log(Exception) returns the text it wrote, which contains "Exception:" followed by
            // the message.
            string logged = lf.Log(new InvalidOperationException("boom"));
            Assert.Contains("Exception:boom", logged);
            string text = File.ReadAllText(file);
            Assert.DoesNotContain("not enabled", text);
            Assert.Contains(" A[0D][0A]", text);
            Assert.Contains(" 41 42 ", text);
            Assert.Contains(" plain\ttext", text);
            Assert.Contains("Exception:boom", text);
            Assert.StartsWith("log.txt : LogFile from", text);

            // The second argument makes this instance append: the earlier content must remain as
            // the prefix of the file.
            LogFile appended = new LogFile(file, true, false);
            appended.Enabled = true;
            appended.Log("more");
            Assert.StartsWith(text, File.ReadAllText(file));

            // The parameterless constructor names the file after the executable plus ".Log.txt" in
            // the user's personal folder and creates it at once. The test deletes it because it
            // lies outside the temp folder.
            LogFile byDefault = new LogFile();
            string app = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
            Assert.Equal(app + ".Log.txt", Path.GetFileName(byDefault.FileName));
            Assert.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.Personal), byDefault.FileName);
            Assert.True(File.Exists(byDefault.FileName));
            File.Delete(byDefault.FileName);
        }

        [Fact]
        public void EvtLoggerOneFilePerDayAndQueries()
        {
            // The directory is given with a trailing separator, and the file check below
            // concatenates the file name directly onto it.
            string logDir = F("events") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(logDir);
            EvtLogger log = new EvtLogger(logDir);
            DateTime day1 = new DateTime(2024, 3, 1, 10, 0, 0);
            DateTime day2 = new DateTime(2024, 3, 2, 9, 0, 0);
            // Events are logged out of order and on two days. The logger keeps one file per day
            // named year_month_day with underscores, so three events give two files.
            log.Log(EvtLogger.EventType.Alarm, day2, "overheat");
            log.Log(EvtLogger.EventType.UserAction, day1.AddHours(1), "login");
            log.Log(EvtLogger.EventType.SystemEvent, day1, "start");
            Assert.Equal(2, Directory.GetFiles(logDir).Length);
            Assert.True(File.Exists(logDir + "2024_03_01.log"));

            // The event types are flags combined with |. The query covers whole days from start to
            // end and returns events from all files in time order.
            List<DatedString> all = log.GetEvents(new DateTime(2024, 3, 1), new DateTime(2024, 3, 2), EvtLogger.EventType.Alarm | EvtLogger.EventType.UserAction | EvtLogger.EventType.SystemEvent);
            Assert.Equal(new[] { "start", "login", "overheat" }, all.ConvertAll(d => d.value).ToArray());
            Assert.Equal(day1, all[0].TimeStamp);
            // Leaving UserAction out of the mask drops "login" and keeps the order of the rest.
            List<DatedString> alarms = log.GetEvents(new DateTime(2024, 3, 1), new DateTime(2024, 3, 2), EvtLogger.EventType.Alarm | EvtLogger.EventType.SystemEvent);
            Assert.Equal(new[] { "start", "overheat" }, alarms.ConvertAll(d => d.value).ToArray());
            // An end date past the last file is accepted, and only the single alarm on the second
            // day is returned.
            Assert.Single(log.GetEvents(new DateTime(2024, 3, 2), new DateTime(2024, 3, 9), EvtLogger.EventType.Alarm));
            // A start with a time part keeps its own day; '|' stays in a message, a line break becomes a space.
            log.Log(EvtLogger.EventType.Alarm, day1.AddHours(2), "a|b\r\nc");
            // Only the new alarm matches: "start" and "login" fall in the same window but are
            // SystemEvent and UserAction.
            Assert.Equal(new[] { "a|b c" }, log.GetEvents(day1, day1.AddHours(12), EvtLogger.EventType.Alarm).ConvertAll(d => d.value).ToArray());
            // A fresh logger on the same directory reports the day of its oldest file, at
            // midnight.
            Assert.Equal(new DateTime(2024, 3, 1), new EvtLogger(logDir).OldestFileDate);
        }

        [Fact]
        public void FilesSizesDirectoriesAndReadWrite()
        {
            // F joins a relative path onto the test folder. CreateDirectory makes both levels and
            // returns an info object whose Exists is true.
            string sub = F("a/b");
            Assert.True(Files.CreateDirectory(sub).Exists);
            Files.CheckOrCreateDirectory(F("c"));
            // A second call on an existing directory must not throw.
            Files.CheckOrCreateDirectory(F("c"));
            File.WriteAllBytes(F("x.dat"), new byte[10]);
            File.WriteAllBytes(F("a/y.dat"), new byte[20]);
            File.WriteAllBytes(F("a/b/z.txt"), new byte[40]);
            Assert.Equal(10, Files.FileSize(F("x.dat")));
            // FolderSize recurses by default: 10 + 20 + 40 = 70 bytes. With "*.dat" it is 10 + 20
            // = 30, and with recursion off only x.dat counts, giving 10.
            Assert.Equal(70, Files.FolderSize(dir));
            Assert.Equal(30, Files.FolderSize(dir, "*.dat"));
            Assert.Equal(10, Files.FolderSize(dir, "*.dat", false));

            // Read-only is set on one nested file and one top-level file. SetFileReadWrite clears
            // the top-level one, and SetDirectoryReadWrite clears the nested one by descending
            // into subfolders.
            File.SetAttributes(F("a/b/z.txt"), FileAttributes.ReadOnly);
            File.SetAttributes(F("x.dat"), FileAttributes.ReadOnly);
            Files.SetFileReadWrite(F("x.dat"));
            Assert.Equal(0, (int)(File.GetAttributes(F("x.dat")) & FileAttributes.ReadOnly));
            Files.SetDirectoryReadWrite(dir);
            Assert.Equal(0, (int)(File.GetAttributes(F("a/b/z.txt")) & FileAttributes.ReadOnly));
            // A directory that does not exist is accepted without an exception.
            Files.SetDirectoryReadWrite(F("missing"));
        }

        [Fact]
        public void ProcessesInstancesAndExceptionInfo()
        {
            // ExceptionInfo reports the calling method, so the text contains this test's own
            // signature.
            Assert.Contains("Method: Void ProcessesInstancesAndExceptionInfo()", Processes.ExceptionInfo());
            Assert.False(Processes.ApplicationInstancesRunning(TerminationMode.NoAction));

            // Starts a real sleep process so the name lookups below have something to find.
            Process sleeper = Process.Start(new ProcessStartInfo("sleep", "30") { UseShellExecute = false });
            try
            {
                // Neither of these two calls shows a box, since no Dialogs wrapper is around them
                // and a modal box would block the test. Both return false.
                Assert.False(Processes.NameInstancesRunning("sLeEp", false));
                Assert.False(Processes.NameInstancesRunning("sleep", true, "SLEEP"));
                bool declined = false;
                // Dialogs closes the box on its next timer tick. The closed box counts as
                // declining, and the call returns true.
                int shown = Dialogs.CloseWhileRunning(() => declined = Processes.NameInstancesRunning("sleep", true));
                Assert.Equal(1, shown);
                Assert.True(declined);
                // Declining calls Application.Exit; its quit message is taken here, so it does not
                // end the next modal box.
                Application.DoEvents();
            }
            finally
            {
                // Kill runs in finally so the sleep process does not outlive a failed assertion.
                sleeper.Kill();
            }
        }

        [Fact]
        public void RegAccessTypedValues()
        {
            // A new GUID under the current user's key keeps each run's values apart.
            string key = @"HKEY_CURRENT_USER\Software\RaylibTests\" + Guid.NewGuid().ToString("N");
            RegAccess.Save(key, "s", "text");
            RegAccess.Save(key, "b", true);
            RegAccess.Save(key, "i", -7);
            // The type of the default passed to Load selects the overload, so each value is read
            // back with a default of the same type it was saved with.
            RegAccess.Save(key, "c", Color.FromArgb(1, 2, 3, 4));
            RegAccess.Save(key, "f", 1.5f);
            RegAccess.Save(key, "d", 2.25);
            RegAccess.Save(key, "m", new float[,] { { 1f, 2f, 3f }, { 4f, 5f, 6f } });

            Assert.Equal("text", RegAccess.Load(key, "s", "def"));
            Assert.True(RegAccess.Load(key, "b", false));
            Assert.Equal(-7, RegAccess.Load(key, "i", 0));
            // Colors are compared by ToArgb because Color equality also compares the color's name
            // and kind.
            Assert.Equal(Color.FromArgb(1, 2, 3, 4).ToArgb(), RegAccess.Load(key, "c", Color.Red).ToArgb());
            Assert.Equal(1.5f, RegAccess.Load(key, "f", 0f));
            Assert.Equal(2.25, RegAccess.Load(key, "d", 0.0));
            float[,] m = null;
            // The two-dimensional array comes back through a ref parameter with its 2 by 3 shape
            // intact.
            RegAccess.Load(key, "m", ref m);
            Assert.Equal(new float[,] { { 1f, 2f, 3f }, { 4f, 5f, 6f } }, m);

            Assert.Equal("def", RegAccess.Load(key, "none", "def"));
            // A missing value name or a missing key both yield the default.
            Assert.Equal(3, RegAccess.Load(key + "x", "i", 3));
            Assert.False(RegAccess.Load(key, "none", false));
        }

        [Fact]
        public void XmlFuncsTypedChildValues()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<box><count>42</count><big>12345678901</big><on>true</on><gain>1.5</gain>" +
                        "<name>MI3</name><empty/><head><emissivity>0.95</emissivity></head></box>");
            XmlNode box = doc.DocumentElement;
            // emissivity sits inside head yet is found from box, so the lookup searches below the
            // direct children.
            Assert.Equal(42, XmlFuncs.GetSubChildIntValueByName(box, "count"));
            Assert.Equal(12345678901L, XmlFuncs.GetSubChildLongValueByName(box, "big"));
            Assert.True(XmlFuncs.GetSubChildBoolValueByName(box, "on"));
            Assert.Equal(1.5, XmlFuncs.GetSubChildDoubleValueByName(box, "gain"));
            Assert.Equal(0.95f, XmlFuncs.GetSubChildFloatValueByName(box, "emissivity"));
            Assert.Equal("MI3", XmlFuncs.GetSubChildStringValueByName(box, "name"));
            // An empty element yields the supplied default; a missing one yields "" when no
            // default is given.
            Assert.Equal("d", XmlFuncs.GetSubChildStringValueByName(box, "empty", "d"));
            Assert.Equal("", XmlFuncs.GetSubChildStringValueByName(box, "missing"));
            // The int getter parses the "" of a missing element and so throws FormatException
            // rather than returning 0.
            Assert.Throws<FormatException>(() => XmlFuncs.GetSubChildIntValueByName(box, "missing"));
            Assert.Equal("head", XmlFuncs.GetSubElementWithName(box, "head").Name);
            Assert.Null(XmlFuncs.GetSubElementWithName(box, "tail"));
        }
    }
}

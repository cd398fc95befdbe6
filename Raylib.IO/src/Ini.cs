/*
 * Two classes read and write INI-style text. IniFile passes each call to the kernel32
 * private-profile functions for one file path and converts typed values to and from strings, using
 * the invariant culture for float, double and decimal values. IniLanguageFile parses and rewrites
 * its file itself in code page 1250 and uses it to hold the display texts of a WinForms control
 * tree. WriteControlLanguage walks the controls and merges name=text lines into the file, and
 * LoadControlLanguage walks them again with the same keys, keeping the current text wherever no
 * entry is found.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Collections;

namespace Raylib.IO
{
    /// <summary>
    /// Ini file kezelését ellátó osztály.
    /// </summary>
    public class IniFile
    {
        /// <summary>
        /// Created as new CultureInfo(""), which is the invariant culture. It is used on both write
        /// and read of float, double and decimal values, so a value written under one regional
        /// setting parses the same under another, for example 1.5 rather than 1,5.
        /// </summary>
        protected CultureInfo neutralCulture;

        /// <summary>
        /// Fixed at construction. Every read and write goes to this path, and each call opens the
        /// file anew, so nothing is cached between calls.
        /// </summary>
        public readonly string FileName;

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        /// <summary>
        /// Copies at most size characters of the value into retVal, including the terminator, or
        /// the def text when the section or key is missing.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <param name="FileName">A teljes útvonallal megadott file név</param>
        public IniFile(string FileName)
        {
            this.FileName = FileName;
            neutralCulture = new CultureInfo("");
        }

        public IniFile()
        {
            // The ini file sits beside the executable with the same base name, so tool.exe gives
            // tool.ini in the same folder.
            this.FileName = Path.ChangeExtension(Application.ExecutablePath, ".ini");
            neutralCulture = new CultureInfo("");
        }


        public void WriteString(string Section, string Key, string Value)
        {
            // The returned status is not checked, so a failed write passes silently.
            WritePrivateProfileString(Section, Key, Value, FileName);
        }

        public string ReadString(string Section, string Key, string DefaultValue)
        {
            // The buffer holds 1024 characters and one of them goes to the terminator, so values
            // longer than 1023 characters come back cut off.
            StringBuilder RetVal = new StringBuilder(1024);
            GetPrivateProfileString(Section, Key, DefaultValue, RetVal, 1024, FileName);
            return RetVal.ToString();
        }

        public string ReadString(string Section, string Key)
        {
            // A missing key reads as an empty string.
            return ReadString(Section, Key, "");
        }

        public void WriteInt(string Section, string Key, int Value)
        {
            WriteString(Section, Key, Value.ToString());
        }

        public int ReadInt(string Section, string Key, int DefaultValue)
        {
            // The default is handed down as text, so a missing key yields DefaultValue unchanged.
            // A present key whose text is not an integer, such as abc or an empty value, makes
            // Convert.ToInt32 throw FormatException instead of falling back to the default.
            return Convert.ToInt32(ReadString(Section, Key, DefaultValue.ToString()));
        }

        public int ReadInt(string Section, string Key)
        {
            // A missing key reads as 0.
            return Convert.ToInt32(ReadString(Section, Key, "0"));
        }

        public void WriteUint(string Section, string Key, uint Value)
        {
            WriteString(Section, Key, Value.ToString());
        }

        public uint ReadUint(string Section, string Key, uint DefaultValue)
        {
            // Negative text such as -1 makes Convert.ToUInt32 throw OverflowException.
            return Convert.ToUInt32(ReadString(Section, Key, DefaultValue.ToString()));
        }

        public uint ReadUint(string Section, string Key)
        {
            return Convert.ToUInt32(ReadString(Section, Key, "0"));
        }

        public void WriteLong(string Section, string Key, long Value)
        {
            WriteString(Section, Key, Value.ToString());
        }

        public long ReadLong(string Section, string Key, long DefaultValue)
        {
            return Convert.ToInt64(ReadString(Section, Key, DefaultValue.ToString()));
        }

        public long ReadLong(string Section, string Key)
        {
            return Convert.ToInt64(ReadString(Section, Key, "0"));
        }

        public void WriteUlong(string Section, string Key, ulong Value)
        {
            WriteString(Section, Key, Value.ToString());
        }

        public ulong ReadUlong(string Section, string Key, ulong DefaultValue)
        {
            return Convert.ToUInt64(ReadString(Section, Key, DefaultValue.ToString()));
        }

        public ulong ReadUlong(string Section, string Key)
        {
            return Convert.ToUInt64(ReadString(Section, Key, "0"));
        }

        public void WriteBool(string Section, string Key, bool Value)
        {
            // Stored as 1 or 0 rather than True or False, which is the form ReadBool expects.
            WriteInt(Section, Key, Value ? 1 : 0);
        }

        public bool ReadBool(string Section, string Key, bool DefaultValue)
        {
            // Any nonzero integer reads as true, so 2 gives true. Text such as true is not an
            // integer and throws FormatException inside ReadInt.
            return Convert.ToBoolean(ReadInt(Section, Key, DefaultValue ? 1 : 0));
        }

        public void WriteFloat(string Section, string Key, float Value)
        {
            // Written with the invariant culture, so 0.25f is stored as 0.25 even where the comma
            // is the decimal separator.
            WriteString(Section, Key, Value.ToString(neutralCulture));
        }

        public float ReadFloat(string Section, string Key, float DefaultValue)
        {
            return Convert.ToSingle(ReadString(Section, Key, DefaultValue.ToString(neutralCulture)), neutralCulture);
        }

        public float ReadFloat(string Section, string Key)
        {
            // The default 0 parses the same in any culture.
            return Convert.ToSingle(ReadString(Section, Key, "0"), neutralCulture);
        }

        public void WriteDouble(string Section, string Key, double Value)
        {
            WriteString(Section, Key, Value.ToString(neutralCulture));
        }

        public double ReadDouble(string Section, string Key, double DefaultValue)
        {
            return Convert.ToDouble(ReadString(Section, Key, DefaultValue.ToString(neutralCulture)), neutralCulture);
        }

        public void WriteDecimal(string Section, string Key, decimal Value)
        {
            WriteString(Section, Key, Value.ToString(neutralCulture));
        }

        public decimal ReadDecimal(string Section, string Key, decimal DefaultValue)
        {
            return Convert.ToDecimal(ReadString(Section, Key, DefaultValue.ToString(neutralCulture)), neutralCulture);
        }

    }

    /// <summary>
    /// A language file handled by plain line parsing rather than the kernel32 profile functions. It
    /// is read and written in code page 1250. Every ReadItem call reopens the file and scans it
    /// from the top, and every WriteControlLanguage call rewrites the whole file.
    /// </summary>
    public class IniLanguageFile
    {
        private string _FileName;

        public IniLanguageFile(string fileName)
        {
            _FileName = fileName;
        }

        /// <summary>
        /// Returns the value of key aName in section aSection. It returns aDefault when the file
        /// has no line exactly equal to [aSection] or when that section holds no such key.
        /// </summary>
        private string ReadItem(string aSection, string aName, string aDefault)
        {
            using (TextReader tr = new StreamReader(_FileName, Encoding.GetEncoding(1250)))
            {
                string s = null;
                string t;
                // The header must match the whole line: it is case-sensitive and allows no leading
                // or trailing spaces.
                string key = "[" + aSection + "]";
                while ((s = tr.ReadLine()) != null)
                    if (s == key)
                        break;

                // s is null only when the loop ran out of lines without finding the header.
                if (s == null) return aDefault;
                int p = -1;
                // The section ends at end of file, at the first empty line or at the next line
                // starting with '['. Entries placed after a blank line inside a section are never
                // found.
                while ((s = tr.ReadLine()) != null && s != "" && s[0] != '[')
                {
                    p = s.IndexOf('=');
                    // A line without '=' holds no entry and is passed over.
                    if (p < 0) continue;
                    // The key is everything before the first '=' and is compared exactly. So the
                    // line Name = x has the key 'Name ', which does not match Name.
                    t = s.Substring(0, p);
                    if (aName == t)
                    {
                        // The value is everything after the first '=' and is not trimmed. Further
                        // '=' characters stay in it, so A=b=c gives b=c.
                        t = s.Substring(p + 1, s.Length - p - 1);
                        return t;
                    }
                }

                return aDefault;
            }
        }

        /// <summary>
        /// Sets Name=Text in the in-memory line list al. Section here is the bracketed header line,
        /// such as [Main], as built by WriteControlLanguage. An empty name is skipped, so a control
        /// without a Name writes nothing.
        /// </summary>
        private void WriteItem(ArrayList al, string Name, string Text, string Section)
        {
            string[] t;
            int m, i;
            bool done = false;
            if (Name == "")
                return;

            // Looks for a line exactly equal to the header.
            m = al.IndexOf(Section);
            if (m > -1)
            {
                for (i = m + 1; i < al.Count; i++)
                {
                    // The loop reached the next section without finding the key, so the entry goes
                    // in at i - 1, above the line just before the header. With the usual layout of
                    // entry, empty line, [Next], the new line lands before the empty line, where
                    // ReadItem still sees it. At index i it would sit after the empty line, past
                    // the point where ReadItem stops.
                    if (((string)al[i]).StartsWith("["))
                    {
                        al.Insert(i - 1, Name + '=' + Text);
                        done = true;
                        break;
                    }
                    // Only the part before the first '=' is compared. An empty line gives an empty
                    // key and never matches, because Name is not empty here.
                    t = ((string)al[i]).Split(new char[] { '=' });
                    if (t[0] == Name)
                    {
                        // Replaced in place, so the entry keeps its position in the file.
                        al.RemoveAt(i);
                        al.Insert(i, Name + '=' + Text);
                        done = true;
                        break;
                    }
                }
                // The section is the last one in the file, so the entry is appended at the end.
                if (!done)
                {
                    al.Add(Name + '=' + Text);
                }
            }
            else
            {
                // A new section is appended at the end of the file with no empty line before it.
                // ReadItem still finds the entries of the previous section, because that section
                // ends at this '[' line.
                al.Add(Section);
                al.Add(Name + '=' + Text);
            }
        }

        /// <summary>
        /// Each key is the combo box name plus '_' and the item index, for example cbUnit_0 and
        /// cbUnit_1. Only the item texts are stored, not the box's own text.
        /// </summary>
        private void WriteToolStripComboboxItems(ArrayList al, ToolStripComboBox tscb, string Section)
        {
            for (int j = 0; j < tscb.Items.Count; j++)
                this.WriteItem(al, tscb.Name + '_' + j.ToString(), tscb.Items[j].ToString(), Section);
        }

        /// <summary>
        /// Writes the item's own text, then recurses into its drop-down entries. Only entries whose
        /// exact type is ToolStripMenuItem or ToolStripComboBox are written, so separators and
        /// subclasses of these types are passed over.
        /// </summary>
        private void WriteToolStripMenuItem(ArrayList al, ToolStripMenuItem tsmi, string Section)
        {
            WriteItem(al, tsmi.Name, tsmi.Text, Section);
            if (tsmi.HasDropDownItems)
            {
                for (int j = 0; j < tsmi.DropDownItems.Count; j++)
                    if (tsmi.DropDownItems[j].GetType() == typeof(ToolStripMenuItem))
                        WriteToolStripMenuItem(al, (ToolStripMenuItem)tsmi.DropDownItems[j], Section);
                    else if (tsmi.DropDownItems[j].GetType() == typeof(ToolStripComboBox))
                        WriteToolStripComboboxItems(al, (ToolStripComboBox)tsmi.DropDownItems[j], Section);
            }
        }

        /// <summary>
        /// Children are written before their parent, depth first. The key is the tree name, '_' and
        /// the node Name, so nodes with equal names anywhere in the tree share one key and the last
        /// one written wins.
        /// </summary>
        private void WriteTreeViewNodes(ArrayList al, string TreeViewName, TreeNodeCollection nodes, string Section)
        {
            for (int j = 0; j < nodes.Count; j++)
            {
                WriteTreeViewNodes(al, TreeViewName, nodes[j].Nodes, Section);
                WriteItem(al, TreeViewName + '_' + nodes[j].Name, nodes[j].Text, Section);
            }
        }

        /// <summary>
        /// Mirrors WriteTreeViewNodes with the same keys. A node keeps its current text when no
        /// entry exists for it.
        /// </summary>
        private void ReadTreeViewNodes(string TreeViewName, TreeNodeCollection nodes, string Section)
        {
            for (int j = 0; j < nodes.Count; j++)
            {
                ReadTreeViewNodes(TreeViewName, nodes[j].Nodes, Section);
                nodes[j].Text = this.ReadItem(Section, TreeViewName + '_' + nodes[j].Name, nodes[j].Text);
            }
        }

        /// <summary>
        /// Dispatches on the exact runtime type. A combo box stores only its items. Split and
        /// drop-down buttons store their own text and then their drop-down menu items and combo
        /// boxes. Every other item, such as a label or a button, stores name=text.
        /// </summary>
        private void WriteToolStripItem(ArrayList al, ToolStripItem tsi, string Section)
        {
            if (tsi.GetType() == typeof(ToolStripComboBox))
            {
                this.WriteToolStripComboboxItems(al, (ToolStripComboBox)tsi, Section);
            }
            else if (tsi.GetType() == typeof(ToolStripSplitButton))
            {
                this.WriteItem(al, tsi.Name, tsi.Text, Section);
                ToolStripSplitButton tssb = (ToolStripSplitButton)tsi;
                if (tssb.HasDropDownItems)
                {
                    for (int j = 0; j < tssb.DropDownItems.Count; j++)
                        if (tssb.DropDownItems[j].GetType() == typeof(ToolStripMenuItem))
                            this.WriteToolStripMenuItem(al, (ToolStripMenuItem)tssb.DropDownItems[j], Section);
                        else if (tssb.DropDownItems[j].GetType() == typeof(ToolStripComboBox))
                            this.WriteToolStripComboboxItems(al, (ToolStripComboBox)tssb.DropDownItems[j], Section);
                }
            }
            else if (tsi.GetType() == typeof(ToolStripDropDownButton))
            {
                this.WriteItem(al, tsi.Name, tsi.Text, Section);
                ToolStripDropDownButton tsdd = (ToolStripDropDownButton)tsi;
                if (tsdd.HasDropDownItems)
                {
                    for (int j = 0; j < tsdd.DropDownItems.Count; j++)
                        if (tsdd.DropDownItems[j].GetType() == typeof(ToolStripMenuItem))
                            this.WriteToolStripMenuItem(al, (ToolStripMenuItem)tsdd.DropDownItems[j], Section);
                        else if (tsdd.DropDownItems[j].GetType() == typeof(ToolStripComboBox))
                            this.WriteToolStripComboboxItems(al, (ToolStripComboBox)tsdd.DropDownItems[j], Section);
                }
            }
            else WriteItem(al, tsi.Name, tsi.Text, Section);
        }

        /// <summary>
        /// Each item is replaced by the stored string, so items that were other kinds of objects
        /// become strings after loading.
        /// </summary>
        private void ReadToolStripComboBox(ToolStripComboBox tscb, string Section)
        {
            for (int j = 0; j < tscb.Items.Count; j++)
                tscb.Items[j] = this.ReadItem(Section, tscb.Name + '_' + j.ToString(), tscb.Items[j].ToString());
        }

        /// <summary>
        /// Read counterpart of WriteToolStripMenuItem, with the same keys and the same exact-type
        /// filter.
        /// </summary>
        private void ReadToolStripMenuItem(ToolStripMenuItem tsmi, string Section)
        {
            tsmi.Text = this.ReadItem(Section, tsmi.Name, tsmi.Text);
            if (tsmi.HasDropDownItems)
            {
                for (int j = 0; j < tsmi.DropDownItems.Count; j++)
                    if (tsmi.DropDownItems[j].GetType() == typeof(ToolStripMenuItem))
                        this.ReadToolStripMenuItem((ToolStripMenuItem)tsmi.DropDownItems[j], Section);
                    else if (tsmi.DropDownItems[j].GetType() == typeof(ToolStripComboBox))
                        ReadToolStripComboBox((ToolStripComboBox)tsmi.DropDownItems[j], Section);
            }
        }

        /// <summary>
        /// Read counterpart of WriteToolStripItem. Its branches must stay in step with the write
        /// side, so that each key read here is one that was written there.
        /// </summary>
        private void ReadToolStripItem(ToolStripItem tsi, string Section)
        {
            if (tsi.GetType() == typeof(ToolStripComboBox))
            {
                this.ReadToolStripComboBox((ToolStripComboBox)tsi, Section);
            }
            else if (tsi.GetType() == typeof(ToolStripSplitButton))
            {
                tsi.Text = this.ReadItem(Section, tsi.Name, tsi.Text);
                ToolStripSplitButton tssb = (ToolStripSplitButton)tsi;
                if (tssb.HasDropDownItems)
                {
                    for (int j = 0; j < tssb.DropDownItems.Count; j++)
                        if (tssb.DropDownItems[j].GetType() == typeof(ToolStripMenuItem))
                            this.ReadToolStripMenuItem((ToolStripMenuItem)tssb.DropDownItems[j], Section);
                        else if (tssb.DropDownItems[j].GetType() == typeof(ToolStripComboBox))
                            ReadToolStripComboBox((ToolStripComboBox)tssb.DropDownItems[j], Section);
                }
            }
            else if (tsi.GetType() == typeof(ToolStripDropDownButton))
            {
                tsi.Text = this.ReadItem(Section, tsi.Name, tsi.Text);
                ToolStripDropDownButton tsdd = (ToolStripDropDownButton)tsi;
                if (tsdd.HasDropDownItems)
                {
                    for (int j = 0; j < tsdd.DropDownItems.Count; j++)
                        if (tsdd.DropDownItems[j].GetType() == typeof(ToolStripMenuItem))
                            this.ReadToolStripMenuItem((ToolStripMenuItem)tsdd.DropDownItems[j], Section);
                        else if (tsdd.DropDownItems[j].GetType() == typeof(ToolStripComboBox))
                            ReadToolStripComboBox((ToolStripComboBox)tsdd.DropDownItems[j], Section);
                }
            }
            else tsi.Text = this.ReadItem(Section, tsi.Name, tsi.Text);
        }

        /// <summary>
        /// Writes the control's own text when it is not empty and its tooltip under the key Name
        /// plus ToolTip. It then writes all child controls, then the type-specific lists. Types are
        /// compared exactly, so MenuStrip and StatusStrip, which derive from ToolStrip, take only
        /// their own branch and not the ToolStrip one.
        /// </summary>
        private void WriteControlItems(ArrayList al, Control ctrl, string Section, ToolTip toolTip)
        {
            if (ctrl.Text != "") WriteItem(al, ctrl.Name, ctrl.Text, Section);
            if (toolTip != null)
            {
                string ttt = toolTip.GetToolTip(ctrl);
                if (ttt != null && ttt != "") WriteItem(al, ctrl.Name + "ToolTip", ttt, Section);
            }
            if (ctrl.Controls.Count > 0)
            {
                for (int i = 0; i < ctrl.Controls.Count; i++)
                {
                    WriteControlItems(al, ctrl.Controls[i], Section, toolTip);
                }
            }
            if (ctrl.GetType() == typeof(ToolStrip))
            {
                if (((ToolStrip)ctrl).Items.Count > 0)
                {
                    for (int i = 0; i < ((ToolStrip)ctrl).Items.Count; i++)
                    {
                        this.WriteToolStripItem(al, ((ToolStrip)ctrl).Items[i], Section);
                    }
                }
            }
            if (ctrl.GetType() == typeof(MenuStrip))
            {
                if (((MenuStrip)ctrl).Items.Count > 0)
                {
                    for (int i = 0; i < ((MenuStrip)ctrl).Items.Count; i++)
                    {
                        // Only menu items are written; separators and other item types are passed
                        // over.
                        if (((MenuStrip)ctrl).Items[i].GetType() == typeof(ToolStripMenuItem))
                            WriteToolStripMenuItem(al, (ToolStripMenuItem)((MenuStrip)ctrl).Items[i], Section);
                    }
                }
            }
            if (ctrl.GetType() == typeof(ComboBox))
                if (((ComboBox)ctrl).Items.Count > 0)
                {
                    for (int i = 0; i < ((ComboBox)ctrl).Items.Count; i++)
                    {
                        WriteItem(al, ((ComboBox)ctrl).Name + '_' + i.ToString(), ((ComboBox)ctrl).Items[i].ToString(), Section);
                    }
                }
            if (ctrl.GetType() == typeof(ListBox))
                if (((ListBox)ctrl).Items.Count > 0)
                {
                    for (int i = 0; i < ((ListBox)ctrl).Items.Count; i++)
                    {
                        WriteItem(al, ((ListBox)ctrl).Name + '_' + i.ToString(), ((ListBox)ctrl).Items[i].ToString(), Section);
                    }
                }
            if (ctrl.GetType() == typeof(CheckedListBox))
                if (((CheckedListBox)ctrl).Items.Count > 0)
                {
                    for (int i = 0; i < ((CheckedListBox)ctrl).Items.Count; i++)
                    {
                        WriteItem(al, ((CheckedListBox)ctrl).Name + '_' + i.ToString(), ((CheckedListBox)ctrl).Items[i].ToString(), Section);
                    }
                }
            if (ctrl.GetType() == typeof(ContextMenuStrip))
            {
                if (((ContextMenuStrip)ctrl).Items.Count > 0)
                {
                    for (int i = 0; i < ((ContextMenuStrip)ctrl).Items.Count; i++)
                    {
                        if (((ContextMenuStrip)ctrl).Items[i].GetType() == typeof(ToolStripMenuItem))
                            WriteToolStripMenuItem(al, (ToolStripMenuItem)((ContextMenuStrip)ctrl).Items[i], Section);
                    }
                }
            }
            // Groups and items are keyed by index with the suffixes Group and Item, so group 0 of
            // lvFiles gives the key lvFilesGroup0. Only the item text is stored, not its subitems.
            if (ctrl.GetType() == typeof(ListView))
            {
                ListView lv = (ListView)ctrl;
                for (int i = 0; i < lv.Groups.Count; i++)
                {
                    WriteItem(al, lv.Name + "Group" + i.ToString(), lv.Groups[i].Header, Section);
                }
                for (int i = 0; i < lv.Items.Count; i++)
                {
                    WriteItem(al, lv.Name + "Item" + i.ToString(), lv.Items[i].Text, Section);
                }
            }
            if (ctrl.GetType() == typeof(StatusStrip))
            {
                if (((StatusStrip)ctrl).Items.Count > 0)
                {
                    for (int i = 0; i < ((StatusStrip)ctrl).Items.Count; i++)
                    {
                        this.WriteToolStripItem(al, ((StatusStrip)ctrl).Items[i], Section);
                    }
                }
            }
            if (ctrl.GetType() == typeof(TreeView))
            {
                this.WriteTreeViewNodes(al, ctrl.Name, ((TreeView)ctrl).Nodes, Section);
            }
        }

        /// <summary>
        /// Reads the whole file into a line list, merges every text of ctrl and its children into
        /// Section, and writes the list back over the file. Section is passed in without brackets,
        /// and the brackets are added here.
        /// </summary>
        public void WriteControlLanguage(string Section, Control ctrl, ToolTip toolTip)
        {
            ArrayList al = new ArrayList();
            string SectionName = "[" + Section + "]";

            // File.Create returns an open stream. It is closed at once so that the StreamReader
            // below can open the file.
            if (!File.Exists(_FileName))
                File.Create(_FileName).Close();

            using (TextReader tr = new StreamReader(_FileName, Encoding.GetEncoding(1250)))
            {
                string s = null;
                while ((s = tr.ReadLine()) != null)
                    al.Add(s);
            }

            WriteControlItems(al, ctrl, SectionName, toolTip);

            // false means the file is overwritten. Lines of other sections survive only because
            // they were read into al first.
            using (TextWriter tw = new StreamWriter(_FileName, false, Encoding.GetEncoding(1250)))
            {
                for (int i = 0; i < al.Count; i++)
                {
                    tw.WriteLine((string)al[i]);
                }
            }
        }

        /// <summary>
        /// Reads back what WriteControlLanguage wrote. It sets the type-specific lists first, then
        /// the control's own text, then its tooltip, then each child recursively. Every lookup
        /// falls back to the current text, so missing entries leave the control unchanged.
        /// </summary>
        public void LoadControlLanguage(string Section, Control ctrl, ToolTip toolTip)
        {
            if (ctrl.GetType() == typeof(ToolStrip))
            {
                if (((ToolStrip)ctrl).Items.Count > 0)
                {
                    for (int i = 0; i < ((ToolStrip)ctrl).Items.Count; i++)
                    {
                        this.ReadToolStripItem(((ToolStrip)ctrl).Items[i], Section);
                    }
                }
            }
            if (ctrl.GetType() == typeof(MenuStrip))
                if (((MenuStrip)ctrl).Items.Count > 0)
                {
                    for (int i = 0; i < ((MenuStrip)ctrl).Items.Count; i++)
                    {
                        if (((MenuStrip)ctrl).Items[i].GetType() == typeof(ToolStripMenuItem))
                            ReadToolStripMenuItem((ToolStripMenuItem)((MenuStrip)ctrl).Items[i], Section);
                    }
                }
            if (ctrl.GetType() == typeof(ContextMenuStrip))
            {
                if (((ContextMenuStrip)ctrl).Items.Count > 0)
                {
                    for (int i = 0; i < ((ContextMenuStrip)ctrl).Items.Count; i++)
                    {
                        if (((ContextMenuStrip)ctrl).Items[i].GetType() == typeof(ToolStripMenuItem))
                            this.ReadToolStripMenuItem((ToolStripMenuItem)((ContextMenuStrip)ctrl).Items[i], Section);
                    }
                }
            }
            if (ctrl.GetType() == typeof(ComboBox))
                if (((ComboBox)ctrl).Items.Count > 0)
                {
                    for (int i = 0; i < ((ComboBox)ctrl).Items.Count; i++)
                    {
                        ((ComboBox)ctrl).Items[i] = ReadItem(Section, ((ComboBox)ctrl).Name + '_' + i.ToString(), ((ComboBox)ctrl).Items[i].ToString());
                    }
                }

            if (ctrl.GetType() == typeof(ListBox))
                if (((ListBox)ctrl).Items.Count > 0)
                {
                    for (int i = 0; i < ((ListBox)ctrl).Items.Count; i++)
                    {
                        ((ListBox)ctrl).Items[i] = ReadItem(Section, ((ListBox)ctrl).Name + '_' + i.ToString(), ((ListBox)ctrl).Items[i].ToString());
                    }
                }
            if (ctrl.GetType() == typeof(CheckedListBox))
                if (((CheckedListBox)ctrl).Items.Count > 0)
                {
                    for (int i = 0; i < ((CheckedListBox)ctrl).Items.Count; i++)
                    {
                        ((CheckedListBox)ctrl).Items[i] = ReadItem(Section, ((CheckedListBox)ctrl).Name + '_' + i.ToString(), ((CheckedListBox)ctrl).Items[i].ToString());
                    }
                }
            if (ctrl.GetType() == typeof(ListView))
            {
                ListView lv = (ListView)ctrl;
                for (int i = 0; i < lv.Groups.Count; i++)
                {
                    lv.Groups[i].Header = ReadItem(Section, lv.Name + "Group" + i.ToString(), lv.Groups[i].Header);
                }
                for (int i = 0; i < lv.Items.Count; i++)
                {
                    lv.Items[i].Text = ReadItem(Section, lv.Name + "Item" + i.ToString(), lv.Items[i].Text);
                }
            }
            if (ctrl.GetType() == typeof(StatusStrip))
            {
                if (((StatusStrip)ctrl).Items.Count > 0)
                {
                    for (int i = 0; i < ((StatusStrip)ctrl).Items.Count; i++)
                    {
                        this.ReadToolStripItem(((StatusStrip)ctrl).Items[i], Section);
                    }
                }
            }
            if (ctrl.GetType() == typeof(TreeView))
            {
                this.ReadTreeViewNodes(ctrl.Name, ((TreeView)ctrl).Nodes, Section);
            }
            // Read even when the current text is empty, although the write side skips empty texts.
            // With no entry in the file, the empty text is simply kept.
            ctrl.Text = this.ReadItem(Section, ctrl.Name, ctrl.Text);
            if (toolTip != null)
            {
                string ttt = toolTip.GetToolTip(ctrl);
                // A tooltip is replaced only when the control already has one. A control without a
                // tooltip gets none from the file.
                if (ttt != null && ttt != "")
                {
                    ttt = ReadItem(Section, ctrl.Name + "ToolTip", ttt);
                    toolTip.SetToolTip(ctrl, ttt);
                }
            }
            // Each child runs one full file scan per key, so loading takes longer as the number of
            // texts and the length of the file grow.
            foreach (Control innerctrl in ctrl.Controls)
            {
                LoadControlLanguage(Section, innerctrl, toolTip);
            }
        }

        /// <summary>
        /// Looks up a single stored text that belongs to no control, such as a message. Section is
        /// given without brackets.
        /// </summary>
        public string LoadLanguage(string Section, string Name, string Default)
        {
            return this.ReadItem(Section, Name, Default);
        }

    }
}

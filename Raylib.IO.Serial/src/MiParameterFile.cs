/*
 * Saves and loads named settings as key values in the single Main section of an INI file, through
 * an IniFile opened on the given path. Strings and numbers pass straight through. Most enum
 * settings are stored as one character whose code is the enum's integer value, while
 * MiAnalogOutputMode is stored as decimal digits. Each Read overload encodes its default the same
 * way as the matching Write, so a missing key yields the default.
 */
namespace Raylib.IO.Serial
{
    public class MiParameterFile
    {
        /// <summary>
        /// Every key is read and written in this one section, so names must be unique across all
        /// settings.
        /// </summary>
        const string secMain = "Main";

        /// <summary>
        /// Created once in the constructor; every read and write goes through it.
        /// </summary>
        IniFile ini;

        public MiParameterFile(string filename)
        {
            ini = new IniFile(filename);
        }

        public void Write(string name, string value)
        {
            ini.WriteString(secMain, name, value);
        }

        public void Write(string name, int value)
        {
            ini.WriteInt(secMain, name, value);
        }

        public void Write(string name, double value)
        {
            ini.WriteDouble(secMain, name, value);
        }

        public void Write(string name, MiPanelLock value)
        {
            // The enum's integer becomes a character code: a value of 67 is written as the
            // one-letter text C. Casting to char keeps only the low 16 bits.
            char c = (char)(int)value;
            string s = new string(c, 1);
            ini.WriteString(secMain, name, s);
        }

        public void Write(string name, MiRelayMode value)
        {
            char c = (char)(int)value;
            string s = new string(c, 1);
            ini.WriteString(secMain, name, s);
        }

        public void Write(string name, MiAnalogOutputMode value)
        {
            // Unlike the other enums, this one is stored as its number in decimal text, so a value
            // of 2 is written as 2 and read back with Convert.ToInt32.
            string s = ((int)value).ToString();
            ini.WriteString(secMain, name, s);
        }

        public void Write(string name, MiTempUnits value)
        {
            char c = (char)(int)value;
            string s = new string(c, 1);
            ini.WriteString(secMain, name, s);
        }

        public void Write(string name, MiEmissivitySource value)
        {
            char c = (char)(int)value;
            string s = new string(c, 1);
            ini.WriteString(secMain, name, s);
        }

        public void Write(string name, MiHeadAlarmMode value)
        {
            char c = (char)(int)value;
            string s = new string(c, 1);
            ini.WriteString(secMain, name, s);
        }

        public void Write(string name, MiTriggerModes value)
        {
            char c = (char)(int)value;
            string s = new string(c, 1);
            ini.WriteString(secMain, name, s);
        }

        public void Write(string name, MiAmbientBackgoundModes value)
        {
            char c = (char)(int)value;
            string s = new string(c, 1);
            ini.WriteString(secMain, name, s);
        }

        public void Read(string name, ref MiTempUnits value, MiTempUnits defValue)
        {
            // The default is built with the same one-character encoding as Write, so when the key
            // is absent q holds that character and the cast returns defValue.
            string dv = new string((char)(int)defValue, 1);
            string q = ini.ReadString(secMain, name, dv);
            // Only the first character counts, so any further characters in the stored value are
            // ignored; the stored value must hold at least one character.
            value = (MiTempUnits)q[0];
        }

        public void Read(string name, ref MiPanelLock value, MiPanelLock defValue)
        {
            string dv = new string((char)(int)defValue, 1);
            string q = ini.ReadString(secMain, name, dv);
            value = (MiPanelLock)q[0];
        }

        public void Read(string name, ref int value, int defValue)
        {
            value = ini.ReadInt(secMain, name, defValue);
        }

        public void Read(string name, ref double value, double defValue)
        {
            value = ini.ReadDouble(secMain, name, defValue);
        }

        public void Read(string name, ref string value, string defValue)
        {
            value = ini.ReadString(secMain, name, defValue);
        }

        public void Read(string name, ref MiRelayMode value, MiRelayMode defValue)
        {
            string dv = new string((char)(int)defValue, 1);
            string q = ini.ReadString(secMain, name, dv);
            value = (MiRelayMode)q[0];
        }

        public void Read(string name, ref MiAnalogOutputMode value, MiAnalogOutputMode defValue)
        {
            string dv = ((int)defValue).ToString();
            string q = ini.ReadString(secMain, name, dv);
            // Convert.ToInt32 needs the stored text to be a whole decimal number; a letter, for
            // example, throws FormatException.
            value = (MiAnalogOutputMode)System.Convert.ToInt32(q);
        }

        public void Read(string name, ref MiEmissivitySource value, MiEmissivitySource defValue)
        {
            string dv = new string((char)(int)defValue, 1);
            string q = ini.ReadString(secMain, name, dv);
            value = (MiEmissivitySource)q[0];
        }

        public void Read(string name, ref MiHeadAlarmMode value, MiHeadAlarmMode defValue)
        {
            string dv = new string((char)(int)defValue, 1);
            string q = ini.ReadString(secMain, name, dv);
            value = (MiHeadAlarmMode)q[0];
        }

        public void Read(string name, ref MiTriggerModes value, MiTriggerModes defValue)
        {
            string dv = new string((char)(int)defValue, 1);
            string q = ini.ReadString(secMain, name, dv);
            value = (MiTriggerModes)q[0];
        }
    }
}

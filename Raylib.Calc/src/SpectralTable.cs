/*
 * Keeps a list of wavelength/transmissivity pairs. The list is filled by Add, read from a
 * two-column text file, or packed into and restored from a byte array. Values are held as double
 * but written as float, so a round trip through ToByteArray and FromByteArray loses precision.
 */
using System;
using System.Windows.Forms;


namespace Raylib.Calc
{
    public class SpectralItem
    {

        public double waveLength;
        public double transmissivity;


        public SpectralItem(double aWaveLength, double aTransmissivity)
        {
            waveLength = aWaveLength;
            transmissivity = aTransmissivity;
        }
    }



    public class SpectralTable
    {

        private System.Collections.Generic.List<SpectralItem> items;
        private string[] splitStrings = new string[] { "\t", " " };
        private string name = "";

        public SpectralTable()
        {
            items = new System.Collections.Generic.List<SpectralItem>();
        }

        public void Add(float waveLength, float transmissivity)
        {
            items.Add(new SpectralItem(waveLength, transmissivity));
        }

        public void Add(SpectralItem si)
        {
            items.Add(si);
        }

        public Byte[] ToByteArray()
        {
            // Layout: a 4-byte item count, then 8 bytes per item (wavelength float, then
            // transmissivity float) in the machine's byte order. Two items give 20 bytes, with the
            // second item at offsets 12 and 16.
            Byte[] ret = new byte[4 + items.Count * 8];

            Array.ConstrainedCopy(System.BitConverter.GetBytes(items.Count), 0, ret, 0, 4);

            for (int I = 0; I < items.Count; I++)
            {
                Array.ConstrainedCopy(BitConverter.GetBytes((float)items[I].waveLength), 0, ret, 4 + (I * 8), 4);
                Array.ConstrainedCopy(BitConverter.GetBytes((float)items[I].transmissivity), 0, ret, 8 + (I * 8), 4);
            }
            return ret;
        }

        public void FromByteArray(byte[] b)
        {
            // Existing items are replaced. The count comes from the first four bytes, and
            // BitConverter throws if the array holds fewer than 4 + count * 8 bytes.
            items.Clear();

            int I;
            int cnt = System.BitConverter.ToInt32(b, 0);
            for (I = 0; I < cnt; I++)
            {
                double wl = BitConverter.ToSingle(b, 4 + (I * 8));
                double trans = BitConverter.ToSingle(b, 8 + (I * 8));
                items.Add(new SpectralItem(wl, trans));
            }
        }

        public void LoadFromTextFile(string filename)
        {
            System.IO.StreamReader sr = null;
            try
            {
                sr = new System.IO.StreamReader(filename);
            }
            catch (Exception ex)
            {
                // When the file cannot be opened the user sees a message box, and the current
                // items and name stay unchanged.
                MessageBox.Show("Error at opening file " + "\r\n" + filename + "\r\n" + ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            items.Clear();
            string str = null;

            // The reader is closed as well when a line does not parse.
            using (sr)
            while ((str = sr.ReadLine()) != null)
            {
                if (str != "")
                {
                    // Turning both '.' and ',' into the current culture's decimal separator lets
                    // Convert.ToSingle, which parses with the current culture, read either
                    // notation.
                    str = str.Replace(".", System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                    str = str.Replace(",", System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                    // Each line needs at least two tab- or space-separated numbers, or indexing or
                    // conversion throws.
                    string[] fields = str.Split(splitStrings, StringSplitOptions.RemoveEmptyEntries);

                    Single nm = Convert.ToSingle(fields[0]);
                    Single transmissivity = Convert.ToSingle(fields[1]);
                    // Negative transmissivity is clamped to 0, while wavelengths are kept as read.
                    if (transmissivity < 0) transmissivity = 0;
                    this.Add(nm, transmissivity);
                }

            }
            sr.Close();
            // The name changes only after every line has parsed. A conversion exception leaves the
            // items cleared and partly refilled, with the old name kept.
            name = System.IO.Path.GetFileNameWithoutExtension(filename);
        }

      


        public string Name { get { return name; } set { name = value; } }

        /// <summary>
        /// Returns the live list, so changes made by callers alter the table.
        /// </summary>
        public System.Collections.Generic.List<SpectralItem> Items
        { get { return items; } }



    }
}

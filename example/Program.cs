/*
 * Opens an MI3 box through Mi3Thermometer over TCP or a serial port, chosen by the first argument.
 * It prints the unit identifier, serial number and head addresses, then reads Readings target
 * temperatures per head and prints their min, max, average and standard deviation. The unit
 * identifier, temperature unit and each head's emissivity are written to mi3box.ini in the working
 * directory, and the identifier is read back from it. The exit code is 0 on success, 1 for any
 * exception and 2 for bad arguments.
 */
using System;
using System.IO;
using Raylib.Calc;
using Raylib.IO.Serial;

/// <summary>
/// Reads an MI3 box over TCP or a serial port: identification, heads, a few target temperatures
/// and their statistics, and keeps some settings in an ini file.
///   Example.exe --tcp HOST PORT [--log FILE]
///   Example.exe --serial PORTNAME BAUD [--log FILE]
/// </summary>
class Program
{
    const int Readings = 5;

    static int Main(string[] args)
    {
        if (args.Length < 3 || (args[0] != "--tcp" && args[0] != "--serial"))
        {
            Console.Error.WriteLine("usage: Example.exe (--tcp HOST PORT | --serial PORTNAME BAUD) [--log FILE]");
            return 2;
        }
        // --log is recognised only as the fourth argument, with the file as the fifth.
        string log = args.Length > 4 && args[3] == "--log" ? args[4] : "";
        bool tcp = args[0] == "--tcp";
        Mi3Thermometer mi = new Mi3Thermometer(log, tcp ? Mi3Thermometer.MI3InterfaceKind.Ethernet : Mi3Thermometer.MI3InterfaceKind.SerialPort);
        try
        {
            // Open failures must be thrown rather than shown in a message box, so the catch below
            // can report them on stderr with exit code 1.
            mi.ShowMsgBoxExceptions = false;
            mi.ReceiveWithoutEvent = true;
            if (tcp)
            {
                mi.IPAddress = args[1];
                mi.Port = args[2];
            }
            else
            {
                mi.PortName = args[1];
                mi.BaudRate = Convert.ToInt32(args[2]);
            }
            // The connection settings above must be in place before Open is set, and the queries
            // below need the link to be open.
            mi.Open = true;
            Console.WriteLine("Unit identifier: " + mi.UnitIdentifier);
            Console.WriteLine("Serial number:   " + mi.BoxSerialNumber);
            mi.GetHeadCount();
            Console.WriteLine("Heads:           " + string.Join(" ", mi.Parms.heads.ConvertAll(h => h.addr.ToString()).ToArray()));

            MiParameterFile settings = new MiParameterFile(Path.GetFullPath("mi3box.ini"));
            settings.Write("UnitIdentifier", mi.UnitIdentifier);
            settings.Write("TempUnit", mi.TempUnit);
            for (int head = 0; head < mi.Parms.heads.Count; head++)
            {
                // Statistics takes a two-dimensional array, so the five readings go into a 5x1
                // column.
                double[,] t = new double[Readings, 1];
                for (int i = 0; i < Readings; i++)
                    t[i, 0] = mi.GetTobj(head);
                Statistics s = new Statistics(t, 1);
                Console.WriteLine("Head {0}: min {1} max {2} avg {3:F2} std dev {4:F3}", mi.Parms.heads[head].addr, s.Min, s.Max, s.Avg, s.StdDev);
                // The key carries the head address, for example Emissivity1, so each head gets its
                // own entry.
                settings.Write("Emissivity" + mi.Parms.heads[head].addr, mi.GetEmissivity(head));
            }
            string unitIdentifier = null;
            settings.Read("UnitIdentifier", ref unitIdentifier, "");
            Console.WriteLine("Settings in {0}: UnitIdentifier={1}", Path.GetFullPath("mi3box.ini"), unitIdentifier);
            mi.Open = false;
            return 0;
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine("MI3 box: " + ex.Message);
            return 1;
        }
    }
}

/*
 * Holds the box's settings and readings as plain public fields, with no logic or validation of its
 * own. One object is filled field by field as answers are decoded and is read back by callers, so
 * the fields are shared state with no locking. Every field keeps its default until something
 * writes it: null for strings, 0 for numbers and enums, and false for flags. The one exception is
 * adc, which starts as a two-element array.
 */
namespace Raylib.IO.Serial
{
    /// <summary>
    /// The box's state as MiParameter decodes it from the answers, and as Mi3Thermometer reads and
    /// caches it.
    /// </summary>
    public class MiBox
    {
        public string unitIdentifier;
        public string serialNumber;
        public string firmwareRevisionString;
        /// <summary>
        /// The firmware revision is held both as received text and as a number, and nothing in this
        /// class keeps the two in step.
        /// </summary>
        public double firmwareRevision;
        public string deviceSpecial;
        public int deviceAddr;
        public int deviceBaudRate;
        public ushort errorCode;
        public MiCommunicationModule communicationModule;
        public int extensionModule;
        public string uniqueID;
        public MiTempUnits tempUnit;
        public MiPanelLock panelLock;
        public MiRelayMode relayMode;
        public MiLCDmodes lcdMode;
        public int KeyCode;
        public bool caliMode;
        public bool ProfinetTestMode;
        public int bolMode;
        public int emissivityPointer;
        public int logstate;
        public double loginterval;

        public string burstStringFormat;
        public bool burst;
        public MiBurstModes burstMode;
        public int burstSpeed;
        public int burstcounter;
        public int bursttimer;
        /// <summary>
        /// The array is created with two elements, so code can read adc[0] and adc[1] without a
        /// null or length check. Both elements start at 0.
        /// </summary>
        public int[] adc = new int[2];

        public double boxTemperature;
        public int BoxTempADC;
        public double BoxTempGain;
        public double BoxTempZero;
        public int boxSampleTime;
        public double cBBottemp;
        public double cWToptemp;
        public double cRRatio;
        public double FTCVoltage;

        /// <summary>
        /// The analog outputs are kept as four numbered sets of mode, source, low range and high
        /// range. DAC offset and gain exist only for outputs 1 and 2.
        /// </summary>
        public MiAnalogOutputMode analogOutputMode1;
        public MiAnalogOutputMode analogOutputMode2;
        public MiAnalogOutputMode analogOutputMode3;
        public MiAnalogOutputMode analogOutputMode4;
        public string analogOutput1Source;
        public string analogOutput2Source;
        public string analogOutput3Source;
        public string analogOutput4Source;
        public double lowRange1;
        public double lowRange2;
        public double lowRange3;
        public double lowRange4;
        public double highRange1;
        public double highRange2;
        public double highRange3;
        public double highRange4;
        public double dac1Offset;
        public double dac1Gain;
        public double dac2Offset;
        public double dac2Gain;

        public string ethernetFWVersion;
        public string deviceIPAddress;
        public string deviceNetmask;
        public string deviceGateway;
        public string deviceMACAddress;
        public string devicePort;
        public string deviceProfinetName;
        public int deviceDHCPState;
        public int webServerState;
        public int tcpTimeToLive;
    }
}

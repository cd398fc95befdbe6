/*
 * Plain mutable record for one sensor head: every value is a public field with no validation or
 * behavior, and MiHeads creates instances and assigns only addr, leaving the rest at their
 * defaults until set elsewhere.
 */
using System;

namespace Raylib.IO.Serial
{
    /// <summary>
    /// This class stores various status and operating information about a sensor head.
    /// </summary>
    public class MiHead
    {
        //Data structure for MI heads.
        public int addr;
        public int adc;
        public int tIntAdc;
        /// <summary>
        /// Fields without an initializer still start at zero, null or enum value 0, so the explicit
        /// = 0 initializers change nothing.
        /// </summary>
        public double emissivity = 0;
        public MiEmissivitySource emissivitySource;
        public double transmissivity = 0;
        public double average = 0;
        public double peakHold = 0;
        public double valleyHold = 0;
        public double deviceadjGain = 0;
        public double deviceadjOffset = 0;
        public double ambientCompTemp = 0;
        public MiAmbientBackgoundModes ambientBackgroundCompensationMode;
        public double advHoldHysteresis = 0;
        public double advHoldAvgTime = 0;
        public double advHoldThreshold = 0;
        public MiHeadAlarmMode headAlarmMode;
        public MiTriggerModes triggerMode;
        public MiLaserMode laserMode;
        public double tobj = 0;
        public double tint = 0;
        public int power = 0;
        public int npower = 0;
        /// <summary>
        /// special and serialNumber start null while id and ec start empty, so readers must check
        /// the first two for null before use.
        /// </summary>
        public string special;
        public string id = "";
        public string ec = "";
        /// <summary>
        /// The correction and verify arrays have fixed lengths of 8, 8, 7 and 5, all zero until
        /// filled; writing past those lengths throws IndexOutOfRangeException.
        /// </summary>
        public double[] temperatureCorrection = new double[8];
        public double[] offsetCorrection = new double[8];
        public double[] Verify23 = new double[7];
        public double[] Verify80 = new double[5];
        public double lowerLimit;
        public double upperLimit;
        public string serialNumber;
        public double revision = 0;
        public double setpoint = 0;
        public double preselectedEmissivityValue = 0;
        public double preselectedSetpointValue = 0;
        public int tempTableIdx;
        public int tempTableValue;
        public double alpha;
        public double beta;
        public double gamma;
        public double gammaA;
        public double gammaB;
        public bool oem;
        public uint burnID;
        public double tableBottom;
        public double tableTop;
        public double tzero;
        public int offsetL;
        public int offset;
        public int TempTableEntry;
        public double tempSensorGain;
        public double tempSensorOffset;
        public int programmableGain;
        public int sampleTime;
        /// <summary>
        /// Defaults to DateTime.MinValue until assigned.
        /// </summary>
        public DateTime CaliDateTime;
        public double maxAmbientTemp = 0;
        public int flickerFilter = 0;
        public int laserPower = 0;
        public MI3HeatType HeatType;
        public MI3FirmwareType HeatFW;
    }
}

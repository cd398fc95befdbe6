/*
 * Analog output modes with gaps in their values (0, 4 to 10, 99), so they aren't sequential.
 */
namespace Raylib.IO.Serial
{
    public enum MiAnalogOutputMode
    { 
        mA_0to20 = 0,
        mA_4to20 = 4,
        TCK = 5,
        TCJ = 6,
        TCR = 7,
        RCS = 8,
        V_0to5 = 9,
        V_0to10 = 10,
        disconnect = 99,
    }
}

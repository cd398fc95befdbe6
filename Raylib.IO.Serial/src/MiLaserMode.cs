/*
 * Laser modes stored as the digit characters '0' to '3'; casting to char gives the digit.
 */
namespace Raylib.IO.Serial
{
    public enum MiLaserMode
    { 
        Off = '0',
        On = '1',
        P = '2',
        RP = '3',
    }
}

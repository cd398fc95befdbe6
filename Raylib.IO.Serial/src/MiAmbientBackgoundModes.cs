/*
 * Ambient background modes stored as digit characters '0' to '2'; casting to char gives the digit.
 */
namespace Raylib.IO.Serial
{
    public enum MiAmbientBackgoundModes
    { 
        SensorTemp = '0',
        ViaNumber = '1',
        External = '2',
    }
}

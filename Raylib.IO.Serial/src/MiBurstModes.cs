/*
 * Two burst modes, Temperature as 0 and ADC as 1, with Temperature the default.
 */
namespace Raylib.IO.Serial
{
    public enum MiBurstModes
    { 
        Temperature = 0,
        ADC = 1
    }
}

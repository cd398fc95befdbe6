/*
 * LCD modes numbered 0 to 3, with None as the zero default.
 */
namespace Raylib.IO.Serial
{
    public enum MiLCDmodes
    {
        None = 0,
        NormalOperation = 1,
        AllPixelsOff = 2,
        AllPixelsOn = 3
    }
}

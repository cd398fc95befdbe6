/*
 * Firmware type codes 1 to 6, with unknown as the zero default.
 */
namespace Raylib.IO.Serial
{
    public enum MI3FirmwareType
    { 
        unknown = 0,
        fthLT = 1,
        fthHT = 2,
        fthLTH = 3,
        ftb3TE = 4,
        ftb4TE = 5,
        ftbMi3 = 6
    }

}

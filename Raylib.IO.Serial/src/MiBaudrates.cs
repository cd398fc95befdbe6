/*
 * Baud rates where each member's integer value is the rate itself, such as 9600.
 */
namespace Raylib.IO.Serial
{
    public enum MiBaudrates
    { 
        br9600 = 9600,
        br19200 = 19200,
        br38400 = 38400,
        br57600 = 57600,
        br115200 = 115200,
    };
}

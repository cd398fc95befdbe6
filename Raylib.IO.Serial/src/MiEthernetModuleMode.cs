/*
 * Ethernet module states 0 to 2, with firmwareRunning as the zero default.
 */
namespace Raylib.IO.Serial
{
    public enum MiEthernetModuleMode
    {
        firmwareRunning = 0,
        bootloaderRunning = 1,
        startBootloader = 2
    }
}

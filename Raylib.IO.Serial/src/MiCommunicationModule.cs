/*
 * Communication module kinds numbered 0 to 7, with None as the zero default.
 */
namespace Raylib.IO.Serial
{
    public enum MiCommunicationModule
    { 
        None = 0,
        RS485 = 1,
        ProfiBus = 2,
        ModBus = 3,
        CanBus = 4,
        Ethernet = 5,
        ProfiNet = 6,
        EthernetIP = 7,
    }
}

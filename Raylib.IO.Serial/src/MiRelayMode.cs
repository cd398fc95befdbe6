/*
 * Relay modes stored as the digit characters '0' to '3'; casting to char gives the digit.
 */
namespace Raylib.IO.Serial
{
    public enum MiRelayMode
    { 
        Off = '0',
        On = '1',
        NO = '2',
        NC = '3',
    }
}

/*
 * Defines an enum of locations A and B; zero means Unknown, the default value.
 */
namespace Raylib.IO.Serial
{
    public enum MiEthernetModuleV2FWLocation
    {
        Unknown = 0,
        A = 1,
        B = 2,
    }
}

/*
 * Emissivity sources stored as the characters 'I', 'E' and 'D'; casting to char gives the letter.
 */
namespace Raylib.IO.Serial
{
    public enum MiEmissivitySource
    {
        Internal = 'I',
        External = 'E',
        DigitalSelected = 'D',
    }
}

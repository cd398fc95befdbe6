/*
 * Trigger modes stored as the characters 'H' and 'T'; casting to char gives the letter.
 */
namespace Raylib.IO.Serial
{
    public enum MiTriggerModes
    { 
        Hold = 'H',
        Trigger = 'T',
    }
}

/*
 * Temperature units stored as the characters 'C' and 'F'; casting to char gives the letter.
 */
namespace Raylib.IO.Serial
{
    public enum MiTempUnits
    { 
        degreeC = 'C',
        degreeF = 'F',
    }
}

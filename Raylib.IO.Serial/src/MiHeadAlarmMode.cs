/*
 * Head alarm modes stored as the digit characters '0' to '2'; casting to char gives the digit.
 */
namespace Raylib.IO.Serial
{
    public enum MiHeadAlarmMode
    {
        Disabled = '0',
        Tobj = '1',
        Tint = '2'
    }
}

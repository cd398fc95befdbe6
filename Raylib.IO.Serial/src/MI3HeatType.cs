/*
 * Heat type codes 1 to 6, with unknown as the zero default.
 */
namespace Raylib.IO.Serial
{
    public enum MI3HeatType
    { 
        unknown = 0,
        _LTS = 1,
        _LTF = 2,
        _G5S = 3,
        _LTH = 4,
        _1M = 5,
        _2M = 6
    }
}

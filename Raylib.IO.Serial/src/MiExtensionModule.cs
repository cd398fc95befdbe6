/*
 * Extension module kinds, where None is zero, so an unset value reads as None.
 */
namespace Raylib.IO.Serial
{
    public enum MiExtensionModule
    { 
        None = 0,
        AnalogOutput = 1,
    }
}

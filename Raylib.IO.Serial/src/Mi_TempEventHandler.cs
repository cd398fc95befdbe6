/*
 * Delegate for events that pass temperature arrays in Mi_TempEventArgs.
 */
namespace Raylib.IO.Serial
{
    public delegate void Mi_TempEventHandler(object sender, Mi_TempEventArgs e);
}

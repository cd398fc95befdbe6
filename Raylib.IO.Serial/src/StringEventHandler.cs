/*
 * Delegate for events carrying StringEventArgs, a different type from MiStringEventArgs.
 */
namespace Raylib.IO.Serial
{
    public delegate void StringEventHandler(object sender, StringEventArgs e);
}

/*
 * Delegate for events carrying MiStringEventArgs, the signature that ImiSocket.DataReceived uses.
 */
namespace Raylib.IO.Serial
{
    public delegate void MiStringEventHandler(object sender, MiStringEventArgs e);
}

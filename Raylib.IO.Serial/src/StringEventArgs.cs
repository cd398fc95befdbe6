/*
 * Two event-argument types, each carrying one string in a public Text field set by its
 * constructor.
 */
namespace Raylib.IO.Serial
{
    public class StringEventArgs : System.EventArgs
    {
        public string Text;

        public StringEventArgs(string s)
        {
            Text = s;
        }
    }

    public class MiStringEventArgs : System.EventArgs
    {
        public string Text;

        public MiStringEventArgs(string s)
        {
            Text = s;
        }
    }
}

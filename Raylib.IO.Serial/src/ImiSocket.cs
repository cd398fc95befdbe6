/*
 * Declares a connection contract: open and close, send strings or single chars, poll BytesToRead,
 * read chars or lines with ReadTimeout, and receive text through the DataReceived event.
 */
namespace Raylib.IO.Serial {
    public interface ImiSocket {
        string ConnectStr { get; set; }
        bool ReceiveWithoutEvent { get; set; }
        int ReadTimeout { get; set; }

        void OpenConnection();
        void TerminateBurstAtAllBaudrates();
        void CloseConnection();
        void Send(string s);
        void Send(char c);
        bool IsOpen();
        int BytesToRead();
        char ReadChar();
        string ReadLine();

        bool ShowMsgBoxExceptions { get; set; }
        bool DisableNagle { get; set; }

        event MiStringEventHandler DataReceived;

    }


}

namespace Raylib.IO
{
	/// <summary>
	/// This handler takes only the text, with no sender, unlike the three below.
	/// </summary>
	public delegate void LogEventHandler (string s);

	public delegate void ConnectEventHandler (object sender, ConnectEventArgs e);

	public delegate void ProgressEventHandler (object sender, ProgressEventArgs e);

	public delegate void TransferEventHandler (object sender, TransferEventArgs e);
}

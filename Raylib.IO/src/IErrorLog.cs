namespace Raylib.IO
{
	/// <summary>
	/// Receives error text only, and a single type may implement this alongside ILog.
	/// </summary>
	public interface IErrorLog
	{
		void ErrorLog (string s);
	}
}

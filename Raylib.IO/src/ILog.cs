namespace Raylib.IO
{
	/// <summary>
	/// Receives general log text, the same string-only shape as LogEventHandler.
	/// </summary>
	public interface ILog
	{
		void Log (string s);
	}
}

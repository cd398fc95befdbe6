namespace Raylib.IO
{
	public enum ProgressState
	{
		Open,
		OpenDelayed,
		SetProgress,
		SetProgressText,
		IncProgress,
		IncProgressText,
		Close,
		Query
	}

	/// <summary>
	/// None is zero, so a default-initialised value means no transfer.
	/// </summary>
	public enum TransferType
	{
		None,
		Read,
		Write,
		Download,
		Upload
	}
	
	public enum TerminationMode
	{
		NoAction,
		CloseThisInstance,
		CloseOtherInstances,
		KillOtherInstances
	}
}

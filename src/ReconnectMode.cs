/// <summary>
/// Connection modes of normal, cutoff or reconnect, with NORMAL as the zero default.
/// </summary>
public enum ReConnectMode
{
	NORMAL,
	CUTOFF,
	RECONNECT
}

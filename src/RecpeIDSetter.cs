/// <summary>
/// Holds one process-wide recipe id string, which is null until some code assigns it.
/// </summary>
public static class RecpeIDSetter
{
	public static string RecipeidStatic = null;
}

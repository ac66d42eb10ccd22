/// <summary>
/// Alignment for drawn numbers, either left, right or center, with LEFT as the zero default.
/// </summary>
public enum NUMBER_ALIGNMENT
{
	LEFT,
	RIGHT,
	CENTER
}

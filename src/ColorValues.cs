/// <summary>
/// Selects one color component: R, G, B, alpha, or hue, saturation or value.
/// </summary>
public enum ColorValues
{
	R,
	G,
	B,
	A,
	Hue,
	Saturation,
	Value
}

/// <summary>
/// Selects one of ten number image styles, named by color and variant.
/// </summary>
public enum NUMBER_IMAGE
{
	WHITE,
	BLACK,
	RED,
	RED2,
	GREED,
	ITALIC,
	WHITE2,
	GREEN2,
	BLUE2,
	RED3
}

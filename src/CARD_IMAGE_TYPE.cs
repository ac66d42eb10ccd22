/// <summary>
/// Lists five card image variants: default, detail, collection, battle hand and battle field.
/// </summary>
public enum CARD_IMAGE_TYPE
{
	DEFAULT,
	DETAIL,
	COLLECTION,
	BATTLE_HAND,
	BATTLE_FIELD,
}

/// <summary>
/// How DECKEDIT opens (UserData.DeckEditType, an int): DeckEditMain builds the deck with
/// DeckEdit.GetAutoDeck for AUTO_CREATE and copies the job's default deck (id below 200) for
/// DEFAULT_DECK; any other value opens an empty deck or the saved deck SelectedDeckID.
/// </summary>
public static class DeckEditType
{
	public const int NEW_CREATE = 0;
	public const int AUTO_CREATE = 1;
	public const int DEFAULT_DECK = 2;
	public const int DEFAULT = 3;
}

/// <summary>
/// Scene identifiers with explicit values 0 through 19, plus REMOVE at -1 outside that run. The
/// explicit numbers stay fixed even if members are reordered.
/// </summary>
public enum SceneName
{

    REMOVE = -1,
    LOGO = 0,
    LOGIN = 1,
    TITLE = 2,
    MAINPAGE = 3,
    QUEST = 4,
    ARCADE = 5,
    BATTLE = 6,
    DECKEDIT = 7,
    CARDMANEGEMENT = 8,
    STORYPLAYBACK = 9,
    GACHA = 10,
    MENU = 11,
    LOGINBONUS = 12,
    TUTORIAL = 13,
    ARKIT = 14,
    ARCORE = 15,
    CHALLENGE = 16,
    ADVENTURER = 17,
    SHOP = 18,
    TRADE = 19
}

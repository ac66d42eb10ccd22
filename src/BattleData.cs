/// <summary>
/// 前回の戦闘結果
/// </summary>
public class BattleData
{
    public bool SetUp = false;

    /// <summary>
    /// Starts as CASUAL, with Win at zero, before any result is stored.
    /// </summary>
    public BattleType Battletype = BattleType.CASUAL;

    public int Win = 0;

    public bool Stop;
}

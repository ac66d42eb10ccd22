/*
 * Wraps the player decision logic behind a virtual Calculate. The first call creates a
 * BattlePlayerStrategy with the injected random delegate, and that strategy is reused afterwards,
 * so its pending intents carry over between calls.
 */
using System.Collections.Generic;

public class BattlePlayerStrategyResponse
{
    public IEnumerable<BattlePlayerPutCardAction> PutCardActions;
    public IEnumerable<BattlePlayerSPAction> SPActions;
}

public class BattlePlayerAI
{
    private BattleInstance.Random _random;
    private IBattlePlayerStrategy _strategy;

    public BattlePlayerAI(BattleInstance.Random random)
    {
        _random = random;
        _strategy = null;
    }

    public virtual BattlePlayerStrategyResponse Calculate(BattleInstance battle, BattleInstance.BIPlayer player, BattleInstance.BIPlayer[] battlePlayers)
    {
        if (_strategy == null)
            _strategy = new BattlePlayerStrategy(_random);

        return _strategy.Calculate(battle, player, battlePlayers);
    }

    /// <summary>
    /// Placement rating with a single Score, separate from the strategy's own PutCardScore.
    /// </summary>
    public class PutCardScore
    {
        public BattleInstance.BICard Card;
        public bool CanPlay;
        public int Score;
        public int BattlePosition;
        public int PutSelectIndex;
    }
}

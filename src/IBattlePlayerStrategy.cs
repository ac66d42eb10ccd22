/*
 * Decides one player's response from the battle, that player and all battle players.
 */
using UnityEngine;
using BattleCard = BattleMain.BattleCard;
using Player = BattleInstance.BIPlayer;

public interface IBattlePlayerStrategy
{
	BattlePlayerStrategyResponse Calculate(BattleInstance battle, Player player, Player[] battlePlayers);
}

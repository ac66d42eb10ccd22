using System;
using System.Collections.Generic;

/// <summary>
/// 敵 (NPC) の AI スクリプトの 1 行動
/// arg の使い方は命令ごと (BattleInstance.BIPlayer.AINextAct / AIActPut / AISPAttack):
///  PUT     [デッキ番号の並び, 位置(0=自動), 場の枚数上限, メッセージ番号, SE番号]
///  WAIT    [ステップ数]  SP [1=必殺技1]  JUMP [ラベル]  HP_JUMP [HP%, ラベル(以下), ラベル(超)]
///  MSG     [メッセージ番号]  SE [SE番号]  AUTO (戦略 AI に任せる)
/// </summary>
public class BattleAI
{
	const int ARG_MAX = 5;

	public int label;
	public AI_ACT act;
	public int[] arg = new int[ARG_MAX];

	/// <summary>
	/// AI スクリプトを行動リストに変換
	/// 行動は ";" か改行で区切り、1 行動は "[ラベル:]命令 引数 引数..." (引数は空白かカンマ区切り、省略は 0)
	/// 命令は AI_ACT の名前か番号。最後は JUMP で戻すこと (末尾を越えると止まらない)
	/// 例: "PUT 12 0 3 1 0;1:WAIT 8;PUT 345 0 3;JUMP 1"
	/// </summary>
	public static List<BattleAI> BattleAIList(string ai)
	{
		List<BattleAI> list = new List<BattleAI>();
		if (string.IsNullOrEmpty(ai))
		{
			return list;
		}

		foreach (string line in ai.Split(';', '\n'))
		{
			string step = line.Trim();
			if (step.Length == 0)
			{
				continue;
			}

			BattleAI battleAI = new BattleAI();
			int colon = step.IndexOf(':');
			if (colon >= 0)
			{
				battleAI.label = int.Parse(step.Substring(0, colon).Trim());
				step = step.Substring(colon + 1);
			}

			string[] words = step.Split(new char[] { ' ', ',', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			battleAI.act = (AI_ACT)Enum.Parse(typeof(AI_ACT), words[0], true);
			for (int i = 1; i < words.Length && i <= ARG_MAX; i++)
			{
				battleAI.arg[i - 1] = int.Parse(words[i]);
			}
			list.Add(battleAI);
		}
		return list;
	}
}

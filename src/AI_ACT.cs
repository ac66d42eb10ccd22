using UnityEngine;

/// <summary>
/// Guide steps; explicit numbers keep each value fixed when members are reordered.
/// </summary>
public enum AI_ACT
{
	WAIT = 0, // アモアの操作待ち
	PUT = 1,  // アモアの操作：設置
	SP = 2,   // アモアの操作：フリック
	JUMP = 3,  // アモアの操作：ジャンプ
	HP_JUMP = 4, // 現在のHPで脱出できるならHPジャンプする
	MSG = 5,   // メッセージをだす
	SE = 6,		// SEを鳴らす
	AUTO = 7,	// そのまま操作をさせる
}

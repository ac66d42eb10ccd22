/*
 * Shows the player's remaining deck count. Initialize sets it to zero, and SetPlayerDeckCount
 * updates it with a short bounce.
 */
using UnityEngine;

/// <summary>
/// 自分のデッキ残り枚数の表示
/// </summary>
public class BattleDeckCountUI : MonoBehaviour
{
	[SerializeField][Tooltip("残り枚数")]
	NumberUI deckNumber;

	public void Initialize()
	{
		deckNumber.Number = 0;
		deckNumber.RefreshNumber();
	}

	/// <summary>
	/// 残り枚数をセット (変わった時は数字を弾ませる)
	/// </summary>
	public void SetPlayerDeckCount(int num)
	{
		// An unchanged count returns early, so repeated calls do not bounce the number.
		if (deckNumber.Number == num)
		{
			return;
		}
		deckNumber.Number = num;

		Transform trans = deckNumber.transform;
		GoKitEx.TweensComplete(trans, true);
		Vector3 defaultScale = trans.localScale;
		GoTweenChain chain = new GoTweenChain();
		// The bounce goes 0.1 seconds up to 1.2 times and 0.1 seconds back. The earlier bounce is
		// finished first, so the base scale is never a mid-bounce value.
		chain.append(new GoTween(trans, 0.1f, new GoTweenConfig().scale(defaultScale * 1.2f)))
			.append(new GoTween(trans, 0.1f, new GoTweenConfig().scale(defaultScale)));
		chain.autoRemoveOnComplete = true;
		chain.timeScale = BattleWait.timeScale;
		chain.play();
	}
}

/*
 * Pops up a signed change to a card's attack or HP. Each setter sends its own NumberUI to View.
 * View finishes any running tween on that number, then styles and shows it, scales it up to 1.4
 * times, holds, scales it back and hides it.
 */
using UnityEngine;

/// <summary>
/// カードのステータス変動 (+/-) のポップアップ表示
/// </summary>
public class BattleCardStatusChange : MonoBehaviour
{
	[SerializeField][Tooltip("攻撃の変動値")]
	NumberUI atkNumber;
	[SerializeField][Tooltip("HPの変動値")]
	NumberUI defNumber;

	public void SetAtk(int change)
	{
		View(atkNumber, change);
	}

	public void SetDef(int change)
	{
		View(defNumber, change);
	}

	// 符号付きで表示 (増加は緑、減少は赤)、拡大して少し置いてから消す
	void View(NumberUI number, int change)
	{
		Transform trans = number.transform;
		// 前のポップアップは終わらせてから (拡大途中の大きさを基準にしない)
		GoKitEx.TweensComplete(trans, true);

		// Only a positive change gets GREEN2; zero and negative changes take RED3, and ForceSign
		// keeps the sign on either.
		number.ImageType = change > 0 ? NUMBER_IMAGE.GREEN2 : NUMBER_IMAGE.RED3;
		number.ForceSign = true;
		number.Number = change;
		number.RefreshNumber();
		number.gameObject.SetActive(true);

		Vector3 defaultScale = trans.localScale;
		GoTween viewTween = new GoTween(trans, 0.2f, new GoTweenConfig().scale(defaultScale * 1.4f));
		GoTween hideTween = new GoTween(trans, 0.2f, new GoTweenConfig().scale(defaultScale));

		GoTweenChain chain = new GoTweenChain();
		chain.append(viewTween).appendDelay(0.6f).append(hideTween);
		chain.autoRemoveOnComplete = true;
		// The chain follows the battle's time scale; at 1 the pop lasts 0.2 + 0.6 + 0.2 = 1.0
		// seconds before the number is hidden.
		chain.timeScale = BattleWait.timeScale;
		chain.setOnCompleteHandler((action) => {
			number.gameObject.SetActive(false);
		});
		chain.play();
	}
}

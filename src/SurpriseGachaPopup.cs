/*
 * Popup that holds a reward. Its gacha button stores the reward's gacha_id as the menu
 * direct-transition value and switches to the gacha scene, so Init must run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class SurpriseGachaPopup : MonoBehaviour
{
	private GS_Reward gs_reward;

	public void Init(GS_Reward gs_reward)
	{
		this.gs_reward = gs_reward;
	}

	public void OnGachaPage()
	{
		SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition = gs_reward.gacha_id;
		SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.GACHA);
	}
}

/*
 * Shows the level-up popup. Init starts the delayed logo and effect coroutine and immediately
 * writes the message with the colored job name and the old and new levels. The OK handler fades
 * the logo out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelUp : MonoBehaviour
{
	[Header("レベルアップのロゴ")]
	[SerializeField]
	[Tooltip("Image")]
	private Image lvUpLogo;

	[Header("文言")]
	[SerializeField]
	[Tooltip("Text")]
	private Text msgTxt;

	public void Init(JOB_TYPE jobType, int nowJobLevel, int afterLvUpOfLv)
	{
		StartCoroutine(LevelUpLogoAppear());
		msgTxt.text = string.Format("{0}のヒーローレベルが\n{1}\u3000→\u3000{2}にアップ\n\nLPが25回復しました！", GetJobName(jobType), nowJobLevel, afterLvUpOfLv);
	}

	private string GetJobName(JOB_TYPE jobType)
	{
		// An unlisted job type leaves an empty name with the white default color.
		string txt = string.Empty;
		string colorush = "#ffffffff";
		switch (jobType)
		{
		case JOB_TYPE.FIGHTER:
			txt = "ファイター";
			colorush = "#D33F4AFF";
			break;
		case JOB_TYPE.NINJA:
			txt = "ニンジャ";
			colorush = "#C59826FF";
			break;
		case JOB_TYPE.ELF:
			txt = "エルフ";
			colorush = "#399B5EFF";
			break;
		case JOB_TYPE.PRIEST:
			txt = "プリースト";
			colorush = "#3071D8FF";
			break;
		}
		return txt.Coloring(colorush);
	}

	private IEnumerator LevelUpLogoAppear()
	{
		// Clears the effect singleton first, then waits half a second before showing the logo. It
		// then plays the effect scaled down to 0.01 and plays the sound.
		EffectController.removeInstance();
		yield return new WaitForSeconds(0.5f);
		lvUpLogo.gameObject.SetActive(true);
		GameObject effect = EffectController.Instance.PlayEffect("effect300", 1f, 0f, new Vector3(0f, 3.8f, 0f));
		effect.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se102", 0f, someLoopFlag: false);
	}

	public void OnClickOKButton()
	{
		Color color = lvUpLogo.color;
		Go.to(lvUpLogo, 0.2f, new GoTweenConfig().colorProp("color", new Color(color.r, color.g, color.b, 0f)));
	}
}

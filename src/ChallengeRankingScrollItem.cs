/*
 * Fills one ranking row from values passed in by ChallengeRanking, maps a job id to a face icon,
 * and plays the row's slide-in animation after the given delay. Every UI reference is
 * null-checked, so a prefab may leave any of them out.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeRankingScrollItem : MonoBehaviour
{
	[SerializeField, Tooltip("キャラクターのアイコン")]
	Image charaIcon;
	[SerializeField, Tooltip("エンブレムの表示")]
	Image emblemIcon;
	[SerializeField, Tooltip("ランキングの表示")]
	Text rankingText;
	[SerializeField, Tooltip("ユーザ名の表示")]
	Text nameText;
	[SerializeField, Tooltip("レベルの表示")]
	Text levelText;
	[SerializeField, Tooltip("スコアの表示")]
	Text scoreText;
	[SerializeField, Tooltip("アナウンスの表示")]
	Text announcesText;
	[SerializeField, Tooltip("アニメーションの振る舞い")]
	SlideInAnimation slideInAnimation;

	public void Initialize(int jobId, Sprite emblem, int ranking, string name, int level, int score, string announce, float animationDelay)
	{
		if (charaIcon)
		{
			charaIcon.sprite = GetCharaIcon(jobId);
		}
		if (emblemIcon)
		{
			// A null emblem hides the emblem object rather than showing an empty image.
			if (emblem)
			{
				emblemIcon.gameObject.SetActive(true);
				emblemIcon.sprite = emblem;
			}
			else
			{
				emblemIcon.gameObject.SetActive(false);
			}
		}
		if (rankingText)
		{
			rankingText.text = string.Format("{0}", ranking);
		}
		if (nameText)
		{
			nameText.text = name;
		}
		if (levelText)
		{
			levelText.text = string.Format("LV.{0}", level);
		}
		if (scoreText)
		{
			scoreText.text = string.Format("{0}個", score);
		}
		if (announcesText)
		{
			announcesText.text = announce;
		}
		// The animation plays on every Initialize, so reusing a pooled row for a new page replays
		// it.
		if (slideInAnimation)
		{
			slideInAnimation.Play(animationDelay);
		}
	}

	Sprite GetCharaIcon(int jobId)
	{
		// Job ids are grouped by tens, so each group of three shares one face icon. For example,
		// jobId 22 loads job_im_faceico21. Any other id returns null, which leaves the icon
		// without a sprite.
		switch (jobId)
		{
		case 11:
		case 12:
		case 13:
			return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("job", "job_im_faceico11");
		case 21:
		case 22:
		case 23:
			return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("job", "job_im_faceico21");
		case 31:
		case 32:
		case 33:
			return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("job", "job_im_faceico31");
		case 41:
		case 42:
		case 43:
			return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("job", "job_im_faceico41");
		default:
			return null;
		}
	}
}

using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using PrideTor;

using UniRx;

public class TitleSceneController : SceneRoot
{
#pragma warning disable 0649
	[SerializeField]
	[Tooltip("Text")]
	private Text verText;

	[SerializeField]
	[Tooltip("Text")]
	private Text supportCodeText;

	public GameObject modalPrefab;
	public Animation lanternAnim;

	[SerializeField]
	[Tooltip("XXX to Start の画像")]
	private Image toStartImage;

	[Header("画像参照")]
	[SerializeField]
	[Tooltip("スマホ用版のスプライト")]
	private Sprite tapToStart;

	[SerializeField]
	[Tooltip("Win版用のスプライト")]
	private Sprite clickToStart;
#pragma warning restore 0649

	#region sound file name
	public const string BGM = "bgm100";
	public const string SE = "se101";
	public const string VOICE_1 = "voice_op_001";
	public const string VOICE_2 = "voice_op_002";
	public const string VOICE_3 = "voice_op_003";
	public const string VOICE_4 = "voice_op_004";
	public const string VOICE_5 = "voice_op_005";
	#endregion

	// Use this for initialization
	void Start()
	{
		var VoiceArray = new[] { VOICE_1, VOICE_2, VOICE_3, VOICE_4, VOICE_5 };
		string randomVoice = VoiceArray[UnityEngine.Random.Range(0, VoiceArray.Length)];
		SoundManager.Instance.PlayVOICE(randomVoice);

		SoundManager.Instance.PlayBGM(BGM);

		verText.text = string.Format("ver{0}", Config.APP_BUILD);
		PerticleEffectController.Instance.PlayPerticleEffect("TitleEffect");
		PerticleEffectController.Instance.PlayPerticleEffect("title_anim");

		var disposablelanternAnim = Observable.EveryUpdate()
		.Where(_ => lanternAnim == null);

		Observable.EveryUpdate()
		.TakeUntil(disposablelanternAnim)
		.Where(a => !lanternAnim.isPlaying)
		.Subscribe(_ =>
		{
			lanternAnim["LanternAnim"].speed = UnityEngine.Random.Range(1f, -10f);
			lanternAnim.Play();
		})
		.AddTo(this);

#if UNITY_ANDROID || UNITY_IOS        
		toStartImage.sprite = tapToStart;
#elif UNITY_STANDALONE_WIN
		toStartImage.sprite = clickToStart;
#endif
	}

	public override IEnumerator SceneStart()
	{
		supportCodeText.text = string.Empty;
		if (PlayerPrefs.HasKey("support_code"))
		{
			var supportCode = EncryptedPlayerPrefs.GetString("support_code");

			if (!string.IsNullOrEmpty(supportCode))
			{
				string userData = null;
				if (PlayerPrefs.HasKey(UserData.Instance.PlayerPrefsKey))
					userData = EncryptedPlayerPrefs.GetString(UserData.Instance.PlayerPrefsKey);

				if (!string.IsNullOrEmpty(userData))
				{
					supportCodeText.text = string.Format("ID:{0}", supportCode);
				}
				else
				{
					EncryptedPlayerPrefs.SetString("support_code", string.Empty);
				}
			}
		}
		yield return null;
	}

	public override IEnumerator SceneEnd()
	{
		yield return null;
	}

	/// <summary>
	/// タイトル画面のボタンを押す
	/// </summary>
	public void OnClickThisObject()
	{
		StartCoroutine(ExitTitle());
	}

	IEnumerator ExitTitle()
	{
		Config.API_URL = "https://api.game.example/";

		var limitParameter = new Dictionary<string, object>()
		{
			 { "node_param",
			 new Dictionary<string, object>()
			 {
				 { "code", "rut1110" },
				 { "platform_type", 2 },
				 { "app_version", Config.APP_VERSION }
			 }
			 }
		};
		NodeDataRUT1110 nodeData = null;
		NetworkManager.Instance.Connect<NodeDataRUT1110>(
			ConnectionCode.rut1110,
			limitParameter,
			l_Data => nodeData = l_Data
			);

		while (nodeData == null)
			yield return null;

		Config.API_URL = nodeData.api_url;
		Config.CDN_URL = nodeData.cdn_url;

		UserData.Instance.Initialize();
		SoundManager.Instance.StopBGM();

		SoundManager.Instance.PlaySE(SE);
		UserData.Instance.LoginInfoWeb = true;

		//Login
		SceneController.Instance.GotoNextScene(SceneName.LOGIN);
		yield break;
	}

	public void OnClickMenuButton()
	{
		ModalWindow.ModalObject(modalPrefab, "Modal BG", "Modal Main");
	}
}

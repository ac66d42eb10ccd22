/*
 * Runs the resource download screen. Init resets the progress bar, texts and OK button. The
 * Download coroutine then starts AssetBundleManager's download and polls its status once per
 * frame. While files download, it refreshes the bar and counters and starts a coroutine that
 * rotates tip texts at random. The OK button's listener stops that rotation and sets the flag that
 * lets Download finish. When nothing needed downloading, the bar animates to full and the OK click
 * is invoked in code, so the screen closes without a tap. On error, Download exits early and
 * leaves isError set for the caller.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class DownloadManager : MonoBehaviour
{
    [SerializeField]
    private Image imgProgressBar;
    [SerializeField]
    private Text txtProgressPercent;
    [SerializeField]
    private Text txtProgressCount;

    [SerializeField]
    private Text txtTipsTitle;
    [SerializeField]
    private Text txtTipsMain;
    [SerializeField]
    private Button btnOk;
    /// <summary>
    /// Holds the running tip rotation so StopTipsCoroutine can stop it. It stays null when the
    /// DOWNLOAD status was never seen.
    /// </summary>
    private Coroutine tipsCoroutine = null;

	/// <summary>
	/// The DOWNLOAD status is reported on many frames in a row, so this flag makes the tip rotation
	/// start only on the first of them.
	/// </summary>
	private bool flagStartDownload = false;
	/// <summary>
	/// Set only by StopTipsCoroutine through the OK button listener; the last loop in Download
	/// polls it.
	/// </summary>
	private bool ClickOKButton = false;
    /// <summary>
    /// Reset to false at the start of each Download and set when the manager reports ERROR; callers
    /// read it after the coroutine ends.
    /// </summary>
    public bool isError{
		get;
		private set;
	}
	private const float downloadCompleteAutoEventRunAnimationTime = 0.2f;

	/// <summary>
	/// Reading speed used to size each tip's display time in ExchangeTipsCoroutine.
	/// </summary>
	private const int charactersPerSecond = 8;
	private const float tipsFadeTime = 0.5f;
	/// <summary>
	/// Minimum seconds a tip stays shown, however short its text.
	/// </summary>
	private const float tipsGuaranteeTime = 3.0f;
	
    /// <summary>
    /// One tip entry; number is the key that ExchangeTipsCoroutine draws at random and looks up.
    /// </summary>
    private class TipsData
    {
        public int number;
        public string title;
        public string main;

        public TipsData(int someNumber,string someTitle,string someMain){
			number = someNumber;
			title = someTitle;
			main = someMain;
		}
    }

    private List<TipsData> _tipsDataList = null;
    /// <summary>
    /// Built on first access and then cached. Numbers run from 1 to 26 with no gaps, which the
    /// random draw in ExchangeTipsCoroutine depends on, so added tips must continue the sequence.
    /// </summary>
    private List<TipsData> tipsDataList{
		get{
			if (_tipsDataList == null){
				_tipsDataList = new List<TipsData>(){
					new TipsData(1,"ラストグノウシアの世界について",
						"太古の時代より封印されていた\n"+
						"「楽園」の扉が開かれたことにより\n"+
						"伝説の彼方に忘れられし\nいにしえの「聖霊」と「邪霊」が蘇り\n"+
						"真世界グノウシアは\n「審判の時代」を迎え\n破局へと向かっています。"
						),
                    new TipsData(2,"プレイヤーの目的",
						"プレイヤーは「審判の時代」を迎えた真世界\n"+
						"「グノウシア」を旅しながら、世界を破滅から\n"+
						"救うことが目的です。\n"+
						"なぜ「審判の時代」を迎えてしまったのか、\n"+
						"その謎を解くべく旅を続け、\n"+
						"この世界を救ってください。"
						),
                    new TipsData(3,"エブラール",
						"戦いつづけることを自らの使命とする\n"+
						"北方出身の戦士。\n"+
						"様々な体術や武器防具の\n"+
						"扱い方を熟知しており\n"+
						"攻守に優れた戦いを繰り広げる。\n"+
						"忠義に厚く、誰にでも礼儀正しいが\n"+
						"女性に対して寛容すぎるところがある。"
                        ),
                    new TipsData(4,"ソウマ",
						"世界の運命を見極めるため\n"+
						"大陸中を旅するニンジャ。\n"+
						"時には策略で\n"+
						"またある時には細やかな指先で\n"+
						"古今東西のあらゆる知と技を駆使し戦う。\n"+
						"不言実行を貫く彼は一見とっつきづらいが\n"+
						"常に探求を怠らない姿勢は信頼に値する。"
                        ),
                    new TipsData(5,"アルテミア",
						"退屈な樹海の暮らしに飽きて\n"+
						"飛び出してきたエルフ。\n"+
						"遠距離からの攻撃を得意としており\n"+
						"華奢ながら機敏な動きで敵を翻弄する。\n"+
						"楽しさを求めて行動する傾向があり\n"+
						"時にはそれがあだになることも。"
                        ),
                    new TipsData(6,"シャンティ",
						"滅びゆく世界を救うため\n"+
						"自ら望んで旅に出た聖職者。\n"+
						"高い霊力の持ち主で\n"+
						"祈りによる癒しと加護で敵に立ち向かう。\n"+
						"相手が誰であろうと自分の信念を曲げないが\n"+
						"しばしばその態度が\n"+
						"傲慢と取られることがある。"
                        ),
                    new TipsData(7,"勝敗について",
						"制限時間以内に\n"+
						"敵ヒーローのＨＰを０にするか\n"+
						"敵ヒーローより自分のヒーローが\n"+
						"ＨＰを多く残した状態で\n"+
						"時間切れとなった場合に\n"+
						"勝利することが出来ます。\n"+
						"クエストバトルによっては\n"+
						"条件が異なる場合があります。"
						),
                    new TipsData(8,"ヒーロー",
						"4人のヒーローたちはそれぞれに\n"+
						"使用できるカードが決まっており、\n"+
						"特徴的なSP（特殊能力）を持っています。\n"+
						"それぞれの特徴を把握し、\n"+
						"バトルを有利に進めましょう。"
						),
                    new TipsData(9,"カードのコスト",
						"コストは場にユニットとして配置するのに\n"+
						"必要なエネルギー量であり、\n"+
						"エネルギーが不足している状態では\n"+
						"ユニットを呼び出すことが出来ません。"
						),
                    new TipsData(10,"カードのＡＴＫ（攻撃力）",
						"ATKはユニットの攻撃力であり、\n"+
						"この数値分だけ相手のHPにダメージを\n"+
						"与えることができます。"
						),
                    new TipsData(11,"カードのＨＰ（耐久力）",
						"HPはユニットの耐久力であり、\n"+
						"この値が０になると破壊されてしまい、\n"+
						"場から取り除かれます。"
						),
                    new TipsData(12,"デッキ",
						"バトルで使用する10種20枚のカードセット。\n"+
						"10種のカードをセットすることで、\n"+
						"自動的に20枚のデッキとして使用できます。"
						),
                    new TipsData(13,"エネルギー",
						"一定時間で自動的に貯まっていき、最大で\n"+
						"10まで貯めておくことが可能です。\n"+
						"手札のカードを場に出す際に必要です。"
						),
                    new TipsData(14,"ユニット",
						"エネルギーを消費し、手札のカードが自陣に\n"+
						"配置された状態を「ユニット」と呼びます。\n"+
						"カードは場に登場しユニットとなる際、\n"+
						"自動的に溜まっていく攻撃ゲージを持ちます。"
						),
                    new TipsData(15,"ユニットの攻撃",
						"ユニットの攻撃ゲージが最大値まで溜まると\n"+
						"ユニットは自動で正面の敵ユニット、\n"+
						"正面に敵ユニットがいない場合には\n"+
						"敵ヒーローを攻撃します。\n"+
						"攻撃後、攻撃ゲージは\n"+
						"再度ゼロからカウントされます。"
						),
                    new TipsData(16,"スキルについて",
						"カード（ユニット）が持つ特殊な能力です。\n"+
						"「ユニット化した時」や「破壊された時」など\n"+
						"条件を満たすことで発動し、\n"+
						"ダメージを与えたり、味方を強化するなど\n"+
						"バトルを有利に進めることができます。"
						),
                    new TipsData(17,"スペシャルの使用方法",
						"ヒーローごとに持つ能力で\n"+
						"バトル中、ヒーローの左側に表示された\n"+
						"ゲージが一定値まで溜まることで\n"+
						"発動することができます。"
						),
                    new TipsData(18,"ファイターのスペシャル",
						"指定した敵陣のユニットを\n"+
						"１体破壊します。"
						),
                    new TipsData(19,"ニンジャのスペシャル",
						"敵陣のユニットすべての攻撃カウントを\n"+
						"１０秒停止させます。\n"+
						"停止している間、敵ユニットから\n"+
						"反撃ダメージを受けなくなります。"
						),
                    new TipsData(20,"エルフのスペシャル",
						"敵陣のユニットすべてに\n"+
						"ダメージを与えることが出来ます。"
						),
                    new TipsData(21,"プリーストのスペシャル",
						"自分のエネルギーを４回復します。"
						),
                    new TipsData(22,"クエスト",
						"クエストでは\n"+
						"真世界グノウシアの各地で起こる事件を\n"+
						"解決しながら、ストーリーが進行します。"
						),
                    new TipsData(23,"アリーナ",
						"プレイヤー同士でトロフィーを取り合う\n"+
						"バトルです。勝利するとトロフィーが増加し\n"+
						"敗北するとトロフィーが減少します。\n"+
						"獲得トロフィー数が多ければ多いほど\n"+
						"上位のグレードに挑戦できます。"
						),
                    new TipsData(24,"ヒーローのレベルアップ",
						"ヒーロー毎にレベルがあり\n"+
						"ヒーローのレベルが上がると\n"+
						"２５が回復します。\n"+
						"また、各ヒーローのレベルが上がると\n"+
						"最大ＬＰが上昇します。"
						),
                    new TipsData(25,"デッキ編成",
						"メイン画面より\n"+
						"デッキが作成されていない枠を\n"+
						"タップすることで\n"+
						"新規作成メニューが開かれます。\n"+
						"新規作成を選んで\n"+
						"画面上部にある１０個のデッキ枠に\n"+
						"カード一覧から１０枚選んでセットして\n"+
						"ＯＫを押すことでデッキが完成します。"
						),
                    new TipsData(26,"カードの強化方法",
						"同じカードを一定枚数以上\n"+
						"所持している状態で\n"+
						"ＬＶアップボタンを押すことで\n"+
						"カードのパラメータを\n"+
						"アップさせることが出来ます。\n"+
						"ＬＶアップには\n"+
						"カードとゴールドが必要です。\n"+
						"ＬＶは最大５まで上げることが出来ます。"
						)
				};
			}
			return _tipsDataList;
		}
	}

	/// <summary>
	/// Call before Download so flags and the coroutine handle from an earlier run are cleared. The
	/// tips title shows a resource-check message until the first tip replaces it.
	/// </summary>
	public void Init(){
		imgProgressBar.fillAmount = 0f;
		txtProgressPercent.SetText(string.Empty);
		txtProgressCount.SetText(string.Empty);

		txtTipsTitle.SetText("リソースチェック中");
		txtTipsMain.SetText(string.Empty);
		btnOk.gameObject.SetActive(false);
		flagStartDownload = false;
		ClickOKButton = false;
		tipsCoroutine = null;
	}

	public IEnumerator Download (bool tutorial) {
		// Clears old listeners so repeated Download calls don't stack handlers. The click, whether
		// from the user or invoked in code below, stops the tips and sets ClickOKButton.
		btnOk.onClick.RemoveAllListeners();
		btnOk.onClick.AddListener(()=>{
			StopTipsCoroutine();
		});

		isError = false;
		bool isComplete = false;

		// Outside the tutorial, targets stays null and is passed on unchanged; in the tutorial,
		// only the listed bundle names are given.
		HashSet<string> targets = null;
		if (tutorial)
		{
			targets = new HashSet<string>() { 
				"bgm01",
				"card01",
				"csv",
				"enemy01",
				"image01",
				"job01",
				"se01",
				"text",
				"voice01",
				"voice02"
			};
		}
		StartCoroutine(AssetBundleManager.Instance.DownloadAssetBundleCoroutine(targets));
		while (true)
		{
			// Yields before reading the status so the download coroutine started above gets a
			// frame to advance.
			yield return null;

			switch (AssetBundleManager.Instance.DownloadStatus)
			{
			case AssetBundleManager.DL_STATUS.READY:
			case AssetBundleManager.DL_STATUS.MANIFEST:
				break;
			case AssetBundleManager.DL_STATUS.DOWNLOAD:
				if (!flagStartDownload){
					flagStartDownload = true;
					tipsCoroutine = StartCoroutine(ExchangeTipsCoroutine());
				}
				ProgressViewUpdate();
				break;
			case AssetBundleManager.DL_STATUS.COMPLETE:
				isComplete = true;
				// When no files were needed, the progress texts are left alone here; the block
				// after the loop clears them.
				if (AssetBundleManager.Instance.DLFileNum != 0){
					ProgressViewUpdate();
				}
				break;
			case AssetBundleManager.DL_STATUS.ERROR:
				isError = true;
				break;
			}

			if (isError || isComplete)
			{
				break;
			}
		}

		// Ends without showing or waiting for the OK button, so callers must check isError.
		if (isError)
		{
			yield break;
		}

		if (AssetBundleManager.Instance.DLFileNum == 0)
		{
			txtProgressPercent.SetText(string.Empty);
			txtProgressCount.SetText(string.Empty);

			// Tweens fillAmount to 1 over 0.2 seconds, then simulates the OK click so
			// ClickOKButton turns true and the wait below ends.
			Go.to(imgProgressBar, downloadCompleteAutoEventRunAnimationTime, new GoTweenConfig().floatProp("fillAmount", 1f).onComplete((next)=>{
				btnOk.onClick.Invoke();
            }));
		}
		else
		{
			// Files were downloaded, so the user has to tap OK to continue.
			btnOk.gameObject.SetActive(true);
		}

		while(!ClickOKButton){
			yield return null;
		}
	}

    /// <summary>
    /// DLPercent is a 0 to 1 fraction fed straight into fillAmount, which Unity clamps to that
    /// range. The percent text is read back from the clamped value, so 0.4567 shows as 45.67%. The
    /// counter shows DLCount/DLFileNum, for example 12/40.
    /// </summary>
    private void ProgressViewUpdate()
    {
        float newPercent = AssetBundleManager.Instance.DLPercent;

        imgProgressBar.fillAmount = newPercent;
        txtProgressPercent.SetText("{0:f2}%", imgProgressBar.fillAmount*100);
        txtProgressCount.SetText("{0}/{1}", AssetBundleManager.Instance.DLCount, AssetBundleManager.Instance.DLFileNum);
    }

    /// <summary>
    /// Loops until StopTipsCoroutine stops it or a drawn number matches no tip.
    /// </summary>
    IEnumerator ExchangeTipsCoroutine()
	{
		int someBeforeNumber = 0;
		System.Random random = new System.Random();
		// Random.Next excludes its upper bound, so Count+1 gives 1 to Count inclusive.
		// someBeforeNumber starts at 0, which no tip uses, so the first draw is shown at once.
		int randomNumber = random.Next(1,tipsDataList.Count+1);
		while(true)
		{
			// 3秒待ったらチップスを入れ替える(開始時も実行)
			while(randomNumber == someBeforeNumber){
				randomNumber = random.Next(1,tipsDataList.Count+1);
			}
			TipsData tipsData = tipsDataList.Find(data=>{
				return data.number == randomNumber;
			});
			// Ends the rotation if a drawn number has no entry, which keeps Find's null result
			// from being dereferenced.
			if (tipsData == null)
			{
				yield break;
			}
			txtTipsTitle.SetText(tipsData.title);
			txtTipsMain.SetText(tipsData.main);

			Go.to(txtTipsMain, tipsFadeTime, new GoTweenConfig().colorProp("color",new Color(1f,1f,1f,1f)));

			// Display time is the text length at 8 characters per second, raised to at least 3
			// seconds: 80 characters give 10 seconds, while 16 give 2, raised to 3. The 0.5-second
			// fade-in is added so the full reading time follows it.
			float delay = tipsData.main.Length / (float)charactersPerSecond;
			if (delay <= tipsGuaranteeTime){
				delay = tipsGuaranteeTime;
			}
			yield return new WaitForSeconds(delay+tipsFadeTime);

			// Fades the text out and waits for the fade to end before the next tip's text is set.
			Go.to(txtTipsMain, tipsFadeTime, new GoTweenConfig().colorProp("color",new Color(1f,1f,1f,0f)));

			yield return new WaitForSeconds(tipsFadeTime);

			// Remembered so the next draw differs from the tip just shown.
			someBeforeNumber = randomNumber;
		}
	}

	/// <summary>
	/// Handles a null tipsCoroutine, when no download phase started the rotation, and in every case
	/// sets the flag that Download waits on.
	/// </summary>
	private void StopTipsCoroutine(){
		if (tipsCoroutine != null){
			StopCoroutine(tipsCoroutine);
		}
		ClickOKButton = true;
	}

}

/*
 * Runs the tips panel of a waiting screen. While the object is enabled, a coroutine loop swaps in
 * a random tip from a list built on first use. Each swap fades the canvas group out over half a
 * second, changes the title and body text, then fades it back in. Disabling stops the loop, and
 * enabling again clears the text and starts it over. The cancel button passes clicks to the action
 * it was last given.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ArcadeVer2Matching : MonoBehaviour {
	/// <summary>
	/// 案内テキスト
	/// </summary>
	public Text txtGuide;
	/// <summary>
	/// キャンセルボタン
	/// </summary>
	public Button btnCancel;
	/// <summary>
	/// キラキラ部分
	/// </summary>
	public Transform effect;

	/// <summary>
	/// Tipsのキャンバスグループ
	/// </summary>
	[SerializeField] CanvasGroup objTips;

	/// <summary>
	/// Tipsのタイトル
	/// </summary>
	[SerializeField] Text txtTipsTitle;

	/// <summary>
	/// Tipsのテキスト
	/// </summary>
	[SerializeField] Text txtTips;

	/// <summary>
	/// 表示Tipsのインデックス
	/// </summary>
	int tipsIndex;

	/// <summary>
	/// Tipsのデータリスト
	/// </summary>
	List<TipsData> _tipsDataList;
	/// <summary>
	/// Tipsのデータリスト
	/// </summary>
	List<TipsData> tipsDataList {
		// Built on first access and then reused. Tip numbers run from 1 to the list count with no
		// gaps, and the random pick in ChangeTips relies on this so that Find locates an entry.
		get {
			if (_tipsDataList == null) {
				_tipsDataList = new List<TipsData>{
					new TipsData(1,"ラストグノウシアの世界について","太古の時代より封印されていた\n「楽園」の扉が開かれたことにより\n伝説の彼方に忘れられし\nいにしえの「聖霊」と「邪霊」が蘇り\n真世界グノウシアは\n「審判の時代」を迎え\n破局へと向かっています。"),
					new TipsData(2,"プレイヤーの目的","プレイヤーは「審判の時代」を迎えた真世界\n「グノウシア」を旅しながら、世界を破滅から\n救うことが目的です。\nなぜ「審判の時代」を迎えてしまったのか、\nその謎を解くべく旅を続け、\nこの世界を救ってください。"),
					new TipsData(3,"エブラール","戦いつづけることを自らの使命とする\n北方出身の戦士。\n様々な体術や武器防具の\n扱い方を熟知しており\n攻守に優れた戦いを繰り広げる。\n忠義に厚く、誰にでも礼儀正しいが\n女性に対して寛容すぎるところがある。"),
					new TipsData(4,"ソウマ","世界の運命を見極めるため\n大陸中を旅するニンジャ。\n時には策略で\nまたある時には細やかな指先で\n古今東西のあらゆる知と技を駆使し戦う。\n不言実行を貫く彼は一見とっつきづらいが\n常に探求を怠らない姿勢は信頼に値する。"),
					new TipsData(5,"アルテミア","退屈な樹海の暮らしに飽きて\n飛び出してきたエルフ。\n遠距離からの攻撃を得意としており\n華奢ながら機敏な動きで敵を翻弄する。\n楽しさを求めて行動する傾向があり\n時にはそれがあだになることも。"),
					new TipsData(6,"シャンティ","滅びゆく世界を救うため\n自ら望んで旅に出た聖職者。\n高い霊力の持ち主で\n祈りによる癒しと加護で敵に立ち向かう。\n相手が誰であろうと自分の信念を曲げないが\nしばしばその態度が\n傲慢と取られることがある。"),
					new TipsData(7,"勝敗について","制限時間以内に\n敵ヒーローのＨＰを０にするか\n敵ヒーローより自分のヒーローが\nＨＰを多く残した状態で\n時間切れとなった場合に\n勝利することが出来ます。\nクエストバトルによっては\n条件が異なる場合があります。"),
					new TipsData(8,"ヒーロー","4人のヒーローたちはそれぞれに\n使用できるカードが決まっており、\n特徴的なSP（特殊能力）を持っています。\nそれぞれの特徴を把握し、\nバトルを有利に進めましょう。"),
					new TipsData(9,"カードのコスト","コストは場にユニットとして配置するのに\n必要なエネルギー量であり、\nエネルギーが不足している状態では\nユニットを呼び出すことが出来ません。"),
					new TipsData(10,"カードのＡＴＫ（攻撃力）","ATKはユニットの攻撃力であり、\nこの数値分だけ相手のHPにダメージを\n与えることができます。"),
					new TipsData(11,"カードのＨＰ（耐久力）","HPはユニットの耐久力であり、\nこの値が０になると破壊されてしまい、\n場から取り除かれます。"),
					new TipsData(12,"デッキ","バトルで使用する10種20枚のカードセット。\n10種のカードをセットすることで、\n自動的に20枚のデッキとして使用できます。"),
					new TipsData(13,"エネルギー","一定時間で自動的に貯まっていき、最大で\n10まで貯めておくことが可能です。\n手札のカードを場に出す際に必要です。"),
					new TipsData(14,"ユニット","エネルギーを消費し、手札のカードが自陣に\n配置された状態を「ユニット」と呼びます。\nカードは場に登場しユニットとなる際、\n自動的に溜まっていく攻撃ゲージを持ちます。"),
					new TipsData(15,"ユニットの攻撃","ユニットの攻撃ゲージが最大値まで溜まると\nユニットは自動で正面の敵ユニット、\n正面に敵ユニットがいない場合には\n敵ヒーローを攻撃します。\n攻撃後、攻撃ゲージは\n再度ゼロからカウントされます。"),
					new TipsData(16,"スキルについて","カード（ユニット）が持つ特殊な能力です。\n「ユニット化した時」や「破壊された時」など\n条件を満たすことで発動し、\nダメージを与えたり、味方を強化するなど\nバトルを有利に進めることができます。"),
				};
				_tipsDataList.AddRange(new List<TipsData> {
					new TipsData(17,"スペシャルの使用方法","ヒーローごとに持つ能力で\nバトル中、ヒーローの左側に表示された\nゲージが一定値まで溜まることで\n発動することができます。"),
					new TipsData(18,"ファイターのスペシャル","指定した敵陣のユニットを\n１体破壊します。"),
					new TipsData(19,"ニンジャのスペシャル","敵陣のユニットすべての攻撃カウントを\n１０秒停止させます。\n停止している間、敵ユニットから\n反撃ダメージを受けなくなります。"),
					new TipsData(20,"エルフのスペシャル","敵陣のユニットすべてに\nダメージを与えることが出来ます。"),
					new TipsData(21,"プリーストのスペシャル","自分のエネルギーを４回復します。"),
					new TipsData(22,"クエスト","クエストでは\n真世界グノウシアの各地で起こる事件を\n解決しながら、ストーリーが進行します。"),
					new TipsData(23,"アリーナ","プレイヤー同士でトロフィーを取り合う\nバトルです。勝利するとトロフィーが増加し\n敗北するとトロフィーが減少します。\n獲得トロフィー数が多ければ多いほど\n上位のグレードに挑戦できます。"),
					new TipsData(24,"ヒーローのレベルアップ","ヒーロー毎にレベルがあり\nヒーローのレベルが上がると\n２５が回復します。\nまた、各ヒーローのレベルが上がると\n最大ＬＰが上昇します。"),
					new TipsData(25,"デッキ編成","メイン画面より\nデッキが作成されていない枠を\nタップすることで\n新規作成メニューが開かれます。\n新規作成を選んで\n画面上部にある１０個のデッキ枠に\nカード一覧から１０枚選んでセットして\nＯＫを押すことでデッキが完成します。"),
					new TipsData(26,"カードの強化方法","同じカードを一定枚数以上\n所持している状態で\nＬＶアップボタンを押すことで\nカードのパラメータを\nアップさせることが出来ます。\nＬＶアップには\nカードとゴールドが必要です。\nＬＶは最大５まで上げることが出来ます。"),
				});
			}
			return _tipsDataList;
		}
	}

	void OnEnable() {
		// Zero means no tip has been shown yet, so the next pick may land on any tip.
		tipsIndex = 0;
		txtTipsTitle.text = string.Empty;
		txtTips.text = string.Empty;

		StartCoroutine(ViewTips());
	}

	void OnDisable() {
		StopAllCoroutines();
	}

	/// <summary>
	/// Tipsの表示
	/// </summary>
	/// <returns></returns>
	IEnumerator ViewTips() {

		// Starting at 7 rather than 0 makes the first change come after a little over one second
		// instead of eight.
		float elapsedTime = 7.0f;
		bool done = false;
		while (!done) {
			elapsedTime += Time.deltaTime;
			if (elapsedTime > 8.0f) {
				// Waiting on the nested coroutine keeps the timer still during the fades, so the 8
				// seconds count from the end of a fade-in.
				yield return StartCoroutine(ChangeTips());
				elapsedTime = 0.0f;
			}
			yield return null;

		}
	}


	/// <summary>
	/// Tipsの変更
	/// </summary>
	/// <returns></returns>
	IEnumerator ChangeTips() {

		// フェードアウト
		float elapsedTime = 0.0f;
		while (elapsedTime < 0.5f) {
			// Alpha falls linearly from 1 to 0; at 0.25 seconds it is 1 - 0.25 / 0.5 = 0.5.
			objTips.alpha = 1 - (elapsedTime / 0.5f);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		// The loop stops before reaching exactly zero, so the end value is set here.
		objTips.alpha = 0;
		yield return null;

		// 表示するヒントを決める
		if (tipsIndex == 0) {
			// Random.Range with ints excludes the maximum, so this yields 1 to Count.
			tipsIndex = Random.Range(1, tipsDataList.Count + 1);
		} else {
			// Rolls one fewer value and shifts rolls at or above the current index up by one, so
			// the current tip never repeats and every other tip is equally likely. With 26 tips
			// and current 5, a roll of 5 becomes 6, 4 stays 4, and 25 becomes 26.
			int someNumber = Random.Range(1, tipsDataList.Count);
			if (someNumber >= tipsIndex) {
				tipsIndex = someNumber + 1;
			} else {
				tipsIndex = someNumber;
			}
		}
		TipsData tips = tipsDataList.Find(x => x.number == tipsIndex);
		txtTipsTitle.text = tips.title;
		txtTips.text = tips.main;
		yield return null;

		elapsedTime = 0.0f;
		while (elapsedTime < 0.5f) {
			objTips.alpha = elapsedTime / 0.5f;
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		objTips.alpha = 1;

	}

	/// <summary>
	/// キャンセルボタンにアクションを設定する
	/// </summary>
	/// <param name="someBtnEvent"></param>
	public void SettingBtnCancelEvent(System.Action someBtnEvent) {
		// Clearing first makes each call replace the earlier action instead of adding to it.
		btnCancel.onClick.RemoveAllListeners();
		btnCancel.onClick.AddListener(() => {
			someBtnEvent();
		});
	}

	/// <summary>
	/// Tipsのデータを保持するクラス
	/// </summary>
	class TipsData {
		/// <summary>
		/// Key matched against tipsIndex; title and main fill the two tip text fields.
		/// </summary>
		public int number;
		public string title;
		public string main;

		public TipsData(int someNumber, string someTitle, string someMain) {
			number = someNumber;
			title = someTitle;
			main = someMain;
		}
	}
}

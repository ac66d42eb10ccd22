/*
 * Defines the card row loaded from the "cardstatus" CSV asset, and CardStatus, a card instance
 * built from that row plus a level and the owner's values. A static dictionary keyed by card_id is
 * filled on first access and reused until ReleaseDic. The constructors look rows up there, copy
 * the base values into private fields, then call SetStat, which derives atk, def and the skill
 * list for the current level. GetCardStatusList turns decoded user card dictionaries into
 * instances, SetIsDeckUse flags those used in decks, and helpers convert between JOB_TYPE, display
 * names and numeric job IDs.
 */
using System.Collections.Generic;

/// <summary>
/// One card row. The lvN_skillM fields give five skill IDs for each of levels 1 to 5, and SetStat
/// treats an ID of 0 or less as an empty slot.
/// </summary>
[System.Serializable]
public class CardData
{
	public int card_id;
	public string name;
	public string sum;
	public string illust;
	public string job;
	public int book;
	public string image;
	public int rare;
	public int next_card_id;
	public int craft_point_1;
	public int craft_point_2;
	public int craft_point_3;
	public int sell_g;
	public int sell_s;
	public int sell_s_1;
	public int sell_s_2;
	public int sell_s_3;
	public int craft;
	public int cost;
	public int atk;
	public int def;
	public string growth;
	public int skill1;
	public int skill2;
	public int skill3;
	public int skill4;
	public int skill5;
	public int upSkill1;
	public int upSkill2;
	public int upSkill3;
	public int upSkill4;
	public int upSkill5;
	public int lv1_skill1;
	public int lv1_skill2;
	public int lv1_skill3;
	public int lv1_skill4;
	public int lv1_skill5;
	public int lv2_skill1;
	public int lv2_skill2;
	public int lv2_skill3;
	public int lv2_skill4;
	public int lv2_skill5;
	public int lv3_skill1;
	public int lv3_skill2;
	public int lv3_skill3;
	public int lv3_skill4;
	public int lv3_skill5;
	public int lv4_skill1;
	public int lv4_skill2;
	public int lv4_skill3;
	public int lv4_skill4;
	public int lv4_skill5;
	public int lv5_skill1;
	public int lv5_skill2;
	public int lv5_skill3;
	public int lv5_skill4;
	public int lv5_skill5;
	public int charge;
}


/// <summary>
/// カードステータスのクラス
/// </summary>
[System.Serializable]
public class CardStatus
{
	/// <summary>
	/// Built from the "cardstatus" asset on first read and keyed by card_id. A repeated card_id
	/// makes Dictionary.Add throw, and the cache stays until ReleaseDic sets it to null.
	/// </summary>
	public static Dictionary<int, CardData> CardStatusDic
	{
		get
		{
			if(cardStatusDic == null)
			{
				cardStatusDic = new Dictionary<int, CardData> ();
				var table = AssetBundleManager.Instance.GetDataFromAssetBundle<CSVCardData>("csv", "cardstatus");

				// For each row in the loaded CSV file
				foreach (CardData tmp in table.cardData)
				{
					int num = tmp.card_id;
					cardStatusDic.Add(num, tmp);
				}
			}

			return cardStatusDic;
		}
	}

	public static void ReleaseDic()
	{
		cardStatusDic = null;
	}

	private static Dictionary<int, CardData> cardStatusDic = null;

	/// <summary>
	/// セットしたカードのインデックス(DBのキー)
	/// </summary>
	public int index{ get; set; }

	/// <summary>
	/// カードのID
	/// </summary>
	public int cardId { get; private set; }
	/// <summary>
	/// カードの名前
	/// </summary>
	public string name { get; private set; }
	/// <summary>
	/// カードのサマリー
	/// </summary>
	public string sum { get; private set; }
	/// <summary>
	/// イラストレーター名
	/// </summary>
	public string illust { get; private set; }
	/// <summary>
	/// カードの職業
	/// </summary>
	public JOB_TYPE jobType { get; private set; }
	/// <summary>
	/// 図鑑番号
	/// </summary>
	public int bookNumber { get; private set; }
	/// <summary>
	/// メイン画像
	/// </summary>
	public string mainImageName { get; private set; }
	/// <summary>
	/// レアリティ
	/// </summary>
	public int rare { get; private set; }
	/// <summary>
	/// 進化先のcardid
	/// </summary>
	public int nextCardId{ get; private set; }
	/// <summary>
	/// 売却ゴールド
	/// </summary>
	public int sellG { get; private set; }
	/// <summary>
	/// 売却ストーンの種類(ex.ミミズのピンク塊 Lv2)
	/// </summary>
	public int sellS { get; private set; }
	public int sellS1 { get; private set; }
	public int sellS2 { get; private set; }
	public int sellS3 { get; private set; }
	public int craft { get; private set; }
	/// <summary>
	/// 使用に必要なコスト
	/// </summary>
	public int cost { get; private set; }
	/// <summary>
	/// 攻撃力
	/// </summary>
	public int atk { get; private set; }
	/// <summary>
	/// 防御力
	/// </summary>
	public int def { get; private set; }
	/// <summary>
	/// 必殺技
	/// </summary>
	public int charge { get; private set; }
	/// <summary>
	/// 必殺技
	/// </summary>
	public Skill skill { get; private set; }
	/// <summary>
	/// カードの全スキル所得状態(Lvアップした時用)
	/// </summary>
	public List<Skill> skillList { get; private set; }

	/// <summary>
	/// ユーザーが所持している時の、カードの特殊修正値(カードスタジオ修正)
	/// </summary>
	public int premium { get; private set; }
	/// <summary>
	/// ユーザーが所持している時の、獲得済みEXP値
	/// </summary>
	public int exp { get; private set; }
	/// <summary>
	/// ユーザーが所持している時の、カードレベル
	/// </summary>
	public int lv { get; private set; }
	/// <summary>
	/// ユーザーが所持している時の、カードのデッキ情報
	/// </summary>
	public bool isDeckUse { get; private set; }
	/// <summary>
	/// 所持枚数
	/// </summary>
	public int num { get; private set; }

	/// <summary>
	/// お気に入り情報
	/// </summary>
	public int favorite { get; private set; }

	/// <summary>
	/// デフォルトコンストラクタ
	/// </summary>
	public CardStatus()
	{
		// Placeholder card with id 0, a fixed image and name, and def 1. Its lvSkillArray stays
		// all zeros, so SetStat gives it no skills. Because lv stays 0, SetStat would use a factor
		// of 875 and turn def 1 into 875 × 1 / 1000 = 0.
		cardId = 0;
		mainImageName = "card_a0000";
		name = "名前";
		atk = 0;
		_def = 1;
		def = 1;
		skillList = new List<Skill>();
	}


	/// <summary>
	/// Skill IDs by level: row N-1 holds the five slots for level N. The row constructor fills it
	/// from the lvN_skillM columns, and SetStat reads it.
	/// </summary>
	int[][] lvSkillArray = new int[][]
	{
		new int[]{ 0, 0, 0, 0, 0},
		new int[]{ 0, 0, 0, 0, 0},
		new int[]{ 0, 0, 0, 0, 0},
		new int[]{ 0, 0, 0, 0, 0},
		new int[]{ 0, 0, 0, 0, 0}
	};



	// int型以外の値で、保存しているデータから上書きすると、
	// SetStatが実行された時に値が元に戻ってしまう。
	int _atk;		// 攻撃力
	/// <summary>
	/// Unscaled base values from the row. SetStat copies them back into the public atk, def and
	/// charge on every call, so a change made only to the public values is lost the next time
	/// SetStat runs.
	/// </summary>
	int _def;		// 防御力
	int _charge;	// 必殺技ゲージ
	string _growth;	// 成長率

	/// <summary>
	/// カード決められたステータス値で初期化
	/// </summary>
	/// <param name="carddata">カードデータ</param>
	/// <param name="lv">カードのレベル</param>
	/// <param name="datIndex">所持カード内部キー</param>
	CardStatus(CardData carddata, int lv, int datIndex, int premium, int num, int favorite)
	{
		// データのコピー
		index = datIndex;
		cardId = carddata.card_id;
		name = carddata.name;
		sum = carddata.sum;
		illust = carddata.illust;
		// job must name a JOB_TYPE member exactly; Enum.Parse throws on any other text.
		jobType = (JOB_TYPE)System.Enum.Parse(typeof(JOB_TYPE), carddata.job);
		bookNumber = carddata.book;			// 図鑑番号
		mainImageName = carddata.image;	// 画像のファイル名は"card_〜〜〜〜〜"
		this.lv = lv;
		rare = carddata.rare;						// rare
		nextCardId = carddata.next_card_id;			// 進化先カードID
		sellG = carddata.sell_g;					// 売却時のゴールド
		sellS = carddata.sell_s;					// 売却・召喚に必要なストーンのアイテムID
		sellS1 = carddata.sell_s_1;
		sellS2 = carddata.sell_s_2;
		sellS3 = carddata.sell_s_3;
		craft = carddata.craft;						// 錬成に必要なストーン量
		cost = carddata.cost;						// cost
		_atk = carddata.atk;						// 攻撃力
		_def = carddata.def;						// 防御力
		_charge = carddata.charge;					// 必殺技ゲージ
		_growth = carddata.growth;					// 成長率

		// lv1 columns fill row 0 and so on, up to the lv5 columns in row 4.
		lvSkillArray[0][0] = carddata.lv1_skill1;
		lvSkillArray[0][1] = carddata.lv1_skill2;
		lvSkillArray[0][2] = carddata.lv1_skill3;
		lvSkillArray[0][3] = carddata.lv1_skill4;
		lvSkillArray[0][4] = carddata.lv1_skill5;

		lvSkillArray[1][0] = carddata.lv2_skill1;
		lvSkillArray[1][1] = carddata.lv2_skill2;
		lvSkillArray[1][2] = carddata.lv2_skill3;
		lvSkillArray[1][3] = carddata.lv2_skill4;
		lvSkillArray[1][4] = carddata.lv2_skill5;

		lvSkillArray[2][0] = carddata.lv3_skill1;
		lvSkillArray[2][1] = carddata.lv3_skill2;
		lvSkillArray[2][2] = carddata.lv3_skill3;
		lvSkillArray[2][3] = carddata.lv3_skill4;
		lvSkillArray[2][4] = carddata.lv3_skill5;

		lvSkillArray[3][0] = carddata.lv4_skill1;
		lvSkillArray[3][1] = carddata.lv4_skill2;
		lvSkillArray[3][2] = carddata.lv4_skill3;
		lvSkillArray[3][3] = carddata.lv4_skill4;
		lvSkillArray[3][4] = carddata.lv4_skill5;

		lvSkillArray[4][0] = carddata.lv5_skill1;
		lvSkillArray[4][1] = carddata.lv5_skill2;
		lvSkillArray[4][2] = carddata.lv5_skill3;
		lvSkillArray[4][3] = carddata.lv5_skill4;
		lvSkillArray[4][4] = carddata.lv5_skill5;

		// The public stats start at the raw row values; SetStat then rescales them for the given
		// level.
		atk = carddata.atk;						// 攻撃力
		def = carddata.def;						// 防御力
		charge = carddata.charge;				// 必殺技ゲージ
		skillList = new List<Skill>();			// 有効なスキル、Lvアップで内容更新

		this.premium = premium;
		this.num = num;
		this.favorite = favorite;

		// レベルを指定した値でステータスを上書き
		SetStat();
	}

	/// <summary>
	/// カード決められたステータス値で初期化
	/// </summary>
	/// <param name="cardId">カードのID</param>
	/// <param name="lv">カードのレベル</param>
	public CardStatus(int cardId, int lv, int index, int premium = 0, int num = 0, int favorite = 0) :
		this(CardStatusDic[cardId], lv, index, premium, num, favorite)
	{ }


	/// <summary>
	/// カードのレベルを指定した値で、ステータスを再計算
	/// </summary>
	public void SetStat()
	{
		// パラメーターをコピー
		atk = _atk;
		def = _def;
		charge = _charge;

		// ステータスを計算
		int atk_def_lv = 1000 + 125 * (lv - 1);

		// atk and def are scaled by 1000 + 125 × (lv - 1) per mille with integer division, and
		// charge is copied without scaling. At lv 3 the factor is 1250, so atk 80 becomes 1250 ×
		// 80 / 1000 = 100; at lv 1 the values stay the same.
		atk = atk_def_lv * atk / 1000;
		def = atk_def_lv * def / 1000;

		// レベルに合ったスキルのリスト
		skillList.Clear();
		// The row index is lv - 1 clamped to 0..4, so lv 0 uses the level 1 row and lv 7 the level
		// 5 row. Each slot with an ID above 0 becomes a Skill with 1f; other slots are skipped.
		int[] tmpSkills = lvSkillArray[System.Math.Min(System.Math.Max(lv-1,0), lvSkillArray.Length-1)];
		foreach(int tmp in tmpSkills)
		{
			if( tmp > 0 ) skillList.Add(new Skill(tmp, 1f));
		}

		// カードは所持プレミアム設定値を反映
		switch(this.premium)
		{
		// The bonus is applied after level scaling, so it stays a flat +1 at any level. A premium
		// other than 1 or 2 adds nothing.
		case 1: atk++; break;		// 攻撃プレミアム：攻撃力+1
		case 2: def++; break;		// 防御プレミアム：防御力+1
		}
   }

	/// <summary>
	/// ユーザーの所持カードとデッキ情報を比較し、所持されているカードだけをセットする
	/// </summary>
	/// <param name="setCardList"></param>
	/// <param name="useDeckList"></param>
	public static void SetIsDeckUse(List<CardStatus> setCardList, List<UserDeckData> useDeckList)
	{

		// Every card is cleared first, so a card that is in no deck ends up false.
		foreach(var card in setCardList)
		{
			card.isDeckUse = false;
		}


		// 使用デッキに載っているカードを抽出
		foreach(var deck in useDeckList)
		{
			foreach( int useIndex in deck.card_map )
			{
				// card_map entries are matched against index, the owned-card key, not cardId. An
				// entry with no matching card is ignored, and a card used in several decks is
				// simply set true again.
				var cs = setCardList.Find(card => card.index == useIndex);
				if(cs != null)
				{
					cs.isDeckUse = true;
				}
			}
		}
	} 


	/// <summary>
	/// ユーザーの所持カードリストを渡すとコンストラクタで生成したリストを返す
	/// </summary>
	/// <param name="objectList"></param>
	public static List<CardStatus> GetCardStatusList(List<System.Object> objectList)
	{
		List<CardStatus> newCardStatusList = new List<CardStatus>();

		var cardData = CardStatus.CardStatusDic;

		foreach(var objTmp in objectList)
		{
			// Each entry must be a dictionary whose "card" value is itself a dictionary; a missing
			// key or another type makes the lookup or the cast throw.
			var objDict = (Dictionary<string, System.Object>)objTmp;
			var userCardDict = (Dictionary<string, System.Object>)objDict["card"];


			int statusCardId = 0;
			int stautsCardLevel = 1;
			int tmpIndex = 0;

			// カードを所持していない場合がある
			if (userCardDict.ContainsKey("index"))
			{
				// Numbers arrive boxed as long, so they are unboxed as long and then narrowed;
				// unboxing straight to int would throw.
				tmpIndex = (int)(long)userCardDict["index"];
			}

			CardStatus cardStatus;
			// When card_id is present, lv must be present too, and an unknown card_id makes the
			// dictionary lookup throw. Such cards get premium 0, num 1 and favorite 0. Without
			// card_id, a placeholder card keeps only the index.
			if (userCardDict.ContainsKey("card_id"))
			{
				statusCardId = (int)(long)userCardDict["card_id"];
				stautsCardLevel = (int)(long)userCardDict["lv"];

				cardStatus = new CardStatus(cardData[statusCardId], stautsCardLevel, tmpIndex, 0, 1, 0);
			}
			else
			{
				cardStatus = new CardStatus();
				cardStatus.index = tmpIndex;
			}

			newCardStatusList.Add(cardStatus);
		}

		return newCardStatusList;
	}





	#region Utility method

	/// <summary>
	/// JOB_TYPEからJOB名に変換するメソッド
	/// </summary>
	/// <returns>The job name.</returns>
	/// <param name="type">Type.</param>
	public static string GetNameJobType(JOB_TYPE type)
	{
		// Any JOB_TYPE other than the four listed gets the default label 共通 ("common").
		switch (type)
		{
		case JOB_TYPE.FIGHTER:
			return "ファイター";
		case JOB_TYPE.NINJA:
			return "ニンジャ";
		case JOB_TYPE.ELF:
			return "エルフ";
		case JOB_TYPE.PRIEST:
			return "プリースト";
		default:
			return "共通";
		}
	}

	/// <summary>
	/// JOB_TYPEからJOB IDに変換するメソッド
	/// </summary>
	/// <returns>The job id.</returns>
	/// <param name="type">Type.</param>
	public static int GetIDJobType(JOB_TYPE type)
	{
		// Each job maps to the first ID of its decade: 11, 21, 31 or 41. Other types return 0,
		// which GetJobType turns back into FIGHTER.
		int returnJobId = 0;
		switch (type)
		{
		case JOB_TYPE.FIGHTER:
			returnJobId = 11;
			break;
		case JOB_TYPE.NINJA:
			returnJobId = 21;
			break;
		case JOB_TYPE.ELF:
			returnJobId = 31;
			break;
		case JOB_TYPE.PRIEST:
			returnJobId = 41;
			break;
		default:
			break;
		}
		return returnJobId;
	}

	public static JOB_TYPE GetJobType(int jobID)
	{
		// Maps an ID by its range: 10–19 is FIGHTER, 20–29 NINJA, 30–39 ELF and 40–49 PRIEST, so
		// 35 gives ELF. Any other value, including 0 and negative numbers, also gives FIGHTER.
		if (10 <= jobID && jobID < 20)
		{
			return JOB_TYPE.FIGHTER;
		}
		else if (20 <= jobID && jobID < 30)
		{
			return JOB_TYPE.NINJA;
		}
		else if (30 <= jobID && jobID < 40)
		{
			return JOB_TYPE.ELF;
		}
		else if (40 <= jobID && jobID < 50)
		{
			return JOB_TYPE.PRIEST;
		}

		return JOB_TYPE.FIGHTER;
	}

	#endregion


}

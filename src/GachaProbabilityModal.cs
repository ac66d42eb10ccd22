/*
 * Fills the rate modal. SetGroupText maps rarity 5, 4, 3 and 2 to the UR, SR, R and N rows, shows
 * the row's group rate and stores it as a fraction. SetCardText adds one cloned card row under the
 * matching rarity, with the card's rate multiplied by that stored fraction and cut to three
 * decimals by ToRoundDown. For a given rarity, SetGroupText must run first; until then the
 * fraction is 0 and every card rate comes out 0. Any other rarity is only logged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class GachaProbabilityModal : MonoBehaviour
{
	//モーダルタイトル
	[SerializeField]
	private Text modalTitle;

	//モーダル内メイン文
	[SerializeField]
	private Text modalMain;

	//UR確率
	[SerializeField]
	[Tooltip("UR提供確率")]
	[Header("レアリティ別提供割合")]
	private Text urProbability;

	//SR確率
	[SerializeField]
	[Tooltip("SR提供確率")]
	private Text srProbability;

	//Ｒ確率
	[SerializeField]
	[Tooltip("R提供確率")]
	private Text rProbability;

	//Ｎ確率
	[SerializeField]
	[Tooltip("N提供確率")]
	private Text nProbability;

	//UR確率
	[SerializeField]
	[Tooltip("URカード")]
	[Header("カード別提供割合")]
	private GachaCardProbability urCardProbability;

	//SR確率
	[SerializeField]
	[Tooltip("SRカード")]
	private GachaCardProbability srCardProbability;

	//Ｒ確率
	[SerializeField]
	[Tooltip("Rカード")]
	private GachaCardProbability rCardProbability;

	//Ｎ確率
	[SerializeField]
	[Tooltip("Nカード")]
	private GachaCardProbability nCardProbability;

	//Okボタンの動作
	[SerializeField]
	[Tooltip("Okボタン")]
	private Button btnOk;

	//各ガチャ確率
	private double urPro = default;
	private double srPro = default;
	private double rPro = default;
	private double nPro = default;

	/// <summary>
	/// These parents are the row containers that SetGroupText switches on.
	/// </summary>
	private Transform URparent { get => urProbability.transform.parent; }
	private Transform SRparent { get => srProbability.transform.parent; }
	private Transform Rparent { get => rProbability.transform.parent; }
	private Transform Nparent { get => nProbability.transform.parent; }

    /// <summary>
    /// レア別の提供割合を記入
    /// </summary>
    /// <param name="rarity">レアリティ</param>
    /// <param name="glist">提供割合</param>
	public void SetGroupText(int rarity, LotteryGroupListGAC1111 glist)
	{
		//レアリティに応じて表示テキストを変更する
		switch (rarity)
		{
			case 5:
				URparent.gameObject.SetActive(true);
				// The label is written only while empty, but the fraction is overwritten on every
				// call, so after repeated calls the label and stored rate can differ.
				if (urProbability.text == string.Empty)
				{
					urProbability.SetText("{0} %", glist.probability);
				}
				// A group rate of 3 is stored as 0.03, which scales card rates in SetCardText.
				this.urPro = glist.probability * 0.01;
				break;
			case 4:
				SRparent.gameObject.SetActive(true);
				if (srProbability.text == string.Empty)
				{
					srProbability.SetText("{0} %", glist.probability);
				}
				this.srPro = glist.probability * 0.01;
				break;
			case 3:
				Rparent.gameObject.SetActive(true);
				if (rProbability.text == string.Empty)
				{
					rProbability.SetText("{0} %", glist.probability);
				}
				this.rPro = glist.probability * 0.01;
				break;
			case 2:
				Nparent.gameObject.SetActive(true);
				if (nProbability.text == string.Empty)
				{
					nProbability.SetText("{0} %", glist.probability);
				}
				this.nPro = glist.probability * 0.01;
				break;
			default:
				Debug.LogFormat("レア度{0}は無効な値です",rarity);
				break;
		}
	}

    /// <summary>
    /// レア別のカード提供割合を記入
    /// </summary>
    /// <param name="rarity">レアリティ値</param>
    /// <param name="plist">提供割合</param>
	public void SetCardText(int rarity,PrizeListGAC1111 plist)
	{
		// The card lookup runs before the rarity switch, so it happens even for an invalid rarity.
		var cardData = CardStatus.CardStatusDic[plist.card_id];
		double probability = plist.probability;
		//レアリティに応じて表示テキストを変更する
		switch (rarity)
		{
			case 5:
				urCardProbability.transform.parent.gameObject.SetActive(true);
				// Example: a card probability of 12.5 with urPro 0.03 gives 0.375, shown as a
				// three-decimal rate.
				urCardProbability.SetCardDetailProbability(cardData.name, ToRoundDown(probability * urPro, 3), true);
				break;
			case 4:
				srCardProbability.transform.parent.gameObject.SetActive(true);
				srCardProbability.SetCardDetailProbability(cardData.name, ToRoundDown(probability * srPro, 3), true);
				break;
			case 3:
				rCardProbability.transform.parent.gameObject.SetActive(true);
				rCardProbability.SetCardDetailProbability(cardData.name, ToRoundDown(probability * rPro, 3), true);
				break;
			case 2:
				nCardProbability.transform.parent.gameObject.SetActive(true);
				nCardProbability.SetCardDetailProbability(cardData.name, ToRoundDown(probability * nPro, 3), true);
				break;
			default:
				Debug.LogFormat("レア度{0}は無効な値です", rarity);
				break;
		}
	}

	/// <summary>
	/// 排出率誤差を修正した数値を出力
	/// </summary>
	/// <param name="dValue"></param>
	/// <param name="iDigits"></param>
	/// <returns></returns>
	private static double ToRoundDown(double dValue,int iDigits = 3)
	{
		// With the default of 3 digits the coefficient is 1000.
		double dCoef = System.Math.Pow(10, iDigits);
		// Logs the raw value on every call.
		Debug.Log( string.Format("元数字 : {0}", dValue));
		// Truncates toward zero: 0.12345 becomes floor(123.45)/1000 = 0.123, and -0.12345 becomes
		// ceiling(-123.45)/1000 = -0.123.
		double result = dValue > 0 ? System.Math.Floor(dValue * dCoef) / dCoef: System.Math.Ceiling(dValue * dCoef) / dCoef;

		// When truncation gives 0, positive values round up instead, so 0.0004 becomes
		// ceiling(0.4)/1000 = 0.001 rather than showing as 0; an input of exactly 0 stays 0.
		if(result == 0)
        {
			result = System.Math.Ceiling(dValue * dCoef)/dCoef;
        }
		return result;
	}
}

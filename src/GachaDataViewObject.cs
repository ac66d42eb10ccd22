/*
 * Holds inspector references for one gacha view (banner, rate button, guide texts, execute button
 * prefabs and their parents) and keeps a GachaList. Init only swaps in the given data and does not
 * update any of the referenced UI objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaDataViewObject : MonoBehaviour
{
	//ガシャバナー
	[SerializeField]
	private GameObject objBannerParent;

	[SerializeField]
	private GachaBannerObject objBanner;

	//ガシャ排出率確認ボタン
	[SerializeField]
	private Button btnOpenWeb;

	//ガシャ説明文
	[SerializeField]
	private GameObject objCardGuideParent;

	[SerializeField]
	private GameObject pfbCardObject;
	//ガシャ説明文写真
	[SerializeField]
	private GameObject objCardObjectParent;

	//消費リソース明示文
	[SerializeField]
	private GameObject objExecuteParent;

	[SerializeField]
	private Text txtResourceGuide;

	//ガシャ実行ボタン内容
	[SerializeField]
	private GameObject pfbButton;

	[SerializeField]
	private GameObject pfbGuide;

	//ボタン親
	[SerializeField]
	private GameObject objButtonParent;

	//データ
	[SerializeField]
	private GachaList gachaData = new GachaList();

	/// <summary>
	/// The field starts as a newly constructed GachaList, so it is not null before Init; passing
	/// null replaces it with null.
	/// </summary>
	public void Init(GachaList someGachaList)
	{
		//ガシャデータの設定
		gachaData = someGachaList;
	}

}

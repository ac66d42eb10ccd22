using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds only the inspector references for the opponent card and has no behaviour of its own.
/// </summary>
public class ArcadeVer2Opponent : MonoBehaviour {
	/// <summary>
	/// キャラアイコン
	/// </summary>
	public Image imgChara;
	/// <summary>
	/// プレイヤー名
	/// </summary>
	public Text txtName;
	/// <summary>
	/// 職名・ランク
	/// </summary>
	public Text txtJobRank;
	/// <summary>
	/// 現在のトロフィー数
	/// </summary>
	public Text txtTrophy;
	/// <summary>
	/// 現在の順位
	/// </summary>
	public Text txtRanking;
	/// <summary>
	/// AIのアイコン表示
	/// </summary>
	public GameObject objAIIcon;


}

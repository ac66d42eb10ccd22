/*
 * Scroll list entry for one ranking row. Its public texts and character icon are set from outside,
 * while the class itself does two things: InitTrophyIcon picks the rank icon for the top three
 * places, and SetMyScrollBG swaps the normal background for imgMyBG.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2RankingScrollItem : MonoBehaviour
{
    public Image imgCharaIcon; // キャラアイコン
    [SerializeField]
    private Image imgBG; // Item背景
    [SerializeField]
    private Image imgTrophy; //　自分の背景に適用されるトロフィー
    [SerializeField]
    private Image imgRankIcon; // 順位に応じたトロフィーアイコン
    public Text txtRanking; // 順位
    public Text txtName; // 名前
    public Text txtLevel; // レベル
    public Text txtTrophy; // トロフィー数
    public Text txtAnnounce; // ランキングと一緒に表示する用のお知らせ

    [SerializeField]
    private Sprite[] spriteTrophys;

    [SerializeField]
    private Image imgMyBG;

    /// <summary>
	///		ランキング上位3のアイコンをセット
	/// </summary>
    public void InitTrophyIcon(int rank)
    {
        // Ranks 1 to 3 use spriteTrophys elements 0 to 2, so the array needs at least three
        // sprites. Any other rank, including 0 or a negative one, hides the rank icon instead.
        switch (rank)
        {
            // 1位
            case 1:
                imgRankIcon.sprite = spriteTrophys[0];
                break;
            // 2位
            case 2:
                imgRankIcon.sprite = spriteTrophys[1];
                break;
            // 3位
            case 3:
                imgRankIcon.sprite = spriteTrophys[2];
                break;
            default:
                imgRankIcon.gameObject.SetActive(false);
                break;
        }
    }

    public void SetMyScrollBG()
    {
        imgBG.gameObject.SetActive(false);
        imgMyBG.gameObject.SetActive(true);
    }
} 

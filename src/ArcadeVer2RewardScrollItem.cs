/*
 * Scroll list entry for a reward row that can show its reward as a grade or as a ranking reward.
 * InitGradeRewardItem sets the grade background sprite from the rank. For every rank except 11 it
 * shows a grade number; for rank 11 it shows the legend icon instead. InitRankItem hides all grade
 * visuals and centres the reward grid. Each entry should be set up through only one of these two
 * methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2RewardScrollItem : MonoBehaviour
{
    public Text txtCondition; //　得られる条件のテキスト

    public GameObject rewardCase; //　報酬を入れているケース (スクロールビュー) 

    [SerializeField]
    private NumberUI gradeNumber; // グレード数UI
    [SerializeField, Space(10f)]
    private Sprite[] spriteGradeIcon; //　報酬アイコン（アリーナグレード褒章）
    [SerializeField]
    private Sprite[] spriteRankIcon; //　報酬アイコン（ランキング達成報酬）
    [SerializeField, Space(10f)]
    private Image imgGradeBase; // グレード背景 
    [SerializeField]
    private Image imgGradeLegendIcon; // グレードアイコン (伝説のグレードのみ)
    [SerializeField]
    private GameObject imgGradeIcon; // グレードアイコン (伝説のグレード以外) 
    [SerializeField]
    private GameObject imgHideMask; // 隠れ判定

    /// <summary>
	/// グレードのアイテムを初期化する
	/// </summary>
	public void InitGradeRewardItem(int rank, bool check = false)
    {
        // 伝説以外のグレードの場合
        if (rank != 11)
        {
            // Both branches index spriteGradeIcon with rank - 1, so rank must be 1 to 11 and the
            // array needs eleven sprites. For example, rank 3 uses element 2.
            imgGradeBase.sprite = spriteGradeIcon[rank - 1];// グレード背景の画像を変更
            // For rank 3, ReturnRank gives 8, so gradeNumber shows 8.
            gradeNumber.Number = ReturnRank(rank); // グレード数を設定
            gradeNumber.gameObject.SetActive(true); // グレード数を有効化
            imgGradeLegendIcon.gameObject.SetActive(false); // 伝説のグレードアイコンを非有効化
        }
        else
        {
            imgGradeBase.sprite = spriteGradeIcon[rank - 1]; // グレード背景の画像を変更
            gradeNumber.gameObject.SetActive(false); // グレード数を非有効化
            imgGradeLegendIcon.gameObject.SetActive(true); // 伝説のグレードアイコンを有効化
        }

    }

    public void InitRankItem(int upper)
    {
        gradeNumber.gameObject.SetActive(false);
        imgGradeLegendIcon.gameObject.SetActive(false);
        imgGradeIcon.SetActive(false);
        // rewardCase must carry a GridLayoutGroup component. Setting MiddleCenter gathers the
        // reward children in the middle once the grade visuals are hidden.
        GridLayoutGroup grid = rewardCase.GetComponent<GridLayoutGroup>();
        grid.childAlignment = TextAnchor.MiddleCenter;
        imgGradeBase.gameObject.SetActive(false);
        Debug.Log(upper);
    }

    /// <summary>
	/// グレードランクの表示位置を指定する (0が一番右側から数えて0番目)
	/// </summary>
    private int ReturnRank(int rank)
    {
        // Maps rank r in 1 to 11 to 11 - r. Rank 11 gives 0 and rank 1 gives 10. Any other value
        // falls through to -1.
        switch(rank)
        {
            case 11: return 0; // 伝説
            case 10: return 1; // グランドマスター 
            case 9: return 2; // グランドスラム
            case 8: return 3; // ダイヤモンド  
            case 7: return 4; // プラチナ 
            case 6: return 5; // ゴールド
            case 5: return 6; // シルバー   
            case 4: return 7; // ブロンズ   
            case 3: return 8; // アイアン
            case 2: return 9; // ノービス 
            case 1: return 10; // ルーキー
        }
        return -1;
    }
}

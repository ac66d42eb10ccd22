/*
 * Shows one opponent entry with its number, name and win/lose icon, keeps the opponent data, and
 * raises Clicked with that data; only opponents with status 1 keep the button interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdventurerRivalPanel : MonoBehaviour
{
    // 対戦相手のステータス
    private const int StatusNone = 1;
    private const int StatusWin = 2;
    private const int StatusLose = 3;

    [SerializeField] private Button button;
    [SerializeField][Tooltip("番号のテキスト")] private Text numberText;
    [SerializeField][Tooltip("名前のテキスト")] private Text nameText;
    [SerializeField][Tooltip("勝敗の画像")] private Image resultImage;
    [Header("画像参照")]
    [SerializeField][Tooltip("勝利画像")] private Sprite winSprite;
    [SerializeField][Tooltip("敗北画像")] private Sprite loseSprite;

    /// <summary>
    /// クリックされた時に呼ばれるイベント
    /// </summary>
    public System.Action<MatchingListLEG1110> Clicked;

    // このオブジェクトが表す対戦相手情報
    private MatchingListLEG1110 rivalInfo;

    /// <summary>
    /// 対戦相手情報を初期化
    /// </summary>
    /// <param name="rival">対戦相手情報</param>
    public void Initialize(MatchingListLEG1110 rival)
    {
        // Status 1 leaves the button usable; a win (2), a loss (3) or any other value disables it.
        button.interactable = rival.battle_status == StatusNone;
        numberText.text = $"探索者:{rival.number}";
        nameText.text = rival.name;

        // A null sprite means no result yet, so the icon object is hidden instead of showing an
        // old sprite.
        var sprite = GetResultImage(rival.battle_status);
        if(sprite)
        {
            this.resultImage.gameObject.SetActive(true);
            this.resultImage.sprite = sprite;
        }
        else
        {
            this.resultImage.gameObject.SetActive(false);
        }

        this.rivalInfo = rival;
    }

    /// <summary>
    /// クリックされた時に呼ばれる
    /// </summary>
    public void OnClicked()
    {
        // Passes the data stored by the last Initialize, which is null if Initialize has not run.
        this.Clicked?.Invoke(rivalInfo);
    }

    /// <summary>
    /// 勝敗の画像を取得
    /// </summary>
    /// <param name="status">対戦相手のステータス</param>
    /// <returns></returns>
    private Sprite GetResultImage(int status)
    {
        switch (status)
        {
            // Unknown status values fall through to the same case as status 1 and return null, so
            // their icon is hidden.
            default:
            case StatusNone:
                return null;
            case StatusWin:
                return winSprite;
            case StatusLose:
                return loseSprite;
        }
    }
}

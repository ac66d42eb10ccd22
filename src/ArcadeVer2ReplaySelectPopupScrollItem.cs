using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row in the replay selection popup. Each player has a matching set of fields, so player 1 and
/// player 2 fields must be set as pairs.
/// </summary>
public class ArcadeVer2ReplaySelectPopupScrollItem : MonoBehaviour
{
    public Image imgBattleMode; //　バトルモード画像

    public Text txtBattleMode; //　バトルモードテキスト 

    public Text txtPlayer1Name; //　プレイヤー名①

    public Text txtPlayer2Name; //　プレイヤー名②

    public Button btnPlayer1Icon; //　プレイヤーアイコン①

    public Button btnPlayer2Icon; //　プレイヤーアイコン②

    public Image imgPlayer1Icon; //　プレイヤーアイコン①画像

    public Image imgPlayer2Icon; //　プレイヤーアイコン②画像

    public Image imgPlayer1WinBG; //　プレイヤー勝利表示背景①
    public Image imgPlayer2WinBG; //　プレイヤー勝利表示背景②

    public Text txtPlayer1Win; //　プレイヤー勝利テキスト①

    public Text txtPlayer2Win; //　プレイヤー勝利テキスト②

    public Text txtGuide; //　指導者テキスト

    public Text txtBattleDate; //　対戦日時

    public Text txtViewCount; //　見られた回数

    public Button btnGotoReplay; //　再生ボタン

    /// <summary>
    /// dataNumber and the two user codes are plain values kept on the row so a click handler can
    /// tell which replay and players it belongs to.
    /// </summary>
    public int dataNumber; //　データ番号

    public string userCodeHome; //　ユーザーコード（自分）

    public string userCodeEnemy; //　ユーザーコード（相手）

}

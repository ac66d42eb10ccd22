/*
 * A battle result screen derived from BattleResult that holds UI references for the point values,
 * the win count and the win and lose images. When the user moves on, it hides the result panel,
 * shows the reward confirmation panel and passes that panel's component the node data stored in
 * this screen.
 */
using UnityEngine.UI;
using UnityEngine;

public class ArcadeBattleResult : BattleResult
{
    public Text BattleType;              //タイプ名
    public Text GetPointValue;           //入手王権数
    public Text BeforePointValue;       //現在の王権数
    public Text AfterPointValue;        //王権後の数

    public GameObject Arcadebattleresult;   //報酬画面

    public GameObject Arcaderewardconfirmation;   //報酬確認画面

    public Text WinValue;                    //勝利数

    /// <summary>
    /// Node data that GotoRewardItemEvent hands to the ArcadeRewardConfirmation component.
    /// </summary>
    private NodeDataMBT1240 _NodeDataMBT1240;

    public GameObject NumberofConsecutiveWins;  //連勝カウント数

    public Image WinImage;  //勝ち画像
    public Image LostImage; //負け画像

    public void InitializeAcadeBattleResult(NodeDataMBT1240 nodedata1240)
    {
    }

    private void Start()
    {
    }

    private void Update()
    {

    }

    public void GotoRewardItemEvent()
    {
        Arcadebattleresult.SetActive(false);
        Arcaderewardconfirmation.SetActive(true);
        // The confirmation panel is activated before Initialize runs, so its component starts from
        // an active object.
        Arcaderewardconfirmation.GetComponent<ArcadeRewardConfirmation>().Initialize(_NodeDataMBT1240);

    }
}

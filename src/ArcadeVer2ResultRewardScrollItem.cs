using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row in the result reward list; reward children are placed under rewardCase.
/// </summary>
public class ArcadeVer2ResultRewardScrollItem : MonoBehaviour
{
    public Text txtRewardType; //　報酬タイプのテキスト (褒章分)
    public GameObject rewardCase; //　報酬を入れているケース (スクロールビュー) 
}

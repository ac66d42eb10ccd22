/*
 * Holds the icon, card parent object and count text for one result reward entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2ResultRewardScrollItemChild : MonoBehaviour
{
    public Image imgItemIcon; // 報酬アイテムのアイコン画像
    public GameObject cardObjectParent; // カード専用のオブジェクト (カード番号に応じてカードを表示させる)
    public Text txtCount; // 報酬アイテム数
}

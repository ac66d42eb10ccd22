/*
 * Holds the icon, check mark, card parent object and count text for one reward entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2RewardScrollItemChild : MonoBehaviour
{
    public Image imgItemIcon; // 報酬アイテムのアイコン画像
    public Image imgCheckIcon; // グレードランクが到達した際に到達済みであることを表示するチェックマーク
    public GameObject cardObjectParent; // カード専用のオブジェクト (カード番号に応じてカードを表示させる)
    public Text txtCount; // 報酬アイテム数
} 

/*
 * Scroll list entry that holds a message text, its button and a serial number.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2MessagePopupScrollItem : MonoBehaviour
{
    public Text txtMessage; //　メッセージ内容
    public Button btnMessage; //　メッセージ内容のボタン
    public int serialNumber; //　メッセージ番号
} 

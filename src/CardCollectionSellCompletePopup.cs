/*
 * Holds references to the texts and the OK button for a sell-completion popup and has no logic of
 * its own.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カードコレクションの売却完了ポップアップクラス
/// </summary>
public class CardCollectionSellCompletePopup : PopupBase
{
    [SerializeField] public Text txtGetGold;
    [SerializeField] public Text txtGetSoul;
    [SerializeField] public Text txtGetSuperEther;
    [SerializeField] public Text txtGetUltraEther;
    [SerializeField] public Button btnOk;

    public bool flagInit = false;
}

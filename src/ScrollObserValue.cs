/*
 * Sets a ScrollRect's starting vertical position from a Dropdown's selected index, once at Start.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ShopGemDisplay上でのScrollRectの制御を行う
/// </summary>
/// <remarks>
/// スクロールラインの追加DropdownのShopGemDisplayに指示を出す
/// スクロールラインの削除GemuButtonがShopGemDisplayに指示を出す。
/// スクロールラインの追加と削除が両方入り乱れると不具合が発生する。
/// ０番目以外スクロールの再開ができない
/// </remarks>
public class ScrollObserValue : MonoBehaviour {

[ SerializeField ] private ScrollRect scroll = null;//アイテム表示スクロールレクト

[SerializeField] private Dropdown dropdown = null;

/// <summary>
/// 縦のスクロールバーの値
/// </summary>
private float scrollValue;


    /// <summary>
    /// Reset runs in the editor and fills scroll from this object's own ScrollRect.
    /// </summary>
    private void Reset() {
        scroll = GetComponent<ScrollRect>();
    }
    
    private void Start(){
        //本来なら変数scrollValueの値は、0.0～1.0の範囲の値
        //scrollValueの値を0.0～1.0の範囲に変換
        double nowValue = dropdown.value / (dropdown.options.Count - 1d);
        scrollValue = 1.0f - (float) nowValue;
        scroll.verticalNormalizedPosition = scrollValue;
    }

    public void SetValue( float value ) {
    }

}

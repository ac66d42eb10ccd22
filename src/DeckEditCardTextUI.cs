/*
 * Shows a card's name and its effect-colored skill names as rich text, then sizes the text and its
 * background image to fit that text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カードの詳細情報表示のUI挙動を担当する。
/// </summary>
public class DeckEditCardTextUI : MonoBehaviour {
    [SerializeField] Image baseImage = default;
    [SerializeField] Text cardText = default;

    public void SetCard(CardStatus card) {
        string scardText = string.Empty;
        int effsize = card.skillList.Count;
        int cnt = 0;

        //とりあえずカード名のみを表示する
        scardText += string.Format("<color=#ffff88>{0}</color>", card.name);
        if (effsize > 0) scardText += System.Environment.NewLine;
        //カードにあるスキルを提示する
        foreach (var eff in card.skillList) {
            // Skill names are separated by single spaces, with none after the last.
            scardText += string.Format("<color=#{0}>{1}</color>", Skill.GetColorCode(eff.effect), eff.name);
            ++cnt;
            if (cnt < effsize) scardText += " ";
        }

        //あらためてカードサイズを求める。
        //もともとの説明用レイアウトに基づいてサイズをあらためて計算する。
        cardText.rectTransform.sizeDelta = transform.GetComponent<RectTransform>().sizeDelta;
        cardText.text = scardText;
        float mergineach = cardText.fontSize * 0.5f;
        float height = cardText.preferredHeight;
        float width = cardText.preferredWidth;
        cardText.rectTransform.sizeDelta = new Vector2(width+1, height+1);
        // The background is larger by half the font size, for example 10 units at font size 20.
        baseImage.rectTransform.sizeDelta = new Vector2(width+mergineach, height+mergineach);
    }
}

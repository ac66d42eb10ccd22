/*
 * Supplies candidate player names: each read loads the names text resource and splits it on
 * newline, and if loading or reading throws, the built-in list is returned instead.
 */
using UnityEngine;

public static class DefaultNames
{
    public static string[] Values
    {
        get
        {
            try
            {
                var asset = Resources.Load<TextAsset>("names");
                string[] lines = asset.text.Split('\n');
                Resources.UnloadUnusedAssets();
                // Split always returns at least one element, so once the text is read this check
                // passes; an empty file gives one empty name.
                if (lines != null && lines.Length > 0)
                {
                    return lines;
                }
            }
            catch
            {
            }
            return new string[] {
                "アデール", "イワン", "ウルク", "エヴァー", "オリオン",
                "カッツェ", "キング", "ケヴィン", "コープス",
                "サンダー", "シャロン", "スキッパー", "セティア", "ソルダート",
                "タックル", "チャベス", "ツヴァイ", "テキサス", "トールキン",
                "ナターシャ", "ニモ", "ヌルハチ", "ネイト", "ノエル",
                "ハルバード", "ヒッグス", "ファリス", "ベガ", "ホークアイ",
                "マルス", "ミゲル", "ムームー", "メルクリウス", "モーガン",
                "ヤスミン", "ユーリヒ", "ヨハン",
                "ライアン", "リュート", "ルートヴィヒ", "レイヴァン", "ローラ",
                "ワンダー"
            };
        }
    }
}

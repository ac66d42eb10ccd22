/*
 * Extension methods on string. The colour helpers wrap text in a rich-text color tag through
 * Coloring, and the other two helpers trim a suffix or strip surrogate characters.
 */
using System.Text;

/// <summary>
/// 文字列をリッチテキストの色タグで囲む拡張
/// </summary>
public static class StringExtensions
{
	public static string Red(this string self) { return self.Coloring("red"); }
	public static string Yellow(this string self) { return self.Coloring("yellow"); }
	public static string White(this string self) { return self.Coloring("white"); }
	public static string Green(this string self) { return self.Coloring("green"); }
	public static string Blue(this string self) { return self.Coloring("blue"); }
	public static string Orange(this string self) { return self.Coloring("orange"); }
	public static string Pink(this string self) { return self.Coloring("#FF88CCFF"); }
	public static string Gray(this string self) { return self.Coloring("grey"); }
	public static string Bluegreen(this string self) { return self.Coloring("#0D9488FF"); }

	public static string Coloring(this string self, string colorCode)
	{
		// For example, "Hi".Red() gives "<color=red>Hi</color>". colorCode is inserted as given,
		// either a colour name or a #RRGGBBAA hex value.
		return string.Format("<color={0}>{1}</color>", colorCode, self);
	}

	// 末尾の文字列を1つ取り除く
	public static string RemoveAtLast(this string self, string suffix)
	{
		// Removes one occurrence only: "a.txt.txt".RemoveAtLast(".txt") gives "a.txt".
		return self.EndsWith(suffix) ? self.Substring(0, self.Length - suffix.Length) : self;
	}

	// サロゲートペア(絵文字など)を取り除く
	public static string StripSurrogate(this string self)
	{
		var builder = new StringBuilder(self.Length);
		// Drops both halves of every surrogate pair as well as any lone surrogate. Symbols inside
		// the Basic Multilingual Plane stay.
		foreach (char c in self)
		{
			if (!char.IsSurrogate(c))
			{
				builder.Append(c);
			}
		}
		return builder.ToString();
	}
}

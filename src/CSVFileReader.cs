/*
 * Splits CSV text into fields in two styles. In the first, CSVDataSpriter peels one field off the
 * front of a line into a ref parameter and returns the rest, and CSVDataSpriterFinally takes the
 * last field; these are meant to be called in sequence. In the second, a single-pass splitter
 * returns every field of a line as an array, tracking quotes, unescaping doubled quotes and
 * optionally turning "#n" markers into newlines.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CSVFileReader
{
	/// <summary>
	/// Takes the text up to the first comma as the field and returns what follows it, so "ab,cd"
	/// gives "ab" and returns "cd". If that text contains a quote, the field runs instead from the
	/// second character to the first quote-comma pair: "\"a,b\",c" gives "a,b" and returns "c".
	/// With no comma at all, the whole text becomes the field and is also returned unchanged.
	/// </summary>
	public string CSVDataSpriter(string originalString, ref string spritString)
	{
		int topWord = originalString.IndexOf(",");
		string word = string.Empty;

		if (topWord == -1)
		{
			word = originalString;
		}
		else
		{
			word = originalString.Substring(0, topWord);
		}

		int dicatior = word.IndexOf("\"");

		if (dicatior >= 0)
		{
			topWord = originalString.IndexOf("\",");
			word = originalString.Substring(1, topWord - 1);
			spritString = word;

			return originalString.Substring(topWord + 2);
		}

		spritString = word;

		return originalString.Substring(topWord + 1);
	}

	/// <summary>
	/// Handles the last field of a line. If it contains a quote, the text between the first
	/// character and the last quote is taken, so "\"x\"" gives x; otherwise the text is used as is.
	/// </summary>
	public void CSVDataSpriterFinally(string originalString, ref string spritString)
	{
		string word = originalString;

		int dicatior = word.IndexOf("\"");

		if (dicatior >= 0)
		{
			int topWord = originalString.LastIndexOf("\"");
			spritString = originalString.Substring(1, topWord - 1);
		}
		else
		{
			spritString = word;
		}
	}

	/// <summary>
	/// Walks the line once and cuts a field at each comma outside quotes. A field opened by a quote
	/// starts after that quote, and a quote just before the cutting comma is left out of the
	/// field's length.
	/// </summary>
	public string[] CSVDataSpriter(string lnString, bool lineConvert = true)
	{
		// コンマ

		List<string> returnData = new List<string>();

		// 文字列数
		int nStartPos = 0;
		int nLength = 0;

		// ダブルコーテション内かどうか
		bool inDoubleQuotation = false;
		// ダブルコーテーション重複
		bool isDoubleQuotation2 = false;

		// An empty line skips the scan and yields an empty array.
		if (lnString.Length > 0)
		{
			int nLnLength = lnString.Length;

			for (int i = 0; i < nLnLength; i++)
			{
				char ch = lnString[i];

				if (ch == '\"')
				{
					//ダブルコーテーション重複
					if (i + 1 < nLnLength && lnString[i + 1] == '\"')
					{
						isDoubleQuotation2 = true;

						//３重はカンマ要素の文字になる
						if (!inDoubleQuotation && i + 2 < nLnLength && lnString[i + 2] == '\"')
						{
							//カンマ要素のダブルコーテーションフラグ
							inDoubleQuotation = true;
							//文字列スタート位置を更新
							nStartPos = i + 1;
							//ここはスルーする
							i++;
						}

						i++;
					}
					//通常のダブルコーテーション内
					else if (!inDoubleQuotation)
					{
						//カンマ要素のダブルコーテーションフラグ
						inDoubleQuotation = true;
						//文字列スタート位置を更新
						nStartPos = i + 1;
					}
					//ダブルコーテーション解除
					else if (inDoubleQuotation)
					{
						inDoubleQuotation = false;
					}
				}
				//カンマ判定要素かつ通常のダブルコーテション内でない場合
				else if (ch == ',' && !inDoubleQuotation)
				{
					//末尾であればー１
					if (i > 0 && lnString[i - 1] == '\"')
					{
						nLength = i - nStartPos - 1;
					}
					else
					{
						nLength = i - nStartPos;
					}

					if (isDoubleQuotation2)
					{
						returnData.Add (lnString.Substring (nStartPos, nLength).Replace ("\"\"", "\""));
					}
					else
					{
						returnData.Add(lnString.Substring(nStartPos, nLength));
					}

					//次の要素のスタート位置に更新
					nStartPos = i + 1;
					nLength = nStartPos;

					//フラグ初期化
					inDoubleQuotation = false;
					// The doubled-quote flag applies to one field only, so clearing it keeps the
					// next field from being unescaped unless that field has its own pair.
					isDoubleQuotation2 = false;
				}
			}

			// Text after the last comma becomes the final field. A trailing comma adds nothing, so
			// "a," yields one field.
			if (nStartPos < nLnLength)
			{
				//末尾であればー１
				if (nLnLength > 0 && lnString[nLnLength - 1] == '\"')
				{
					nLength = nLnLength - nStartPos - 1;
				}
				else
				{
					nLength = nLnLength - nStartPos;
				}

				if (isDoubleQuotation2)
				{
					returnData.Add (lnString.Substring (nStartPos, nLength).Replace ("\"\"", "\""));
				}
				else
				{
					returnData.Add (lnString.Substring (nStartPos, nLength));
				}
			}
		}

		//改行コンバート時
		if (lineConvert)
		{
			//改行対応
			string[] ret = new string[returnData.Count];

			for (int i = 0; i < returnData.Count; i++)
			{
				// The two characters #n become a real newline, so "a#nb" turns into two lines.
				ret[i] = returnData[i].Replace("#n", "\n");
			}

			return ret;
		}

		//それ以外
		return returnData.ToArray();
	}
}

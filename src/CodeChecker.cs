/*
 * Guesses the text encoding of a byte array through a chain of checks, returning the first match
 * or null. Certain control bytes lead to UTF-16LE or null. Data with no 0x1B byte and no byte of
 * 0x80 or above is ASCII. ISO-2022-JP escape sequences are tried next. Otherwise, byte patterns
 * for Shift_JIS, EUC-JP and UTF-8 are counted, and the one with a strictly highest count wins.
 */
using System.Text;

public class CodeChecker
{
	public Encoding GetCode(byte[] bytes)
	{
		int len = bytes.Length;
		byte b1, b2, b3, b4;

		// UTF-16と誤認されないように
		bool b16no = false;

		for (int i = 0; i < len; i++)
		{
			b1 = bytes[i];
			// Seeing any of these bytes rules out every later check. The result is UTF-16LE if
			// some 0x00 is followed by a byte up to 0x7F, and null otherwise.
			if (b1 <= 0x06 || b1 == 0x7F || b1 == 0xFF)
			{
				//UTF16 BE か LEにちがいない
				b16no = true;
				if (b1 == 0x00 && i < len - 1 && bytes[i + 1] <= 0x7F)
				{
					return Encoding.Unicode;   //UTF16LE
				}
			}
		}

		if (b16no)
		{
			return null;
		}

		bool b1no = true;

		for (int i = 0; i < len; i++)
		{
			b1 = bytes[i];

			if (b1 == 0x1B || 0x80 <= b1)
			{
				b1no = false;
				break;
			}
		}

		if (b1no)
		{
			//ASCII
			return Encoding.ASCII;
		}

		// The loop stops at len - 2 so that b3 is always in range; the four- and six-byte
		// sequences check the remaining length before reading further.
		for (int i = 0; i < len - 2; i++)
		{
			b1 = bytes[i];
			b2 = bytes[i + 1];
			b3 = bytes[i + 2];

			if (b1 == 0x1B)
			{
				if (b2 == (byte)'$' && b3 == (byte)'@')
				{
					return Encoding.GetEncoding(50220);	// ISO-2022-JP
				}
				if (b2 == (byte)'$' && b3 == (byte)'B')
				{
					return Encoding.GetEncoding(50220);	// ISO-2022-JP
				}
				if (b2 == (byte)'(')
				{
					if (b3 == (byte)'B' || b3 == (byte)'J')
					{
						return Encoding.GetEncoding(50220);	// ISO-2022-JP
					}
				}
				if (b2 == (byte)'(' && b3 == (byte)'I')
				{
					return Encoding.GetEncoding(50220);	// ISO-2022-JP
				}
				if (i < len - 3)
				{
					b4 = bytes[i + 3];
					if (b2 == (byte)'$' && b3 == (byte)'(' && b4 == (byte)'D')
					{
						return Encoding.GetEncoding(50220);	// ISO-2022-JP
					}
					if (i < len - 5 &&
						b2 == (byte)'&' && b3 == (byte)'@' && b4 == 0x1B &&
						bytes[i + 4] == (byte)'$' && bytes[i + 5] == (byte)'B')
					{
						return Encoding.GetEncoding(50220);	// ISO-2022-JP
					}
				}
			}
		}

		// 次にShift_JISっぽさ

		int sjis = 0;
		int euc = 0;
		int utf8 = 0;

		// Each counting loop jumps past the bytes of a matched sequence so they are not counted
		// twice. For example, 0x82 0xA0 adds 2 to sjis and moves past both bytes.
		for (int i = 0; i < len - 1; i++)
		{
			b1 = bytes[i];
			b2 = bytes[i + 1];

			if (((0x81 <= b1 && b1 <= 0x9F) || (0xE0 <= b1 && b1 <= 0xFC)) &&
				((0x40 <= b2 && b2 <= 0x7E) || (0x80 <= b2 && b2 <= 0xFC)))
			{
				// catch valid sjis
				sjis += 2;
				i++;
			}
		}
		for (int i = 0; i < len - 1; i++)
		{
			b1 = bytes[i];
			b2 = bytes[i + 1];

			if (((0xA1 <= b1 && b1 <= 0xFE) && (0xA1 <= b2 && b2 <= 0xFE)) ||
				(b1 == 0x8E && (0xA1 <= b2 && b2 <= 0xDF)))
			{
				euc += 2;
				i++;
			}
			else if (i < len - 2)
			{
				b3 = bytes[i + 2];

				if (b1 == 0x8F && (0xA1 <= b2 && b2 <= 0xFE) && (0xA1 <= b3 && b3 <= 0xFE))
				{
					euc += 3;
					i += 2;
				}
			}
		}
		for (int i = 0; i < len - 1; i++)
		{
			b1 = bytes[i];
			b2 = bytes[i + 1];

			if ((0xC0 <= b1 && b1 <= 0xDF) && (0x80 <= b2 && b2 <= 0xBF))
			{
				utf8 += 2;
				i++;
			}
			else if (i < len - 2)
			{
				b3 = bytes[i + 2];

				if ((0xE0 <= b1 && b1 <= 0xEF) && (0x80 <= b2 && b2 <= 0xBF) && (0x80 <= b3 && b3 <= 0xBF))
				{
					utf8 += 3;
					i += 2;
				}
			}
		}

		// Ties return null. With sjis and utf8 both at 6 and euc at 0, none of the strict
		// comparisons holds.
		if (euc > sjis && euc > utf8)
		{
			return Encoding.GetEncoding(51932); //EUC
		}
		if (sjis > euc && sjis > utf8)
		{
			return Encoding.GetEncoding(932);	//Shift_JIS
		}
		if (utf8 > euc && utf8 > sjis)
		{
			return Encoding.UTF8;
		}

		return null;
	}
}

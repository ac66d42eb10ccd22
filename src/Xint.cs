/*
 * Stores a 32-bit int masked inside a 20-byte buffer of random bytes and recovers it on read. The
 * setter fills the buffer randomly, then writes each of the four value bytes twice, XORed with two
 * different three-byte key sets, into separate value and check slots. The getter undoes the first
 * masking, and IsError undoes the second and compares the two results.
 */
using System;

public class Xint {
	/// <summary>
	/// Interleaves key, masked-value and masked-check bytes at the positions below, and is replaced
	/// whole on every set.
	/// </summary>
	private byte[] bytes;
	private const int INDEX_KEY_7 = 0;
	private const int INDEX_KEY_11 = 1;
	private const int INDEX_VALUE_1 = 2;
	private const int INDEX_KEY_4 = 3;
	private const int INDEX_KEY_9 = 4;
	private const int INDEX_SUM_3 = 5;
	private const int INDEX_KEY_0 = 6;
	private const int INDEX_KEY_5 = 7;
	private const int INDEX_VALUE_3 = 8;
	private const int INDEX_KEY_6 = 9;
	private const int INDEX_SUM_2 = 10;
	private const int INDEX_KEY_10 = 11;
	private const int INDEX_KEY_2 = 12;
	private const int INDEX_VALUE_2 = 13;
	private const int INDEX_SUM_1 = 14;
	private const int INDEX_KEY_3 = 15;
	private const int INDEX_SUM_0 = 16;
	private const int INDEX_VALUE_0 = 17;
	private const int INDEX_KEY_1 = 18;
	private const int INDEX_KEY_8 = 19;
	/// <summary>
	/// INDEX_MAX is the buffer length, one past the highest slot.
	/// </summary>
	private const int INDEX_MAX = 20;
	public Xint (int i) {
		this.Value = i;
	}

	/// <summary>
	/// Returns true when the check copy decoded here differs from Value. XOR with the same keys
	/// undoes itself, so an unchanged buffer decodes both copies to the same int.
	/// </summary>
	public bool IsError () {
		byte[] i = new byte[4];
		i [0] = (byte)((int)(this.bytes [INDEX_SUM_0] ^ this.bytes [INDEX_KEY_4] ^ this.bytes [INDEX_KEY_8] ^ this.bytes [INDEX_KEY_3]) & 255);
		i [1] = (byte)((int)(this.bytes [INDEX_SUM_1] ^ this.bytes [INDEX_KEY_5] ^ this.bytes [INDEX_KEY_9] ^ this.bytes [INDEX_KEY_7]) & 255);
		i [2] = (byte)((int)(this.bytes [INDEX_SUM_2] ^ this.bytes [INDEX_KEY_6] ^ this.bytes [INDEX_KEY_10] ^ this.bytes [INDEX_KEY_4]) & 255);
		i [3] = (byte)((int)(this.bytes [INDEX_SUM_3] ^ this.bytes [INDEX_KEY_7] ^ this.bytes [INDEX_KEY_11] ^ this.bytes [INDEX_KEY_6]) & 255);
		// Both arrays use BitConverter's host byte order, which matches GetBytes in the setter.
		return this.Value != BitConverter.ToInt32 (i, 0);
	}

	public int Value{
		get{
			byte[] value = new byte[4];
			value [0] = (byte)((int)(this.bytes [INDEX_VALUE_0] ^ this.bytes [INDEX_KEY_0] ^ this.bytes [INDEX_KEY_7] ^ this.bytes [INDEX_KEY_6]) & 255);
			value [1] = (byte)((int)(this.bytes [INDEX_VALUE_1] ^ this.bytes [INDEX_KEY_1] ^ this.bytes [INDEX_KEY_10] ^ this.bytes [INDEX_KEY_11]) & 255);
			value [2] = (byte)((int)(this.bytes [INDEX_VALUE_2] ^ this.bytes [INDEX_KEY_2] ^ this.bytes [INDEX_KEY_8] ^ this.bytes [INDEX_KEY_1]) & 255);
			value [3] = (byte)((int)(this.bytes [INDEX_VALUE_3] ^ this.bytes [INDEX_KEY_3] ^ this.bytes [INDEX_KEY_1] ^ this.bytes [INDEX_KEY_11]) & 255);
			return BitConverter.ToInt32 (value, 0);
		}
		set{ 
			var v = BitConverter.GetBytes (value);
			this.bytes = new byte[INDEX_MAX];
			// Fresh random keys on each set mean the same int is stored as different bytes each
			// time.
			var rand = new Random ();
			rand.NextBytes (this.bytes);
			// Key slots are never overwritten, only value and check slots. For example, v[0]=5
			// with keys XORing to 7 stores 2, and the getter computes 2^7=5.
			this.bytes [INDEX_VALUE_0] = (byte)(v [0] ^ this.bytes [INDEX_KEY_0] ^ this.bytes [INDEX_KEY_7] ^ this.bytes [INDEX_KEY_6]);
			this.bytes [INDEX_VALUE_1] = (byte)(v [1] ^ this.bytes [INDEX_KEY_1] ^ this.bytes [INDEX_KEY_10] ^ this.bytes [INDEX_KEY_11]);
			this.bytes [INDEX_VALUE_2] = (byte)(v [2] ^ this.bytes [INDEX_KEY_2] ^ this.bytes [INDEX_KEY_8] ^ this.bytes [INDEX_KEY_1]);
			this.bytes [INDEX_VALUE_3] = (byte)(v [3] ^ this.bytes [INDEX_KEY_3] ^ this.bytes [INDEX_KEY_1] ^ this.bytes [INDEX_KEY_11]);
			this.bytes [INDEX_SUM_0] = (byte)(v [0] ^ this.bytes [INDEX_KEY_4] ^ this.bytes [INDEX_KEY_8] ^ this.bytes [INDEX_KEY_3]);
			this.bytes [INDEX_SUM_1] = (byte)(v [1] ^ this.bytes [INDEX_KEY_5] ^ this.bytes [INDEX_KEY_9] ^ this.bytes [INDEX_KEY_7]);
			this.bytes [INDEX_SUM_2] = (byte)(v [2] ^ this.bytes [INDEX_KEY_6] ^ this.bytes [INDEX_KEY_10] ^ this.bytes [INDEX_KEY_4]);
			this.bytes [INDEX_SUM_3] = (byte)(v [3] ^ this.bytes [INDEX_KEY_7] ^ this.bytes [INDEX_KEY_11] ^ this.bytes [INDEX_KEY_6]);
		}
	}
}

// Stand-in for Unity's asset types: UnityEngine.Sprite, Texture, Texture2D, RenderTexture, Material, Shader, AudioClip, TextAsset, ScriptableObject. Blank assets that keep their name and settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// These assets are blank. Textures default to 64 by 64. LoadImage reads only a PNG's width and
	/// height. EncodeToPNG writes an all-black RGB PNG of the texture's size. Material keeps the
	/// floats and colors set on it.
	/// </summary>
	public sealed class Sprite : Object
	{
		internal Sprite()
		{
		}

		// A blank sprite of 100 x 100 pixels at 100 pixels per unit.
		public Bounds bounds
		{
			get { return new Bounds(Vector3.zero, new Vector3(1, 1, 0)); }
		}
	}

	public class Texture : Object
	{
		protected Texture()
		{
			width = 64;
			height = 64;
		}

		public FilterMode filterMode { get; set; }

		public TextureWrapMode wrapMode { get; set; }

		public virtual int width { get; set; }

		public virtual int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		internal Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		// Reads the size from a PNG header; the pixels are not kept.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
			{
				return false;
			}
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}

		/// <summary>
		/// This stub does nothing here. In Unity this call copies pixels from the active render
		/// target into the texture. As a result, EncodeToPNG still gives black.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}

		// A black PNG of the texture's size: nothing is drawn here.
		public byte[] EncodeToPNG()
		{
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
			MemoryStream header = new MemoryStream();
			WriteInt(header, width);
			WriteInt(header, height);
			header.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
			Chunk(png, "IHDR", header.ToArray());
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				byte[] row = new byte[1 + width * 3];
				for (int y = 0; y < height; y++)
				{
					z.Write(row, 0, row.Length);
				}
			}
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteInt(Stream s, int v)
		{
			s.WriteByte((byte)(v >> 24));
			s.WriteByte((byte)(v >> 16));
			s.WriteByte((byte)(v >> 8));
			s.WriteByte((byte)v);
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			WriteInt(s, data.Length);
			byte[] typeBytes = Encoding.ASCII.GetBytes(type);
			s.Write(typeBytes, 0, 4);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte[] part in new[] { typeBytes, data })
			{
				foreach (byte b in part)
				{
					crc ^= b;
					for (int k = 0; k < 8; k++)
					{
						crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
					}
				}
			}
			WriteInt(s, (int)~crc);
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		public static RenderTexture active { get; set; }
	}

	public sealed class Shader : Object
	{
		internal Shader()
		{
		}

		/// <summary>
		/// This stub always makes a new shader with the given name. Unity gives null for a shader
		/// it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		internal Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader == null ? "" : shader.name;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			floats = new Dictionary<string, float>(source.floats);
			colors = new Dictionary<string, Color>(source.colors);
		}

		internal Shader shader { get; set; }

		public void SetFloat(string name, float value)
		{
			floats[name] = value;
		}

		internal float GetFloat(string name)
		{
			float value;
			return floats.TryGetValue(name, out value) ? value : 0f;
		}

		public void SetColor(string name, Color value)
		{
			colors[name] = value;
		}

		internal Color GetColor(string name)
		{
			Color value;
			return colors.TryGetValue(name, out value) ? value : Color.clear;
		}
	}

	public sealed class AudioClip : Object
	{
		internal AudioClip()
		{
		}

		// A blank clip: no samples.
		public float length
		{
			get { return 0f; }
		}
	}

	public class TextAsset : Object
	{
		internal byte[] data = new byte[0];

		internal TextAsset()
		{
		}

		public string text
		{
			get
			{
				int bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, bom, data.Length - bom);
			}
		}

		public byte[] bytes
		{
			get { return data; }
		}
	}

	public class ScriptableObject : Object
	{
	}
}

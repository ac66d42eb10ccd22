// Stand-in for Unity's UnityEngine.UI.Text: the string shown and its size; the preferred size is estimated from the text, no font is laid out.
using System;

namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		string shown = "";

		public Text()
		{
			fontSize = 14;
			lineSpacing = 1f;
		}

		public virtual string text
		{
			get { return shown; }
			set { shown = value ?? ""; }
		}

		public int fontSize { get; set; }

		public float lineSpacing { get; set; }

		// One character is fontSize wide, one line fontSize * lineSpacing high; no wrapping.
		public float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in Lines())
				{
					longest = Math.Max(longest, line.Length);
				}
				return longest * fontSize;
			}
		}

		public float preferredHeight
		{
			get { return shown.Length == 0 ? 0f : Lines().Length * fontSize * lineSpacing; }
		}

		string[] Lines()
		{
			return shown.Split('\n');
		}
	}
}

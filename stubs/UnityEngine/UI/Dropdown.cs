// Stand-in for Unity's UnityEngine.UI.Dropdown: the chosen index, the options and the caption Text showing the choice.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
		}

		[SerializeField]
		Text m_CaptionText;
		List<OptionData> optionList = new List<OptionData>();

		public int value { get; set; }

		public List<OptionData> options
		{
			get { return optionList; }
			set { optionList = value; }
		}

		public Text captionText
		{
			get { return m_CaptionText; }
			set { m_CaptionText = value; }
		}
	}
}

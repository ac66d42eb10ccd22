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
			public OptionData()
			{
			}

			public OptionData(string text)
			{
				this.text = text;
			}

			public string text { get; set; }
		}

		[SerializeField]
		Text m_CaptionText;
		List<OptionData> optionList = new List<OptionData>();

		int m_Value;

		/// <summary>
		/// Choosing an option shows its text in the caption, as Unity's does.
		/// </summary>
		public int value
		{
			get { return m_Value; }
			set
			{
				m_Value = value;
				RefreshShownValue();
			}
		}

		public void RefreshShownValue()
		{
			if (m_CaptionText != null && m_Value >= 0 && m_Value < optionList.Count)
			{
				m_CaptionText.text = optionList[m_Value].text;
			}
		}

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

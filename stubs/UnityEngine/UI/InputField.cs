// Stand-in for Unity's UnityEngine.UI.InputField: the text typed, with onValueChanged raised when it changes; onEndEdit is raised by whoever ends the edit.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		string typed = "";
		OnChangeEvent changed = new OnChangeEvent();
		SubmitEvent endEdit = new SubmitEvent();

		public string text
		{
			get { return typed; }
			set
			{
				string next = value ?? "";
				if (typed == next)
				{
					return;
				}
				typed = next;
				if (textComponent != null)
				{
					textComponent.text = typed;
				}
				onValueChanged.Invoke(typed);
			}
		}

		/// <summary>The Text that shows what is typed.</summary>
		public Text textComponent { get; set; }

		public OnChangeEvent onValueChanged
		{
			get { return changed; }
			set { changed = value; }
		}

		public SubmitEvent onEndEdit
		{
			get { return endEdit; }
			set { endEdit = value; }
		}
	}
}

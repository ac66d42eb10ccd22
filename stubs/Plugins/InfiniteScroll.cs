// Stand-in for the InfiniteScroll uGUI add-on (the project's modified copy): lays out recycled item copies on its content and reports which item shows which index.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InfiniteScroll : UIBehaviour
{
	public enum Direction
	{
		Vertical,
		Horizontal
	}

	[Serializable]
	public class OnItemPositionChange : UnityEvent<int, GameObject>
	{
	}

	/// <summary>
	/// Used when the item template has no size along the direction.
	/// </summary>
	const float DefaultItemScale = 100f;

	[SerializeField]
	RectTransform itemPrefab = null;

	public Direction direction = Direction.Vertical;

	public OnItemPositionChange onUpdateItem = new OnItemPositionChange();

	/// <summary>
	/// The live items, in order along the direction.
	/// </summary>
	public LinkedList<RectTransform> itemList = new LinkedList<RectTransform>();

	// Index shown by the first item of itemList.
	int firstIndex;

	public float itemScale
	{
		get
		{
			if (itemPrefab != null)
			{
				float size = direction == Direction.Vertical ? itemPrefab.sizeDelta.y : itemPrefab.sizeDelta.x;
				if (size > 0)
				{
					return size;
				}
			}
			return DefaultItemScale;
		}
	}

	/// <summary>
	/// The ScrollRect that moves this content: on a parent.
	/// </summary>
	public ScrollRect pscrollRect
	{
		get
		{
			ScrollRect rect = GetComponentInParent<ScrollRect>();
			if (rect == null && transform.parent != null)
			{
				rect = transform.parent.GetComponent<ScrollRect>();
			}
			return rect;
		}
	}

	/// <summary>
	/// Replaces the items with count copies of the item template, each handed to the setups on this
	/// object (IInfiniteScrollSetup.OnUpdateItem) as it is made, lets the setups register their
	/// listeners (OnPostSetupItems), then reports indexes 0 to count-1. The listeners of an earlier Init are dropped first, so each setup listens once.
	/// </summary>
	public void Init(int count)
	{
		ClearItems();
		firstIndex = 0;
		for (int i = 0; i < count; i++)
		{
			RectTransform item = CreateItem();
			if (item == null)
			{
				break;
			}
			itemList.AddLast(item);
			Place(item, i);
			foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
			{
				Type setup = behaviour.GetType().GetInterface("IInfiniteScrollSetup");
				if (setup != null)
				{
					Call(setup.GetMethod("OnUpdateItem"), behaviour, i, item.gameObject);
				}
			}
		}
		onUpdateItem.RemoveAllListeners();
		foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
		{
			Type setup = behaviour.GetType().GetInterface("IInfiniteScrollSetup");
			if (setup != null)
			{
				Call(setup.GetMethod("OnPostSetupItems"), behaviour);
			}
		}
		int index = 0;
		foreach (RectTransform item in new List<RectTransform>(itemList))
		{
			onUpdateItem.Invoke(index++, item.gameObject);
		}
	}

	public void ClearItems()
	{
		foreach (RectTransform item in itemList)
		{
			if (item != null)
			{
				Destroy(item.gameObject);
			}
		}
		itemList.Clear();
	}

	/// <summary>
	/// Moves the items that left the view to the other end as the content scrolls, and reports
	/// their new index.
	/// </summary>
	void Update()
	{
		if (itemList.Count == 0)
		{
			return;
		}
		float scale = itemScale;
		int target = (int)Math.Floor(ContentPosition() / scale);
		if (Math.Abs(target - firstIndex) >= itemList.Count)
		{
			firstIndex = target;
			int index = target;
			foreach (RectTransform item in new List<RectTransform>(itemList))
			{
				Place(item, index);
				onUpdateItem.Invoke(index++, item.gameObject);
			}
			return;
		}
		while (firstIndex < target)
		{
			RectTransform item = itemList.First.Value;
			itemList.RemoveFirst();
			itemList.AddLast(item);
			int index = firstIndex + itemList.Count;
			firstIndex++;
			Place(item, index);
			onUpdateItem.Invoke(index, item.gameObject);
		}
		while (firstIndex > target)
		{
			RectTransform item = itemList.Last.Value;
			itemList.RemoveLast();
			itemList.AddFirst(item);
			firstIndex--;
			Place(item, firstIndex);
			onUpdateItem.Invoke(firstIndex, item.gameObject);
		}
	}

	RectTransform CreateItem()
	{
		if (itemPrefab == null)
		{
			Debug.LogWarning("InfiniteScroll " + name + ": no item template");
			return null;
		}
		RectTransform item = Instantiate(itemPrefab, transform, false);
		item.gameObject.SetActive(true);
		return item;
	}

	// How far the content has scrolled forward along the direction.
	float ContentPosition()
	{
		RectTransform content = GetComponent<RectTransform>();
		if (content == null)
		{
			return 0f;
		}
		return direction == Direction.Vertical ? content.anchoredPosition.y : -content.anchoredPosition.x;
	}

	void Place(RectTransform item, int index)
	{
		float offset = itemScale * index;
		item.anchoredPosition = direction == Direction.Vertical ? new Vector2(0f, -offset) : new Vector2(offset, 0f);
	}

	static void Call(MethodInfo method, object target, params object[] args)
	{
		try
		{
			method.Invoke(target, args);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}
}

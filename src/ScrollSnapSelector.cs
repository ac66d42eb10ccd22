using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pages a horizontal ScrollRect: hIndex is the page shown. Setting forcePositionUpdate moves the
/// scroll to hIndex; otherwise hIndex follows the scroll position, snapped to the nearest page.
/// </summary>
public class ScrollSnapSelector : MonoBehaviour
{
	public int HorizontalPages = 1;

	public int hIndex;

	public bool forcePositionUpdate;

	private ScrollRect scrollRect;

	void Awake()
	{
		scrollRect = GetComponent<ScrollRect>();
	}

	void LateUpdate()
	{
		int last = Mathf.Max(HorizontalPages - 1, 0);
		if (forcePositionUpdate)
		{
			forcePositionUpdate = false;
			hIndex = Mathf.Min(Mathf.Max(hIndex, 0), last);
			scrollRect.horizontalNormalizedPosition = (last == 0) ? 0f : (float)hIndex / last;
		}
		else
		{
			hIndex = Mathf.Min(Mathf.Max(Mathf.RoundToInt(scrollRect.horizontalNormalizedPosition * last), 0), last);
		}
	}
}

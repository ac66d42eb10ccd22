/*
 * Runs a looping, auto-advancing banner carousel on an InfiniteScroll. Initialize stores the data
 * as objects plus a URL selector, sizes the view three items wide and starts the scroll. Each
 * recycled item then arrives via OnUpdateItem, which maps its index onto the data, loads its image
 * and wires its click to BannerClicked. Update advances one page after AutoScrollInterval seconds
 * without scrolling, and scales and darkens each item by its distance from the centre. bannerUrls
 * remembers the latest URL requested for each item, so a late download cannot overwrite a newer
 * one.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System;
using System.Linq;

public class RotationBanner : MonoBehaviour
{
	private UnityEngine.Vector2 itemSize;

	[SerializeField]
	private FixedScrollRect2 scrollRect;
	[SerializeField]
	private InfiniteScroll infiniteScroll;
	[SerializeField]
	private RotationBannerInfiniteScrollSetup rotationBannerInfiniteScrollSetup;
	[SerializeField]
	private LayoutElement itemPrototype;
	[SerializeField]
	private RectTransform buttons;

	private object[] data;
	private readonly Dictionary<RotationBannerItem, string> bannerUrls = new Dictionary<RotationBannerItem, string>();
	private const string URLBase = "";

	public System.Func<object, string> ToURL
	{
		get; private set;
	}
	private float elapsedTime = 0;
	public float AutoScrollInterval = 5f;

	private float center
	{
		get
		{
			// This is the content-space x of the view centre. With the content at x = -200 and
			// items 400 wide, center is 600.
			return -(infiniteScroll.GetComponent<RectTransform>().anchoredPosition.x - itemSize.x);
		}
	}

	private void Awake()
	{
		rotationBannerInfiniteScrollSetup.ItemUpdated += OnUpdateItem;
	}

	private void OnEnable()
	{
		elapsedTime = 0;
	}

	private void Update()
	{
		// Any movement, drag or scroll resets the timer, so auto-advance waits for
		// AutoScrollInterval seconds of stillness. DecreasePosition is the same step the right
		// button takes.
		var isScrolling = Mathf.Abs(scrollRect.Velocity) > 0.1f
			|| scrollRect.IsDragging
			|| scrollRect.IsScrolling;

		if(isScrolling)
		{
			elapsedTime = 0;
		}
		else if(elapsedTime >= AutoScrollInterval)
		{
			scrollRect.DecreasePosition();
			elapsedTime = 0;
		}
		else
		{
			elapsedTime += Time.deltaTime;
		}

		var center = this.center;
		foreach(RectTransform item in infiniteScroll.itemList)
		{
			var distance = Mathf.Abs(item.anchoredPosition.x - center) / itemSize.x;
			// distance is measured in item widths, and scale = sqrt(1 - 0.4375·d²) clamped at 0.
			// So d = 0 gives 1, d = 1 gives 0.75, and beyond about 1.51 gives 0.
			var scale = 1f - 0.4375f * distance * distance;
			scale = Mathf.Sqrt(Mathf.Max(scale, 0f)); 

			item.GetComponent<RotationBannerItem>().SetSize(scale);
		}
	}

	[SerializeField]
	private Transform indicatorLayout;
	[SerializeField]
	private RotationBannerIndicatorPoint indicatorPointPrototype;
	private RotationBannerIndicatorPoint[] indicatorPoints;
	public bool ShowIndicator = false;

	public void Initialize<T>(IEnumerable<T> data, System.Func<object, string> toURL, Vector2 itemSize)
	{
		// Clear destroys the previous items and indicator points before rebuilding.
		Clear();
        
		this.itemSize = itemSize;
		
		scrollRect.GetComponent<RectTransform>().sizeDelta = new Vector2(itemSize.x * 3, itemSize.y);
		itemPrototype.minWidth = itemSize.x;
		itemPrototype.minHeight = itemSize.y;
		itemPrototype.GetComponent<RectTransform>().sizeDelta = itemSize;
		buttons.sizeDelta = itemSize;

		// Null data becomes an empty array, which hides the carousel instead of starting the
		// scroll.
		this.data = data != null
			? data.Select((x) => (object)x).ToArray()
			: new object[]{};
		ToURL = toURL;

		elapsedTime = 0;
		
		if(this.data.Length > 0)
		{
			gameObject.SetActive(true);
			infiniteScroll.Init(4);
			InitializeIndicator();
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	private void InitializeIndicator()
	{
		if (!ShowIndicator) { return; }
		if (data == null || data.Length == 0) { return; }

		var points = new List<RotationBannerIndicatorPoint>();

		foreach (var v in data)
		{
			var point = GameObject.Instantiate(indicatorPointPrototype);
			point.gameObject.SetActive(true);
			point.transform.SetParent(indicatorLayout, false);
			points.Add(point);
		}

		indicatorPoints = points.ToArray();
		SetIndicatorPosition(0);

		// The indicator follows scroll index changes through this hook, which Clear removes.
		scrollRect.UpdateIndexAction = () =>
		{
			SetIndicatorPosition(scrollRect.IndexingPosition);
		};
	}

	private void SetIndicatorPosition(int index)
	{
		// Wraps any scroll index into the data range. With 3 items, -1 becomes 2 and 4 becomes 1.
		index %= data.Length;
		if (index < 0) { index += data.Length; }
		if (indicatorPoints != null)
		{
			for (int i = 0; i < indicatorPoints.Length; ++i)
			{
				indicatorPoints[i].SetFocus(i == index);
			}
		}
	}

	public void Clear()
	{
		foreach(Transform t in infiniteScroll.transform)
		{
			Destroy(t.gameObject);
		}
        foreach (Transform t in indicatorLayout)
        {
            Destroy(t.gameObject);
        }
        indicatorPoints = null;
        scrollRect.UpdateIndexAction = null;
        bannerUrls.Clear();
	}

	private void OnUpdateItem(int itemCount, GameObject obj)
	{
		// itemCount is shifted by one before wrapping. With 3 entries, item 1 shows entry 0 and
		// item 0 shows entry 2.
		var idx= (itemCount - 1) % data.Length;
		if (idx < 0) { idx += data.Length; }

		var dat = data[idx];
		var bannerItem = obj.GetComponent<RotationBannerItem>();
		var url = ToURL(dat);
		// Recorded before the load starts, so SetBanner can tell whether this item has since been
		// given another URL.
		bannerUrls[bannerItem] = url;
		StartCoroutine(SetBanner(bannerItem, url));

        bannerItem.SetOnClick(() =>
        {
            // A click also postpones the next auto-advance.
            elapsedTime = 0;
            if (BannerClicked != null)
            {
                BannerClicked(dat);
            }
        });
	}

	private IEnumerator SetBanner(RotationBannerItem bannerItem, string url)
	{
		yield return CachedWWWLoader.Load(url, (www) => {
			if(www.error != null)
			{
				Debug.LogWarning(www.error + " : " + url);
				return;
			}
			
			string current;
			// Applies the texture only if the item still exists and still expects this URL. A
			// stale load for a recycled item is dropped.
			if(bannerItem && bannerUrls.TryGetValue(bannerItem, out current) && current == url)
			{
				bannerItem.SetTexture(www.textureNonReadable);
			}
		});
	}

	public System.Action<object> BannerClicked;

	public void OnRightButtonClicked()
	{
		// Ignored while hidden, which is the case after Initialize with no data.
		if(!gameObject.activeSelf) { return; }

		scrollRect.DecreasePosition();
	}

	public void OnLeftButtonClicked()
	{
		if(!gameObject.activeSelf) { return; }

		scrollRect.IncreasePosition();
	}
}

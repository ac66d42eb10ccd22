/*
 * Extends ScrollRect so the content of a child InfiniteScroll list comes to rest with one item
 * exactly centred. Every frame, Update reads the content offset and velocity along the list's
 * direction. It fires UpdateIndexAction when the centred index changes. It then either eases the
 * velocity so a swipe stops on an item boundary, or lerps the offset to the nearest item. Drag
 * callbacks set isDrag, which pauses the snapping. IncreasePosition and DecreasePosition push the
 * list one step by adding to the velocity.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;

public class FixedScrollRect : ScrollRect
{
	// スワイプ関連
	public float AutoScrollSpeedMax = 3000;
	public float SwipeDetectSpeedMin = 5;
	public bool AllowInertiaFreeScroll = true;

	private InfiniteScroll _infinityScroll;
	private InfiniteScroll infinityScroll
	{
		get
		{
			if (_infinityScroll == null)
			{
				_infinityScroll = GetComponentInChildren<InfiniteScroll>();
			}
			return _infinityScroll;
		}
	}

	private RectTransform _contentRect;
	private RectTransform contentRect
	{ 
		get
		{
			if (_contentRect == null)
			{
				_contentRect = infinityScroll.GetComponent<RectTransform>() ?? transform.GetChild(0).GetComponent<RectTransform>();
			}
			return _contentRect;
		}
	}

	// ScrollRectの速度をそのまま使うと固定リストのスクロールに不都合が生じたため、独自に用意します
	public float Velocity
	{
		// Vertical lists negate y, so a positive Velocity means the same logical direction in both
		// orientations, matching AnchoredPosition below.
		get { return (infinityScroll.direction == InfiniteScroll.Direction.Vertical) ? -velocity.y : velocity.x; }
		private set { velocity = (infinityScroll.direction == InfiniteScroll.Direction.Vertical) ? new Vector2(velocity.x, -value) : new Vector2(value, velocity.y); }
	}

	public bool isDrag { get; private set; }

	public System.Action UpdateIndexAction
	{
		get;
		set;
	}

	/// <summary>
	/// Holds the IndexingPosition that was last reported. It only advances when a callback is
	/// present, so a callback assigned later still hears about a change that came before it.
	/// </summary>
	private int LastIndex = 0;

	// スクロール中央位置の座標
	public float AnchoredPosition
	{
		get { return (infinityScroll.direction == InfiniteScroll.Direction.Vertical) ? -contentRect.anchoredPosition.y : contentRect.anchoredPosition.x; }
		private set { contentRect.anchoredPosition = (infinityScroll.direction == InfiniteScroll.Direction.Vertical) ? new Vector2(0, -value) : new Vector2(value, 0); }
	}

	// 座標をitemへの正規化された座標へ変換します
	// 正規化された座標は、リスト先頭が 0, リスト2番目が 1 になります
	public float ItemNormalizedPosition { get { return -AnchoredPosition / infinityScroll.itemScale; } }

	// リストをスクロールしたときにセンタリングされる要素の番号を計算
	public int IndexingPosition
	{
		get { return Mathf.RoundToInt(ItemNormalizedPosition); }
	}

	// センタリングされる要素を範囲内に収まるように調整
	public int IndexingPositionPage
	{
		get
		{
			int page = infinityScroll.itemList.Count;
			// Wraps the index into 0..Count-1 for negative values too, e.g. IndexingPosition -1
			// with 5 items gives (-1 % 5 + 5) % 5 = 4. An empty list gives 0.
			return page == 0 ? 0 : IndexingPosition >= 0 ? IndexingPosition % page : (IndexingPosition % page + page) % page;
		}
	}

	void Update()
	{
		if (!AllowInertiaFreeScroll)
		{
			Velocity = Mathf.Clamp(Velocity, -AutoScrollSpeedMax, AutoScrollSpeedMax);
		}

		if (LastIndex != IndexingPosition)
		{
			if (UpdateIndexAction != null)
			{
				LastIndex = IndexingPosition;
				UpdateIndexAction();
			}
		}

		// No snapping runs while the user drags or while the list moves faster than
		// AutoScrollSpeedMax, so inertia is left to ScrollRect until it slows down.
		if (isDrag || Mathf.Abs(Velocity) > AutoScrollSpeedMax) { return; }

		if (Mathf.Abs(Velocity) > SwipeDetectSpeedMin) // 揃えている時にスワイプされたか
		{
			// remain is the fraction of an item the offset lies past a boundary, in [0,1). For
			// example, with itemScale 100 and AnchoredPosition -290, -2.9 % 1 = -0.9 becomes 0.1.
			// A positive velocity then targets min(0.9 * 3000 * 3, 3000) = 3000, while remain 0.9
			// would target 900, slowing the list near the next boundary.
			float remain = AnchoredPosition / infinityScroll.itemScale % 1;
			if (remain < 0) { remain++; }
			if (Velocity > 0)
			{
				float targetVelocity = Mathf.Min((1 - remain) * AutoScrollSpeedMax * 3, AutoScrollSpeedMax);
				// The velocity is replaced only when it is less than half of AutoScrollSpeedMax
				// above the target. A clearly faster swipe keeps its own speed.
				if (Velocity - targetVelocity < AutoScrollSpeedMax * 0.5f)
				{
					Velocity = targetVelocity;
				}
			}
			else
			{
				float targetVelocity = -Mathf.Min(remain * AutoScrollSpeedMax * 3, AutoScrollSpeedMax);
				if (Velocity - targetVelocity > -AutoScrollSpeedMax * 0.5f)
				{
					Velocity = targetVelocity;
				}
			}
		}
		else // 揃えている途中
		{
			// Nearest multiple of itemScale. The lerp covers about 10 * deltaTime of the gap per
			// frame, and once within 0.1 units the offset is set exactly so it does not creep
			// forever.
			float target = Mathf.Round(AnchoredPosition / infinityScroll.itemScale) * infinityScroll.itemScale;
			if (Mathf.Abs(target - AnchoredPosition) > 0.1f)
			{
				AnchoredPosition = Mathf.Lerp(AnchoredPosition, target, 10 * Time.deltaTime);
			}
			else { AnchoredPosition = target; }
		}
	}

	public void IncreasePosition()
	{
		if (isDrag == false)
		{
			// Adds a full AutoScrollSpeedMax and caps it, so the result never exceeds the cap.
			// Update therefore still takes the snapping path, which slows the list onto the next
			// item.
			Velocity = Mathf.Min(Velocity + AutoScrollSpeedMax, AutoScrollSpeedMax);
		}
	}

	public void DecreasePosition()
	{
		if (isDrag == false)
		{
			Velocity = Mathf.Max(Velocity - AutoScrollSpeedMax, -AutoScrollSpeedMax);
		}
	}

	public override void OnBeginDrag(PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);
		isDrag = true;
	}

	public override void OnEndDrag(PointerEventData eventData)
	{
		base.OnEndDrag(eventData);
		isDrag = false;
	}
}

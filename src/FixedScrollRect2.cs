/*
 * Turns a ScrollRect into a stepper that rests on whole multiples of the child InfiniteScroll's
 * itemScale along its direction. Each Update reports index changes through UpdateIndexAction and,
 * while no drag is active, eases the content toward the nearest multiple. Scroll starts a
 * MoveToTarget coroutine, replacing any running one, and disabling stops it. With Unrestricted
 * movement a drag becomes a swipe that steps one item; otherwise ScrollRect's own drag runs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FixedScrollRect2 : ScrollRect {
	public Action UpdateIndexAction { get; set; }
    public bool IsDragging { get; private set; }
    public bool IsScrolling { get; private set; }

    int? lastIndex;

    IEnumerator scrollCoroutine;

    InfiniteScroll _infiniteScroll;
    InfiniteScroll infiniteScroll {
        get {
            // Found once and cached; Unity's destroyed-object check makes it search again if the
            // component is destroyed.
            if (!_infiniteScroll) {
                _infiniteScroll = this.GetComponentInChildren<InfiniteScroll>();
            }

            return _infiniteScroll;
        }
    }
	private float swipeDragDistance = 20f;

    bool isVertical { get { return infiniteScroll.direction == InfiniteScroll.Direction.Vertical; } }

    bool isNormalDrag { get { return movementType != ScrollRect.MovementType.Unrestricted; } }

    public float Velocity {
        // Vertical values are negated so both axes follow the same sign as AnchoredPosition.
        get { return isVertical ? -velocity.y : velocity.x; }
        private set { velocity = isVertical ? new Vector2(velocity.x, -value) : new Vector2(value, velocity.y); }
    }

    public float AnchoredPosition {
        get { return isVertical ? -content.anchoredPosition.y : content.anchoredPosition.x; }
        private set { content.anchoredPosition = isVertical ? new Vector2(0f, -value) : new Vector2(value, 0f); }
    }

    public float ItemNormalizedPosition {
        get { return -AnchoredPosition / infiniteScroll.itemScale; }
    }

    public int IndexingPosition {
        // Example: itemScale 100 and AnchoredPosition -230 give ItemNormalizedPosition 2.3 and
        // index 2.
        get { return Mathf.RoundToInt(ItemNormalizedPosition); }
    }

    protected override void Awake() {
        base.Awake();
        lastIndex = null;
        scrollCoroutine = null;
    }

    protected override void OnDisable() {
        base.OnDisable();
        IsDragging = false;
        StopScroll();
    }

    void Update() {
        var index = IndexingPosition;
        // lastIndex starts null, so the first Update always fires the action.
        if (!lastIndex.HasValue || lastIndex.Value != index) {
            lastIndex = index;
            if (UpdateIndexAction != null) 
                UpdateIndexAction();
        }

        if (IsDragging) return;

        // Nearest multiple: with itemScale 100, -230 rounds to -200; each frame closes part of the
        // gap until it is within 0.1, then the position snaps exactly.
        var p = ((Mathf.Round(AnchoredPosition / infiniteScroll.itemScale)) * infiniteScroll.itemScale);
        if (Mathf.Abs(p - AnchoredPosition) > 0.1f) {
            AnchoredPosition = Mathf.Lerp(AnchoredPosition, p, 10f*Time.deltaTime);
        } else {
            AnchoredPosition = p;
        }
    }

	public void IncreasePosition() {
        Scroll(1);
    }

	public void DecreasePosition() {
        Scroll(-1);
    }

    public void Scroll(int value) {
        StopScroll();
        // Example: itemScale 100 at index 2 (position -200): Scroll(1) targets -100, which is
        // index 1, and Scroll(-1) targets -300, which is index 3.
        var p = -infiniteScroll.itemScale * (IndexingPosition - value);
		scrollCoroutine = MoveToTarget(p);
        StartCoroutine(scrollCoroutine);
    }

    public void StopScroll() {
        if (scrollCoroutine != null) {
            StopCoroutine(scrollCoroutine);
            scrollCoroutine = null;
            IsScrolling = false;
        }
    }

    IEnumerator MoveToTarget(float target) {
        IsScrolling = true;
        var start = AnchoredPosition;
        var length = getAnimationLength(target - start);
        var t = 0f;
        while (t < length) {
            // A drag that starts during the animation ends this loop where the content currently
            // is.
            if (IsDragging) yield break;
            var dt = Time.deltaTime;
            AnchoredPosition = Mathf.Lerp(start, target, interpolator(t / length));
            // Velocity is zeroed each frame so ScrollRect inertia does not fight the animation.
            Velocity = 0f;
            t += dt;
            yield return null;
        }
        AnchoredPosition = target;
        Velocity = 0f;
        IsScrolling = false;
        yield break;
    }

    float getAnimationLength(float d) {
        var m = Mathf.Abs(d) / infiniteScroll.itemScale;
        // Duration grows with distance: moving 200 with itemScale 100 takes 0.16 + 0.2 × 2 = 0.56
        // s.
        return 0.16f + 0.2f * m;
    }

    static float interpolator(float t) {
        // Quartic ease-out: half the time covers 1 - 0.5^4 = 0.9375 of the distance.
        return 1f - Mathf.Pow(1f-t, 4f);
    }

    public override void OnBeginDrag(PointerEventData eventData) {
        if (isNormalDrag) {
            base.OnBeginDrag(eventData);
            IsDragging = true;
        }else{
            IsDragging = true;
        }
    }

    public override void OnDrag(PointerEventData eventData) {
        if (isNormalDrag) {
            base.OnDrag(eventData);
        }else{
            if(IsDragging){
                // The offset is measured from the press point, not per frame; clearing IsDragging
                // makes further OnDrag calls do nothing until the next OnBeginDrag, so one swipe
                // steps only once.
                var a = eventData.position - eventData.pressPosition;
                if (isVertical) {
					if(a.y >= swipeDragDistance){
						IsDragging = false;
						IncreasePosition();
					}else if(a.y < -swipeDragDistance){
						IsDragging = false;
						DecreasePosition();
					}
                }else{
					if(a.x >= swipeDragDistance){
						IsDragging = false;
						IncreasePosition();
					}else if(a.x < -swipeDragDistance){
						IsDragging = false;
						DecreasePosition();
					}
                }
            }else{

            }
        }
    }

    public override void OnEndDrag(PointerEventData eventData) {
        if (isNormalDrag) {
            base.OnEndDrag(eventData);
            IsDragging = false;
        }else{
            IsDragging = false;
        }
    }
}

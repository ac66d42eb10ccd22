/*
 * Shows a scrolling banner carousel from a list of BannerData. CreateBanner must run first: it
 * stores the list, finds the scroll components if they are unassigned and sizes the infinite
 * scroll and page indexer, or hides the object when there is nothing to show. Each frame, Update
 * advances the carousel once the interval passes and copies the scroll position into the indexer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CanpainBanner : MonoBehaviour
{
    [SerializeField]
    private FixedScrollRect m_fixedScroll;
    [SerializeField]
    private InfiniteScroll m_infiniteScroll;
    private float m_autoScrollTimer;
    [SerializeField]
    private float m_autoScrollInterval = 8f;
    [SerializeField]
    private PageIndexer m_indexer;
    private List<BannerData> m_bannerList = new List<BannerData>();
    public void CreateBanner(List<BannerData> bannerData)
    {
        this.m_bannerList = bannerData;
        // A single banner is listed twice so the list holds two entries, which the arrow handlers
        // need before they move the scroll.
        if (this.m_bannerList != null && this.m_bannerList.Count == 1)
        {
            this.m_bannerList = new List<BannerData> { this.m_bannerList[0], this.m_bannerList[0] };
        }
        if (m_infiniteScroll == null)
        {
            m_infiniteScroll = base.GetComponentInChildren<InfiniteScroll>();
        }
        if (m_fixedScroll == null)
        {
            m_fixedScroll = base.GetComponentInChildren<FixedScrollRect>();
        }
        if (this.m_bannerList != null && this.m_bannerList.Count > 0)
        {
            base.gameObject.SetActive(true);
            m_infiniteScroll.Init(this.m_bannerList.Count);
            m_indexer.Init(this.m_bannerList.Count);
        }
        else
        {
            base.gameObject.SetActive(false);
        }
    }

    public BannerData GetInfo(int index)
    {
        // The bounds passed are 0 and Count - 1, the list's valid index range; with a duplicated
        // single banner both indexes return the same data.
        return this.m_bannerList[index.Repeat(0, this.m_bannerList.Count - 1)];
    }

    public void ResetScrollTimer()
    {
        this.m_autoScrollTimer = 0;
    }

    void Update()
    {
        // The arrow buttons restart the timer, so the banner moves on once per interval.
        this.m_autoScrollTimer += Time.deltaTime;
        if (this.m_autoScrollTimer > this.m_autoScrollInterval)
        {
            // With the default 8 second interval, the first frame past 8 seconds calls the
            // right-button handler, which zeroes the timer.
            OnClickRightButton();
        }
        if (this.m_fixedScroll != null)
        {
            m_indexer.Index = m_fixedScroll.IndexingPosition;
        }
    }

    public void OnClickLeftButton()
    {
        ResetScrollTimer();
        if (this.m_fixedScroll != null && this.m_bannerList.Count >= 2)
        {
            this.m_fixedScroll.IncreasePosition();
        }
    }

    public void OnClickRightButton()
    {
        ResetScrollTimer();
        if (this.m_fixedScroll != null && this.m_bannerList.Count >= 2)
        {
            this.m_fixedScroll.DecreasePosition();
        }
    }

    public void ClearBanners()
    {
        // Only the scroll's items are cleared; m_bannerList keeps its entries until CreateBanner
        // runs again.
        m_infiniteScroll.ClearItems();
    }
}

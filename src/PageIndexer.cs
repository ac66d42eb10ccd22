/*
 * Row of page dots instantiated from a prefab under this RectTransform. Init rebuilds one dot per
 * page, Index moves the current page and Update recolors every dot each frame, white for the
 * current page and gray for the rest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class PageIndexer : MonoBehaviour
{
	[SerializeField] Image m_pageIndexerPrefab;

	public int Index
	{
		get { return m_index; }
		// The value is passed through Repeat over the range 0 to the last dot index before it is
		// stored.
		set { m_index = value.Repeat(0, m_pageIndexers.Count - 1); }
	}
	int m_index = 0;

	List<Image> m_pageIndexers = new List<Image>();

	public void Init(int pageNum)
	{
		Clear();
		for (int i = 0; i < pageNum; i++)
		{
			var indexer = Instantiate(m_pageIndexerPrefab, transform, false);
			// The prefab may be kept inactive in the scene, so each copy is activated explicitly.
			indexer.gameObject.SetActive(true);
			indexer.color = Color.gray;
			m_pageIndexers.Add(indexer);
		}
		m_index = 0;
	}

	public void Clear()
	{
		foreach (var indexer in m_pageIndexers)
		{
			Destroy(indexer.gameObject);
		}
		m_pageIndexers.Clear();
		m_index = 0;
	}

	private void Update()
	{
		for (int i = 0; i < m_pageIndexers.Count; i++)
		{
			m_pageIndexers[i].color = (i == m_index) ? Color.white : Color.gray;
		}
	}
}

/*
 * Draws a dotted line between two map points as child dot objects, destroying any dots left from
 * an earlier Init.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class MapRoute : MonoBehaviour
{
	[SerializeField]
	private GameObject m_routeDotPrefab;

	private List<Vector2> m_points = new List<Vector2>();

	private List<GameObject> m_dots = new List<GameObject>();

	public void Init(Vector2 startPos, Vector2 endPos, float startMargin, float endMargin, float dotDistance, GameObject dotPrefab = null)
	{
		Clear();
		if (dotPrefab != null)
		{
			m_routeDotPrefab = dotPrefab;
		}
		Vector2 normalized = (endPos - startPos).normalized;
		float num = (endPos - startPos).magnitude;
		// When the distance is too short for both margins, one dot goes between the ends in
		// proportion to the margins. That is the midpoint when the margins are equal, and the
		// start point when the two ends coincide.
		if (num < startMargin + endMargin)
		{
			m_points.Add(Vector2.Lerp(startPos, endPos, startMargin / (startMargin + endMargin)));
		}
		else
		{
			startPos += normalized * startMargin;
			endPos -= normalized * endMargin;
			num -= startMargin + endMargin;
			// Dots are centred on the trimmed segment. A 200-unit distance with 29-unit margins
			// leaves 142, and ceil(142 / 30) gives 5 dots spanning 120, from 60 before the middle
			// to 60 after it.
			int num2 = Mathf.CeilToInt(num / dotDistance);
			float num3 = (float)Mathf.Max(num2 - 1, 0) * dotDistance;
			Vector2 vector = (startPos + endPos) / 2f - normalized * num3 / 2f;
			for (int i = 0; i < num2; i++)
			{
				m_points.Add(vector + normalized * dotDistance * (float)i);
			}
		}
		m_points.ForEach(delegate(Vector2 it)
		{
			GameObject gameObject = Object.Instantiate(m_routeDotPrefab, base.transform, false);
			gameObject.transform.localPosition = it;
			gameObject.transform.localScale = Vector3.one;
			m_dots.Add(gameObject);
		});
	}

	public void Clear()
	{
		if (m_dots != null)
		{
			m_dots.ForEach(delegate(GameObject it)
			{
				Object.DestroyObject(it.gameObject);
			});
		}
		m_points = new List<Vector2>();
		m_dots = new List<GameObject>();
	}
}

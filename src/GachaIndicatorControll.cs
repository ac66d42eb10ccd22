/*
 * Draws a row of page indicator nodes and highlights the node for the current page. Init rebuilds
 * the nodes from a template under the child named Content, which is looked up on every access, and
 * then highlights a page. SetPosition turns each node's on image or off image on.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaIndicatorControll : MonoBehaviour
{
	/// <summary> NodePrefab </summary>
	[SerializeField]
	GameObject NodePrefab;

	List<IndicatorNode> nodeList = new List<IndicatorNode>();
	// ===================================
	// private
	// ===================================

	#region private

	GameObject Content{get{ return GachaUtility.myFind(this.gameObject, "Content");}}

	#endregion

	// ===================================
	// public
	// ===================================

	/// <summary>
	/// Init
	/// </summary>
	/// <param name="maxNum">node number.</param>
	/// <param name="now">Current page.</param>
	public void Init(int maxNum, int now = 0)
	{
		nodeList.Clear();
		// Every child except the template is destroyed, so the template can sit under Content and
		// be copied again.
		foreach (Transform cv in Content.transform) {
			if (!cv.gameObject.Equals(NodePrefab))
				Destroy(cv.gameObject);
		}

		for (int i = 0; i < maxNum; i++) {
			GameObject node = GameObject.Instantiate(NodePrefab, Vector3.zero,  Quaternion.identity, Content.transform);
			node.SetActive(true);
			// The template is hidden after it is copied, so it never shows as an extra node; each
			// copy was turned on just before.
			NodePrefab.SetActive(false);
			node.GetComponent<RectTransform>().localPosition = Vector3.zero;
			nodeList.Add (new IndicatorNode(node, GachaUtility.myFind(node, "Img On"), GachaUtility.myFind(node, "Img Off")));
		}
		SetPosition (now);
	}

	/// <summary>
	/// Sets the position.
	/// </summary>
	/// <param name="now">Current Page</param>
	public void SetPosition(int now)
	{
		// A page outside 0 to count-1 leaves every node showing its off image.
		for (int i = 0; i < nodeList.Count; i++) {
			nodeList [i].ObjOn.SetActive (i == now);
			nodeList [i].ObjOff.SetActive (!(i == now));
		}
	}

	private class IndicatorNode
	{
		public GameObject ObjNode,ObjOn,ObjOff;
		public IndicatorNode(GameObject node, GameObject on, GameObject off)
		{
			this.ObjNode = node;
			this.ObjOn = on;
			this.ObjOff = off;
		}
	}
}

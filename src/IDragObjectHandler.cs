using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drag positions are in screen space. DragEnabled is asked first, then DragStart, DragObject while
/// moving, and DragEnd.
/// </summary>
public interface IDragObjectHandler
{
	/// <summary>
	///　指定したObjectがドラッグ処理可能か問い合わせる
	/// </summary>
	bool DragEnabled(GameObject dragObject);

	/// <summary>
	///　指定したObjectがドラッグ開始
	/// </summary>
	void DragStart(GameObject dragObject, Vector2 screenPosition);

	/// <summary>
	/// 指定したObjectがドラッグ中
	/// </summary>
    void DragObject(GameObject dragObject, Vector2 screenPosition);

	/// <summary>
	/// 指定したObjectがドラッグ終了
	/// </summary>
    void DragEnd(GameObject dragObject, Vector2 screenPosition);

	/// <summary>
	/// Objectがクリックされた
	/// </summary>
	void ClicObject(GameObject clicObject);

	/// <summary>
	/// Objectを長押し(クリック)開始
	/// </summary>
	void BeginHoldObject(GameObject holdObject);

	/// <summary>
	/// Objectを長押し終了
	/// </summary>
	void EndHoldObject(GameObject holdObject);

	/// <summary>
	/// スクロールで更新されたObjectを通知
	/// </summary>
	void ScrollUpdateObjectDic(Dictionary<int, GameObject> updateObjectDic);
}

/*
 * Contract for an object that receives the GameObject that was clicked.
 */
using UnityEngine;

public interface IPointerClick
{
	void IClickObject(GameObject obj);
}

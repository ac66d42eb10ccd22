/*
 * Internal contract for an object whose text can be both set and read.
 */
using UnityEngine;

internal interface IBoard
{
	void SetText( string str );
	string GetText();
}

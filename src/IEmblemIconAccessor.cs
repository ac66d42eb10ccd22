using UnityEngine;

/// <summary>
/// Maps a rank number to its emblem sprite.
/// </summary>
public interface IEmblemIconAccessor
{
	/// <summary>
	/// 対象のエンブレム画像を返す
	/// </summary>
	Sprite GetEmblemIcon(int rank);
}

/*
 * Sub-episode list modes: three episode categories, then NODATA as the last value.
 */
using UnityEngine;
using UnityEngine.UI;

public enum SubEpisodeModeType
{
	EPISODE_CURRENTEVENTS,
	EPISODE_CHARACTER,
	EPISODE_OTHER,
	NODATA
}

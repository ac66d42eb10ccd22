/*
 * Exposes one quest's display data and actions: its background sprite, starting its battle, and
 * filling a detail popup.
 */
using UnityEngine;

public interface IQuestMainAdapter
{
	int QuestID { get; }

	string Difficulty { get; }

	string EpisodeNumber { get; }

	string QuestName { get; }

	int LPCost { get; }

	string ClearConditions { get; }

	int MissionStatus { get; }

	Sprite GetBgSprite();

	void StartBattle();

	void InitQuestBatlleDetail(QuestBatlleDetail detailPopUp);
}

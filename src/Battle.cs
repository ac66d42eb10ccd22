using UnityEngine;

/// <summary>
/// バトル共通の設定と演出ヘルパー
/// </summary>
public static class Battle
{
	/// <summary>
	/// ボイスを鳴らすバトルのイベント
	/// </summary>
	public enum EVENT
	{
		BATTLE_START_NPC,
		BATTLE_START_PVP,
		PUT1,
		PUT2,
		SP,
		DAMAGE1,
		DAMAGE2,
		DAMAGE3,
		TIME_60,
		TIME_OUT,
		BATTLE_RESULT_WIN_NPC,
		BATTLE_RESULT_WIN_PVP,
		BATTLE_RESULT_LOSE_NPC,
		BATTLE_RESULT_LOSE_PVP,
		DRAW
	}

	/// <summary>
	/// バトルで使う職業の別名
	/// </summary>
	public static class JobType
	{
		// 敵 (NPC) は職業を持たない: SetMonster で COMMON になる
		public const JOB_TYPE ENEMY = JOB_TYPE.COMMON;
	}

	/// <summary>
	/// 行動値の最大 (サーバーの attack_speed、カードの actSpeedMax になる)
	/// </summary>
	public static int SPEED_MAX = 3;

	// サーバーから来たバトルのシード
	static int randomSeed;

	public static void SetRandomSeed(int seed)
	{
		randomSeed = seed;
	}

	/// <summary>
	/// チュートリアルバトルのデータ名 ("text" バンドルの TextAsset、中身は node_data の JSON)
	/// 例: 1 → tutorial_battle_01
	/// </summary>
	public static string GetTutorialTextName(int tutorialCount)
	{
		return "tutorial_battle_" + tutorialCount.ToString("00");
	}

	/// <summary>
	/// 職業ごとのイベントボイス (voice_battle{職業}_{イベント番号})
	/// 職業のない敵・共通はボイスなし
	/// 例: FIGHTER の PUT1 → voice_battle1_03
	/// </summary>
	public static void EventVoice(EVENT ev, JOB_TYPE job, float delay)
	{
		if (job == JOB_TYPE.COMMON)
		{
			return;
		}
		string voiceName = "voice_battle" + (int)job + "_" + ((int)ev + 1).ToString("00");
		SoundManager.Instance.PlayVOICE(voiceName, delay);
	}
}

using System.Collections.Generic;

/// <summary>
/// qst1220 / chl1220 の報酬
/// </summary>
public class RewardQST1220
{

    public int gold { get; set; }
    public List<JExp> j_exp { get; set; }
    public List<W_Reward> w_reward { get; set; }
    public List<GS_Reward> gs_reward { get; set; }

}

/// <summary>
/// ジョブ経験値
/// </summary>
public class JExp
{

    public string job_type { get; set; }
    public int exp { get; set; }

}

/// <summary>
/// 勝利報酬 (RewardDefault と同じ形)
/// </summary>
public class W_Reward
{

    public string type { get; set; }
    public int id { get; set; }
    public int num { get; set; }
    public int status { get; set; }

}

/// <summary>
/// サプライズガチャ
/// </summary>
public class GS_Reward
{

    public int gacha_id { get; set; }

}

/// <summary>
/// チャレンジのクリアメンバー (読まれる項目はない)
/// </summary>
public class Member
{
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of the skill table loaded from the asset bundle.
/// </summary>
[System.Serializable]
public class SkillData
{
    public int skill_id;            // スキルID

    public string name;             // スキル名
    public string sum;              // スキル説明文1
    public int icon;                // アイコン番号
    public string effSum;           // スキル説明文2

    public int value;               // スキル特殊値

    /// <summary>
    /// A value above 0 makes the Skill build an attached skill from this id.
    /// </summary>
    public int withSkillId;         // 内部処理用スキルID(付属スキル)

    public SKILL_TRIGGER trigger;   // スキル発動トリガー
    public SKILL_CON con1;          // スキル発動条件1
    public SKILL_CON con2;          // スキル発動条件2

    public SKILL_TARGET target;     // スキルターゲット
    public SKILL_EFFECT effect;     // スキル効果
    public SKILL_CONTINUE continuation;// 永続スキルフラグ

    public int con_p;               // スキル発動条件値

    public float eff_p1;            // スキル効果値1
    public float eff_p2;            // スキル効果値2

    public SKILL_GE_TYPE ge_type;   // 効果付与タイプ

    // 攻撃時付与
    public string ge_tar1;          // 効果付与対象1
    /// <summary>
    /// Filled separately from the target 1 and 2 fields; the row keeps all three.
    /// </summary>
    public string ge_all;           // 効果付与対象1＆2
    public string ge_tar2;          // 効果付与対象2

    // 被ダメ時付与
    public string se_tar1;          // 効果付与対象1
    public string se_all;           // 効果付与対象1＆2
    public string se_tar2;          // 効果付与対象2

}

/// <summary>
/// Asset that holds every skill row; Skill turns it into a dictionary by skill id.
/// </summary>
public class CSVSkillData : ScriptableObject
{
    public List<SkillData> skillData;
}

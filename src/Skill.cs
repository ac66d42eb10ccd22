/*
 * Builds runtime skills from skill rows that are loaded once from an asset bundle into a shared
 * dictionary keyed by skill id. The constructor copies a row, recursively builds an attached skill
 * when one is referenced, and scales both effect values by a level constant for damage and status
 * effects. Effect values are then exposed as truncated integers, which setEffP can replace with
 * randomly rounded ones and Clone carries over. A static helper maps effect kinds to hex color
 * strings.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Skill 
{
    // プロパティ
    public int skillId { get; private set; }            // スキルID

    public string name { get; private set; }            // スキル名
    public string sum { get; private set; }             // スキル説明文1
    public int icon { get; private set; }               // アイコン番号
    public string effSum { get; private set; }          // スキル説明文2

    public int value { get; private set; }              // スキル特殊値

    public Skill withSkill { get; private set; }        // 付属スキル

    public SKILL_TRIGGER trigger { get; private set; }  // スキル発動トリガー
    public SKILL_CON con1 { get; private set; }         // スキル発動条件1
    public SKILL_CON con2 { get; private set; }         // スキル発動条件2

    public SKILL_TARGET target { get; private set; }    // スキルターゲット
    public SKILL_EFFECT effect { get; private set; }    // スキル効果
    public SKILL_CONTINUE continuation { get; private set; } // 永続スキルフラグ

    public int conP { get; private set; }               // スキル発動条件値

    /// <summary>
    /// _effP1 and _effP2 keep the unrounded, level-scaled values that setEffP reads.
    /// </summary>
    public float _effP1 { get; private set; }
    private float _effP2;
    //夏コミ修正
    private int _fixedEffP1;
    private int _fixedEffP2;
    /// <summary>
    /// The public effect values are only the integers, set by the constructor, setEffP, Clone or
    /// these setters.
    /// </summary>
    public int EffP1 
    { 
        get 
        { 
            return _fixedEffP1; 
        } 
        set 
        {
            _fixedEffP1 = value;
        } 
    } // スキル効果値1
    public int EffP2 
    { 
        get 
        { 
            return _fixedEffP2; 
        } 
        set 
        {
            _fixedEffP2 = value;
        } 
    } // スキル効果値2

    public SKILL_GE_TYPE geType { get; private set; }   // 効果付与タイプ
    public string geTar1 { get; private set; }          // 効果付与対象1
    public string geAll { get; private set; }           // 効果付与対象1＆2
    public string geTar2 { get; private set; }          // 効果付与対象2

    public string seTar1 { get; private set; }          // 効果付与対象1
    public string seAll { get; private set; }           // 効果付与対象1＆2
    public string seTar2 { get; private set; }          // 効果付与対象2

    public float lv_const { get; private set; }

    /// <summary>
    /// Shared by every Skill; filled on first SkillDic access and cleared by ReleaseDic.
    /// </summary>
    private static Dictionary<int, SkillData> _skillDic = null;

    //スキルを使用しているユニットのインデックス.
    public int userIndex;

    public static Dictionary<int, SkillData> SkillDic
    {
        get
        {
            if (_skillDic == null)
            {
                _skillDic = new Dictionary<int, SkillData>();

                // A duplicate skill_id in the table makes Add throw.
                var skills = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVSkillData>("csv","skill");
                foreach (SkillData v in skills.skillData)
                {
                    var skillId = v.skill_id;
                    _skillDic.Add(skillId, v);
                }
            }
            return _skillDic;
        }
    }

    /// <summary>
    /// スキルの辞書を解放する
    /// </summary>
    public static void ReleaseDic()
    {
        // The next SkillDic access reloads the table; skills already built keep their copied
        // values.
        _skillDic = null;
    }

    // コンストラクタ
    public Skill(int skillId, float lv_const = 1.0f)
    {
        // Id 0 gives an empty skill with default values and no lookup; an id missing from the
        // table throws KeyNotFoundException.
        if (skillId == 0)
            return;

        SkillData _skillData = SkillDic[skillId];

        this.skillId = _skillData.skill_id;
        this.name = _skillData.name;
        this.sum = _skillData.sum;
        this.icon = _skillData.icon;
        this.effSum = _skillData.effSum;
        this.value = _skillData.value;

        // The attached skill uses the default level constant 1.0, so this skill's level does not
        // scale it.
        if (_skillData.withSkillId > 0)
            this.withSkill = new Skill(_skillData.withSkillId);

        this.trigger = _skillData.trigger;
        this.con1 = _skillData.con1;
        this.con2 = _skillData.con2;
        this.target = _skillData.target;
        this.effect = _skillData.effect;
        this.continuation = _skillData.continuation;

        this.conP = _skillData.con_p;

        this.lv_const = lv_const;
        // Only DAMAGE, STATUS_UP and STATUS_DOWN scale: eff_p1 10 with lv_const 1.5 gives 15,
        // while other effects keep 10.
        if (
            this.effect == SKILL_EFFECT.DAMAGE ||
			this.effect == SKILL_EFFECT.STATUS_UP ||
			this.effect == SKILL_EFFECT.STATUS_DOWN
		)
        {
            this._effP1 = this.lv_const * _skillData.eff_p1;
            this._effP2 = this.lv_const * _skillData.eff_p2;
        }
        else
        {
            this._effP1 = _skillData.eff_p1;
            this._effP2 = _skillData.eff_p2;
        }
        // The cast truncates toward zero: 15.7 becomes 15 and -2.5 becomes -2.
        this._fixedEffP1 = (int)_effP1;
        this._fixedEffP2 = (int)_effP2;
        this.geType = _skillData.ge_type;
        this.geAll = _skillData.ge_all;
        this.geTar1 = _skillData.ge_tar1;
        this.geTar2 = _skillData.ge_tar2;

        this.seTar1 = _skillData.se_tar1;
        this.seAll = _skillData.se_all;
        this.seTar2 = _skillData.se_tar2;
    }

    /// <summary>
    /// スキルのコピーを作成する
    /// </summary>
    /// <returns></returns>
    public Skill Clone()
    {            
        // The constructor rebuilds from the row, then the initializer copies the integer effect
        // values and userIndex, so values set by setEffP or the setters survive the copy.
        return new Skill(this.skillId, this.lv_const) { _fixedEffP1 = _fixedEffP1, _fixedEffP2 = _fixedEffP2, userIndex = userIndex }; ;
    }

    /// <summary>
    /// 固定情報として値を持っておく
    /// </summary>
    /// <param name="rand"></param>
    public void setEffP(BattleInstance.Random rand)
    {
        // A value that truncates to 0 stays 0; otherwise rand(100)/100 is added and floored, e.g.
        // 15.5 with 60 gives 16.1, then 16, and with 20 gives 15.7, then 15.
        _fixedEffP1 = 0;
        _fixedEffP2 = 0;
        if ((int)_effP1 != 0)
        {
            _fixedEffP1 = (int)Math.Floor(_effP1 + (float)rand(100) / (float)100);
        }
        if ((int)_effP2 != 0)
        {
            _fixedEffP2 = (int)Math.Floor(_effP2 + (float)rand(100) / (float)100);
        }
    }

    /// <summary>
    /// スキルの色情報を取得
    /// </summary>
    /// <param name="effect"></param>
    /// <returns></returns>
    public static string GetColorCode(SKILL_EFFECT effect)
    {
        // Effects not listed keep white; every result is six hex digits without '#'.
        string s = "ffffff";
        switch(effect)
        {
            case SKILL_EFFECT.HEAL:
            case SKILL_EFFECT.STATUS_UP:
                s = "88ff88";
                break;
            case SKILL_EFFECT.HPM_MOV:
            case SKILL_EFFECT.DAMAGE:
            case SKILL_EFFECT.DAMAGE_OVER:
            case SKILL_EFFECT.DAMAGE_ATK:
            case SKILL_EFFECT.DESTROY:
                s = "ff8888";
                break;
            case SKILL_EFFECT.CANCEL:
            case SKILL_EFFECT.STATUS_DOWN:
            case SKILL_EFFECT.ENERGY_STOP:
            case SKILL_EFFECT.SPEED_STOP:
                s = "ff88ff";
                break;
            case SKILL_EFFECT.COUNTER_DOWN:
            case SKILL_EFFECT.SKILL_DUP:
            case SKILL_EFFECT.ENERGY_UP:
            case SKILL_EFFECT.SHIELD:
            case SKILL_EFFECT.SPEED_MOV:
            case SKILL_EFFECT.SKILL_R1USE:
                s = "8888ff";
                break;
            case SKILL_EFFECT.SUMMON:
            case SKILL_EFFECT.SUMMON_ADD:
            case SKILL_EFFECT.SUMMON_DECK_R1COST_ADD:
            case SKILL_EFFECT.SUMMON_R1COST_ADD:
                s = "88ffff";
                break;
            default:
                break;
        }
        return s;
    }
}

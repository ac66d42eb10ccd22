/*
 * Loads special-attack rows from a bundled CSV asset into a static dictionary keyed by sp_id, and
 * builds SPAttack objects from them. SpDic fills itself on first access and stays cached until
 * ReleaseDic clears it. The SPAttack constructor reads its row from that cache and turns each
 * positive skill id into a Skill built with the given level constant.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SPData
{
	public int    sp_id;
	public string name;
	public string sum;
	public int    cost;
	public int    recast;
	public int    skill1;
	public int    skill2;
	public int    skill3;
	public int    skill4;
	public int    skill5;
}

public class CSVSPData : ScriptableObject
{
	public List<SPData> spData; //リストとして宣言
}

public class SPAttack
{
	public int       spId      { get; private set; } = 0;
	public string    name      { get; private set; }
	public string    sum       { get; private set; }
	public int       spCost    { get; private set; } = 0;
	public int       recast    { get; private set; } = 0;
	public float     lv_const  { get; private set; }
	public List<Skill> skillList { get; private set; } = null;

	private int[] skillArray = new int[5];

	private static Dictionary<int, SPData> _spDic = null;

	public static Dictionary<int, SPData> SpDic
	{
		get
		{
			// The dictionary is assigned before the loop, so if Add throws on a repeated sp_id, a
			// partly filled dictionary stays cached.
			if (_spDic == null)
			{
				_spDic = new Dictionary<int, SPData>();

				var data = AssetBundleManager.Instance.GetDataFromAssetBundle<CSVSPData>("csv", "sp");
				foreach (var item in data.spData)
				{
					var spId = item.sp_id;
					_spDic.Add(spId, item);
				}
			}

			return _spDic;
		}
	}

	public static void ReleaseDic()
	{
		// The next SpDic read reloads the rows from the asset bundle.
		_spDic = null;
	}

	public SPAttack(int spId, float lv_const = 1f)
	{
		// For an unknown id the object keeps spId 0, null strings and a null skillList.
		if (!SpDic.ContainsKey(spId)) return;

		var sp = SpDic[spId];
		this.spId = sp.sp_id;
		this.name = sp.name;
		this.sum = sp.sum;
		this.spCost = sp.cost;
		this.recast = sp.recast;
		this.lv_const = lv_const;
		this.skillArray[0] = sp.skill1;
		this.skillArray[1] = sp.skill2;
		this.skillArray[2] = sp.skill3;
		this.skillArray[3] = sp.skill4;
		this.skillArray[4] = sp.skill5;

		this.skillList = new List<Skill>();
		for (int i = 0; i < 5; i++)
		{
			// Zero or negative ids count as empty slots. For example, skills 12,0,7,0,0 give two
			// Skills, 12 then 7, in slot order.
			if (this.skillArray[i] > 0)
			{
				this.skillList.Add(new Skill(this.skillArray[i], lv_const));
			}
		}
	}

	public SPAttack Clone()
	{
		// The clone is rebuilt from the cached row and lv_const rather than from this object's
		// fields, so it reflects whatever the dictionary currently holds.
		var ret = new SPAttack(this.spId, this.lv_const);
		return ret;
	}
}

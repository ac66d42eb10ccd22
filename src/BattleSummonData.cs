using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SummonData
{
	//プレイヤー側から見て使用する 相手側の召喚カードは不明
	public SUMMON_TYPE type;     //召喚タイプ　実行順にもなる
	public List<int> cardIDList;     //召喚カードIDのリスト 必ずしも5枚ではない
}

public class CSVSummonData : ScriptableObject
{
	public List<SummonData> summonData;
}

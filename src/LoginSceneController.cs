using System.Collections.Generic;

#if UNITY_ANDROID && !UNITY_EDITOR
using System.Security.Cryptography;
#endif

using UnityEngine;
using UnityEngine.UI;
using System;

using UniRx;
using UnityEngine.EventSystems;


// 現在の認証結果のMessage
[Serializable]
public class LoginResult
{
    public NodeHead nodeHead;
    public NodeData nodeData;
}

// 現在の認証結果のMessage
[Serializable]
public class SignInResult
{
    public NodeHead nodeHead;
    public NodeDataUnName nodeData;
}

// NET の ExplicitToken.cs を流用
[Serializable]
public class NodeHead
{
    public string result { get; set; }
    public string time { get; set; }
    public int qid { get; set; }
	public int error { get; set; }
	public int appli { get; set; }
	public int resource { get; set; }
	public string did { get; set; }
	public int help { get; set; }
	public int agreement { get; set; }
    public int m_status { get; set; }
    public int maintenance { get; set; }

    // ゲームに必要な情報
    public int action_point { get; set; }
    public int action_point_max { get; set; }
    public int action_point_gain_time { get; set; }

    public int arcade_point { get; set; }
    public int arcade_point_max { get; set; }
    public int arcade_point_gain_time { get; set; }

    public int crystal { get; set; }
    public int crystal_free { get; set; }
    public int crystal_shard { get; set; }
    public int gold { get; set; }
    public int battle_type { get; set; }

	public int battle_scene { get; set; }
    public int craft_point { get; set; }
	public int craft_point_1 { get; set; }
	public int craft_point_2 { get; set; }
	public int craft_point_3 { get; set; }
	public int challenge_ticket { get; set; }

	public int gacha_ticket { get; set; }
	public int gift_num { get; set; }
}

// NET の CommonMessage.cs を流用
[Serializable]
public class NodeData
{
    public string guid { get; set; }
    public int result { get; set; }
    public string lid { get; set; }
    public string user_code { get; set; }
    public string support_code { get; set; }
    public string name { get; set; }
    public int lv { get; set; }
    public int exp { get; set; }
    public int gold { get; set; }
    public int login { get; set; }

    public List<UserCardData> user_card_data { get; set; }
    public List<UserDeckData> user_deck_data { get; set; }
    public List<UserItemData> user_item_data { get; set; }
    public List<UserJobData> user_job_data { get; set; }
	public List<UserChallengeData> user_challenge_data { get; set; }
	public int clear_quest_id { get; set; }
    public int clear_quest_id_difficulty_01 { get; set; }
    public int deck_display { get; set; }
	public int tutorial_count { get; set; }
}

[Serializable]
public class NodeDataUsr1210
{
    public int result { get; set; }
    public string support_code { get; set; }
}

[Serializable]
public class NodeDataUnName
{
    public string guid { get; set; }
    public int result { get; set; }
    public string lid { get; set; }
}

// NET の LoginMessage.cs を流用
[Serializable]
public class UserCardData
{
    public int index { get; set; }
    public int card_id { get; set; }

    public int card_lv { get; set; }
    public int premium { get; set; }
    public int num { get; set; }
    public int favorite { get; set; }
}

[Serializable]
public class UserDeckData
{
    public int deck_id { get; set; }
    public string deck_name { get; set; }
    public int deck_type { get; set; }
    public int job_id { get; set; }
    public List<int> card_map { get; set; }
    public int leader_id { get; set; }

    public int NowCardNumber()
    {
        int card_num = 0;
        foreach (int card_id in card_map)
        {
            if (card_id > 0) { ++card_num; }
        }
        return card_num;
    }
}

[Serializable]
public class UserItemData
{
    public int item_id { get; set; }
    public string name { get; set; }
    public string image { get; set; }
    public int num { get; set; }
}

[Serializable]
public class UserChallengeData
{
	public int challenge_id { get; set; }
	public int quest_id { get; set; }
}

public class LoginSceneController : MonoBehaviour {
	public LoginSystem loginSystem;
	public string ArgumentOfURL;

	// Use this for initialization
	void Start () {
		Debug.Log("loginsystemStart");
		if (GameObject.Find ("UserData") == null) {
			GameObject prefab = (GameObject)Instantiate (Resources.Load("UserData"));
			prefab.name = "UserData";
		}

		StartCoroutine(loginSystem.LoginButton ());
	}
}

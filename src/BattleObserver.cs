/*
 * Plays a scripted list of battle orders, loaded by name from an asset bundle. Initialize must run
 * first; Run is then called every frame and executes orders in sequence until one has to be waited
 * on. TEXT waits for the UI callback, and EVENT_PUT and EVENT_SP wait until EventPutCard or
 * EventUseSP clears the pending value. While observing, the isEvent queries restrict which card,
 * lane and SP the player may use; after EXIT they allow anything.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One scripted order; arg1, str and arrayInt are read differently for each order, as Run shows.
/// </summary>
[System.Serializable]
public class BattleObserverData
{
	public BATTLE_ORDER order;
	public int arg1;
	public string str;
	public int[] arrayInt;
}

public class CSVBattleObserverData : ScriptableObject
{
	public List<BattleObserverData> observerData;
}

public class BattleObserver
{
	private BattleUICanvas battleUI;
	private List<BattleObserverData> observerDataList;
	private int listStep;
	private bool isText;
	private float waitTime;
	/// <summary>
	/// putIndex and spId hold the card index or SP id the script awaits; 0 means nothing is
	/// pending.
	/// </summary>
	private int putIndex = 0;
	private int putPosition = 0;
	private int spId = 0;

	public bool isObserve { get; private set; }
	public bool isStop { get; private set; }
	public bool isExit { get; private set; }

	//======================================

	static private List<BattleObserverData> observerDataListName(string name)
	{
		var csv = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVBattleObserverData>("csv", name);
		return csv.observerData;
	}

	public void Initialize(BattleMain script, string name)
	{
		battleUI = script.BattleUICanvas;
		observerDataList = observerDataListName(name);
		listStep = 0;
		isObserve = true;
	}

	public void Run(float deltaTime)
	{
		if (isObserve == false)
			return;

		if (isExit)
			return;

		// Executes orders back to back within one frame; a pass stops at a running wait, an
		// unfinished text or a pending event, and the method returns once the list is used up.
		while (isExit == false)
		{
			if (observerDataList.Count <= listStep)
				return;

			// Example: arg1 2 with 0.5 per frame takes four frames to reach 0, and the fifth frame
			// runs the next order.
			if (0 < waitTime)
			{
				waitTime -= deltaTime;
				break;
			}
			if (isText || 0 < putIndex || 0 < spId)
			{
				break;
			}

			var data = observerDataList[listStep];
			listStep += 1;
			switch (data.order)
			{
			case BATTLE_ORDER.STOP:
				isStop = 0 < data.arg1;
				break;

			case BATTLE_ORDER.WAIT:
				waitTime = data.arg1;
				break;

			case BATTLE_ORDER.TEXT:
				// The UI callback clears this flag, which holds the loop until the text is done.
				isText = true;
				battleUI.UIText(data.str, data.arg1,
					() => { isText = false; }
				);
				break;

			case BATTLE_ORDER.IMAGE_ADD:
				{
					// arrayInt needs at least four entries: offset x and y, then scale x and y.
					Vector2 offset = new Vector2(data.arrayInt[0], data.arrayInt[1]);
					Vector2 scale = new Vector2(data.arrayInt[2], data.arrayInt[3]);
					battleUI.UIImageAdd(data.arg1, data.str, offset, scale);
				}
				break;

			case BATTLE_ORDER.IMAGE_DEL:
				battleUI.UIImageDel(data.arg1);
				break;

			case BATTLE_ORDER.IMAGE_MOV:
				{
					// str must parse as a float, and arrayInt must hold at least two entries.
					float time = float.Parse(data.str);
					Vector2 offset = new Vector2(data.arrayInt[0], data.arrayInt[1]);
					battleUI.UIImageMov(data.arg1, time, offset);
				}
				break;

			case BATTLE_ORDER.SET_SP:
				BattleInstance.Instance.SetPlayerSP(data.arg1);
				BattleInstance.Instance.ActRun(1f);
				break;

			case BATTLE_ORDER.EVENT_PUT:
				putIndex = data.arg1;
				putPosition = int.Parse(data.str);
				break;

			case BATTLE_ORDER.EVENT_SP:
				spId = data.arg1;
				break;

			case BATTLE_ORDER.EXIT:
				isObserve = false;
				isExit = true;
				break;
			}
		}
	}

	/// <summary>
	/// While observing, only the card whose index the script awaits is allowed; otherwise every
	/// card is.
	/// </summary>
	public bool isEventPutCard(BattleMain.BattleCard battleCard)
	{
		if (isObserve)
			return putIndex == battleCard.index;
		return true;
	}

	/// <summary>
	/// Lane 1 is the default outside the script.
	/// </summary>
	public int getEventPutPosition()
	{
		if (isObserve)
			return putPosition;
		return 1;
	}

	public bool isEventUseSP(SPAttack sp)
	{
		if (isObserve)
			return spId == sp.spId;
		return true;
	}

	/// <summary>
	/// Clearing putIndex lets the next Run continue the script.
	/// </summary>
	public void EventPutCard(BattleMain.BattleCard battleCard)
	{
		if (isObserve && isEventPutCard(battleCard))
		{
			putIndex = 0;
			BattleInstance.Instance.ActRun(1f);
		}
	}

	public void EventUseSP(SPAttack sp)
	{
		if (isObserve && isEventUseSP(sp))
		{
			spId = 0;
			BattleInstance.Instance.ActRun(1f);
		}
	}
}

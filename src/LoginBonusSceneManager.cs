/*
 * Runs the login bonus scene. When mTodayFirstLogin is 1 it goes straight to the main page;
 * otherwise it requests lgn1110 and shows the login bonus lists one after another. For each list,
 * the view modal lays out the days and reports today's cell. After short waits, an effect on that
 * cell and a stamp animation, the receive modal lists today's rewards, and closing it moves on to
 * the next list. viewCount, advanced by GetLoginBonusList, is the shared cursor over the lists,
 * and the main page follows once no list with rewards remains.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoginBonusSceneManager : SceneRoot
{
    /// <summary>
    /// Values double as keys for createModalList; GetModalListNumber maps them to indexes in
    /// modalObjectList, which must hold the view prefab first and the receive prefab second.
    /// </summary>
    private enum ModalType
    {
        None = -1,
        LoginBonusView = 0, 
        LoginBonusReceive = 1
    }

    [SerializeField]
    private Image imgSceneBG;

    [SerializeField]
    private List<GameObject> modalObjectList;

    /// <summary>
    /// Cursor over the login bonus lists, kept across calls to GetLoginBonusList; it only grows, so
    /// each list slot is offered at most once.
    /// </summary>
    private int viewCount;
    /// <summary>
    /// True while the current list comes from the event lists and false for the common list; it is
    /// handed to the view modal.
    /// </summary>
    private bool loginBonusType;

    private Dictionary<ModalType, GameObject> createModalList = new Dictionary<ModalType, GameObject>();

    private NodeDataLGN1110 nodeDataLGN1110 = new NodeDataLGN1110();

    public override IEnumerator SceneStart()
    {
        Init();
        yield return null;
    }

    public override IEnumerator SceneEnd()
    {
        yield return null;
    }

    private void Init()
    {
        // A value of 1 skips both the request and the bonus display.
        if (UserData.Instance.mTodayFirstLogin == 1) { GotoMain(); return; }

        ConnectLGN1110<NodeDataLGN1110>(success => 
        {
            nodeDataLGN1110 = success;

            if (nodeDataLGN1110.common == null && nodeDataLGN1110.@event == null)
            {
                GotoMain();
                return;
            }

            SettingLoginBonus();
        });
    }

    private void SettingLoginBonus()
    {
        // Each call takes the next list; a fresh LoginBonusList with null rewards marks the end of
        // the lists.
        var usedLoginBonusList = GetLoginBonusList();

        if (usedLoginBonusList.reward == null)
        {
            GotoMain();
            return;
        }

        imgSceneBG.sprite = AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("image", usedLoginBonusList.image);
        imgSceneBG.gameObject.SetActive(true);

        ModalControl(true, ModalType.LoginBonusView);
        // Init lays out the cells and calls back at once with today's cell. Each later step nests
        // inside the previous step's completion callback, so the effect, stamp and receive modal
        // run strictly in order.
        GetModalScript<LoginBonusViewModal>(ModalType.LoginBonusView).Init(loginBonusType, usedLoginBonusList, todayObject =>
        {
            // A list with no reward on today's day has no cell to stamp or receive; the next list follows.
            if (todayObject == null)
            {
                // Closing first frees the dictionary key, so the recursive call can open the view
                // modal again.
                ModalControl(false, ModalType.LoginBonusView);
                SettingLoginBonus();
                return;
            }
            StartCoroutine(Wait(0.25f, () =>
            {
                GetModalScript<LoginBonusViewModal>(ModalType.LoginBonusView).EffectStart(todayObject.transform, () => 
                {
                    StartCoroutine(Wait(0.25f, () => 
                    {
                        todayObject.GetComponent<LoginBonusViewModalChildObject>().AnimStamp(() =>
                        {
                            StartCoroutine(Wait(0.5f, () =>
                            {
                                ModalControl(false, ModalType.LoginBonusView);
                                ModalControl(true, ModalType.LoginBonusReceive);
                                // The day comes from today's cell, and every reward on that day is
                                // listed, even when the view showed only one cell for it.
                                GetModalScript<LoginBonusReceiveModal>(ModalType.LoginBonusReceive).Init(GetTodayLoginBonusData(usedLoginBonusList, todayObject.GetComponent<LoginBonusViewModalChildObject>().GetRewardData().days), () =>
                                {
                                    ModalControl(false, ModalType.LoginBonusReceive);
                                    // Moving to the next list repeats this whole chain until no
                                    // list remains.
                                    SettingLoginBonus();
                                });
                            }));
                        });
                    }));
                });
            }));
        });
    }

    private IEnumerator Wait(float someWait, System.Action someNextAction)
    {
        yield return new WaitForSeconds(someWait);
        someNextAction();
    }

    /// <summary>
    /// Returns the next list by viewCount. With priority 0 the common list comes first and the
    /// event lists follow; with any other priority the event lists come first and the common list
    /// comes last. Past the end it returns a fresh list whose rewards are null.
    /// </summary>
    private LoginBonusList GetLoginBonusList()
    {
        LoginBonusList tmpLoginBonusList = new LoginBonusList();

        if (nodeDataLGN1110.priority == 0)
        {
            if (viewCount == 0)
            {
                //  登録前共通ログインボーナス
                tmpLoginBonusList = nodeDataLGN1110.common;
                loginBonusType = false;
            }
            else
            {
                if (nodeDataLGN1110.@event == null) { return tmpLoginBonusList; }
                if (viewCount - 1 >= nodeDataLGN1110.@event.Count) { return tmpLoginBonusList; }
                //  登録後ログインボーナス
                tmpLoginBonusList = nodeDataLGN1110.@event[viewCount - 1];
                loginBonusType = true;
            }
        }
        else
        {
            if (nodeDataLGN1110.@event == null) //  登録後ログインボーナスがない
            {
                if (viewCount == 0)
                {
                    //  登録前共通ログインボーナス
                    tmpLoginBonusList = nodeDataLGN1110.common;
                    loginBonusType = false;
                }
                else
                {
                    return tmpLoginBonusList;
                }
            }
            else
            {
                if (viewCount >= nodeDataLGN1110.@event.Count)
                {
                    // With two event lists, viewCount 0 and 1 pick events, 2 picks the common
                    // list, and 3 returns the empty list.
                    if (viewCount >= nodeDataLGN1110.@event.Count + 1) { return tmpLoginBonusList; }
                    //  登録前共通ログインボーナス
                    tmpLoginBonusList = nodeDataLGN1110.common;
                    loginBonusType = false;
                }
                else
                {
                    //  登録後ログインボーナス
                    tmpLoginBonusList = nodeDataLGN1110.@event[viewCount];
                    loginBonusType = true;
                }
            }
        }

        // Advanced before the checks below, so the recursive calls move to the next slot instead
        // of retrying the same one.
        viewCount++;

        // A missing list, such as a null common list, is skipped by recursing to the next slot.
        if (tmpLoginBonusList == null)
        {
            return GetLoginBonusList();
        }

        //  ログインボーナスリストの報酬から最大値を出す
        int tmpRewardListMaxValue = 0;
        foreach (var reward in tmpLoginBonusList.reward)
        {
            if (tmpRewardListMaxValue < reward.days)
            {
                tmpRewardListMaxValue = reward.days;
            }
        }
        //  period_numがログインボーナスリストの報酬から最大値より大きいかどうか
        if (tmpRewardListMaxValue < tmpLoginBonusList.period_num)
        {
            tmpLoginBonusList = GetLoginBonusList();
        }

        return tmpLoginBonusList;
    }

    private int GetModalListNumber(ModalType someModalType)
    {
        int tmpListNumber = 0;

        // None or any other value logs a warning and falls back to index 0.
        switch (someModalType)
        {
            case ModalType.LoginBonusView:
                tmpListNumber = 0;
                break;
            case ModalType.LoginBonusReceive:
                tmpListNumber = 1;
                break;
            default:
                Debug.LogWarning("LoginBonusSceneManager ： GetModalListNumber ： " + someModalType + " ： Switch Case Not Found!!");
                break;
        }

        return tmpListNumber;
    }

    private List<LoginBonusList.Reward> GetTodayLoginBonusData(LoginBonusList someLoginBonusList, int someDay)
    {
        List<LoginBonusList.Reward> tmp = new List<LoginBonusList.Reward>();
        
        tmp.AddRange(someLoginBonusList.reward.FindAll(data => data.days == someDay));

        return tmp;
    }

    private void ModalControl(bool someOpenOrClose, ModalType someModalType)
    {
        var tmpModalListNumber = GetModalListNumber(someModalType);

        // Dictionary.Add throws on a duplicate key; the catch logs a warning and keeps the modal
        // already stored for that type.
        if (someOpenOrClose)
        {
            try
            {
                createModalList.Add(someModalType, ModalWindow.ModalObject(modalObjectList[tmpModalListNumber], "Modal BG", "Modal Main"));
            }
            catch (System.Exception)
            {
                Debug.LogWarning("LoginBonusSceneManager : ModalControl : " + someModalType + " : Open : There Is Data Of Same Key!!".Yellow());
            }
        }
        else
        {
            if (createModalList.ContainsKey(someModalType))
            {
                ModalWindow.SetClose(createModalList[someModalType]);

                createModalList.Remove(someModalType);
            }
            else
            {
                Debug.LogWarning("LoginBonusSceneManager : ModalControl : " + someModalType + " : Close : There Is Data Not Found!!".Yellow());
            }
        }
    }

    private GameObject GetModalObject(ModalType someModalType)
    {
        if (createModalList.ContainsKey(someModalType))
        {
            return createModalList[someModalType];
        }
        else
        {
            Debug.LogWarning("LoginBonusSceneManager : GetModalObject : " + someModalType + " : There Is Data Not Found!!".Yellow());
            return null;
        }
    }

    /// <summary>
    /// Falls back to default(T), which is null for component types, when the modal is not open or
    /// lacks the component.
    /// </summary>
    private T GetModalScript<T>(ModalType someModalType)
    {
        if (createModalList.ContainsKey(someModalType))
        {
            if (createModalList[someModalType].GetComponent<T>() != null)
            {
                return createModalList[someModalType].GetComponent<T>();
            }

            Debug.LogWarning("LoginBonusSceneManager : GetModalScript : " + someModalType + " : There Is Type Not Attach!!".Yellow());
            return default(T);
        }

        Debug.LogWarning("LoginBonusSceneManager : GetModalScript : " + someModalType + " : There Is Data Not Found!!".Yellow());
        return default(T);
    }

    /// <summary>
    /// Sends a request shaped as node_param holding code lgn1110, and passes the typed response to
    /// the callback.
    /// </summary>
    private void ConnectLGN1110<T>(System.Action<T> someSuccessAction)
    {
        Dictionary<string, object> node_param = new Dictionary<string, object>
        {
            { "code", "lgn1110" },
        };

        Dictionary<string, object> reqDic = new Dictionary<string, object>
        {
            { "node_param", node_param },
        };
        PrideTor.NetworkManager.Instance.Connect<T>(ConnectionCode.lgn1110, reqDic, Success => someSuccessAction(Success));
    }

    private void GotoMain()
    {
        SceneController.Instance.GotoNextScene(SceneName.MAINPAGE);
    }

}

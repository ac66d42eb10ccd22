/*
 * Lists sub episodes grouped by memory, filtered by three genre buttons. Awake wires each button
 * to BtnOnOffChange, which narrows the filter to one genre or, when that genre is already the only
 * one selected, restores all three. Both paths rebuild the list through CreatePickUp. CreatePickUp
 * destroys the old items and creates a SubEpisodeButton for each memory that has content unlocked
 * by the user's cleared quest. Show and Hide slide the panel in from or out to x 640 while fading
 * it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using PrideTor;
using System;

/// <summary>
/// サブエピソード画面
/// </summary>
public class SubEpisode : MonoBehaviour
{
    [SerializeField] private CanvasGroup panel;
    [SerializeField] private Button humanBtn;
    [SerializeField] private Button topicBtn;
    [SerializeField] private Button otherBtn;
    [SerializeField] private GameObject subEpisodeLstItemBase;
    [SerializeField] private Image bgImg;
    [SerializeField] private GameObject content;
    public QuestMainController Questmaincontroller;
    public GameObject subEpisodePopUpBase;

    /// <summary>
    /// The active genre filter; holding all three genres means no filtering.
    /// </summary>
    private List<string> viewTargetLst = new List<string>() { "PERSON", "EVENT", "OTHER" };

    private Image humanBtnImg;
    private Image topicBtnImg;
    private Image otherBtnImg;

    /// <summary>
    /// Filled in Awake with the human, topic and other button images, in that order.
    /// </summary>
    private List<Image> btnImgLst = new List<Image>();

    /// <summary>
    /// The dimmed colour given to buttons whose genre is not selected.
    /// </summary>
    private Color offColor;

    /// <summary>
    /// Horizontal offset where the panel sits before sliding in and after sliding out.
    /// </summary>
    const float StartX = 640f;
    const float AnimationLength = 0.2f;

    void Awake()
    {
        humanBtnImg = humanBtn.GetComponent<Image>();
        topicBtnImg = topicBtn.GetComponent<Image>();
        otherBtnImg = otherBtn.GetComponent<Image>();

        btnImgLst.Add(humanBtnImg);
        btnImgLst.Add(topicBtnImg);
        btnImgLst.Add(otherBtnImg);

        humanBtn.onClick.AddListener(() =>
        {
            BtnOnOffChange("PERSON", humanBtnImg);
        });

        topicBtn.onClick.AddListener(() =>
        {
            BtnOnOffChange("EVENT", topicBtnImg);
        });

        otherBtn.onClick.AddListener(() =>
        {
            BtnOnOffChange("OTHER", otherBtnImg);
        });

        offColor = new Color(0.36862745098039215686274509803922f, 0.36862745098039215686274509803922f, 0.36862745098039215686274509803922f);
    }


    /// <summary>
    /// ANDボタンOnOffの表示切り替え
    /// </summary>
    void BtnOnOffChange(string target, Image btnImg)
    {
        // Tapping the only selected genre resets to all three. For example, with ["EVENT"]
        // selected, a tap on EVENT restores all genres, and a tap on PERSON gives ["PERSON"].
        if (viewTargetLst.Count == 1 && viewTargetLst.Contains(target))
        {
            for (int i = 0; i < btnImgLst.Count; i++)
            {
                btnImgLst[i].color = Color.white;
            }
            viewTargetLst.Clear();
            viewTargetLst = new List<string>() { "PERSON", "EVENT", "OTHER" };
        }
            
        else
        {
            // Any other tap selects just that genre: every button is dimmed and then the tapped
            // one is re-lit.
            viewTargetLst.Clear();
            
            viewTargetLst.Add(target);
            
            for (int i = 0; i < btnImgLst.Count; i++)
            {
                btnImgLst[i].color = offColor;
            }

            btnImg.color = Color.white;
        }
        

        CreatePickUp(viewTargetLst);
    }

    /// <summary>
    /// 表示切り替え
    /// </summary>
    public void SetActive(bool active)
    {
        // Acts only when the active state changes, so a repeated call does not restart the slide
        // tween.
        if (active)
        {
            if (!gameObject.activeSelf)
            {
                Show();
            }
        }
        else
        {
            if (gameObject.activeSelf)
            {
                Hide();
            }
        }
    }

    /// <summary>
    /// サブエピソードを表示
    /// </summary>
    public void Show()
    {
        // The object is activated before the tweens are added, so that they can animate it.
        gameObject.SetActive(true);
        RectTransform PanelRect = panel.GetComponent<RectTransform>();
        Vector2 oldPos = PanelRect.anchoredPosition;
        Vector2 newPos = new Vector2(0f, oldPos.y);
        PanelRect.anchoredPosition = new Vector2(StartX, oldPos.y);
        // Input stays blocked until the slide finishes, when the completion callback of PanelTween
        // turns raycasts back on.
        panel.blocksRaycasts = false;
        panel.alpha = 0f;

        GoTween PanelTween = new GoTween(panel.transform, AnimationLength, new GoTweenConfig().anchoredPosition(newPos).setEaseType(GoEaseType.QuadOut), (AbstractGoTween tween) => panel.blocksRaycasts = true);
        // The fade runs alongside the slide over the same 0.2 seconds.
        GoTween Image_Tween = new GoTween(panel, AnimationLength, new GoTweenConfig().floatProp("alpha", 1), null);

        Go.addTween(PanelTween);
        Go.addTween(Image_Tween);
    }

    /// <summary>
    /// サブエピソードを隠す
    /// </summary>
    public void Hide()
    {
        RectTransform PanelRect = panel.GetComponent<RectTransform>();
        Vector2 oldPos = PanelRect.anchoredPosition;
        Vector2 newPos = new Vector2(StartX, oldPos.y);
        // Input is blocked at once, and the object is deactivated only when the slide-out
        // completes.
        panel.blocksRaycasts = false;
        GoTween PanelTween = new GoTween(panel.transform, AnimationLength, new GoTweenConfig().anchoredPosition(newPos).setEaseType(GoEaseType.QuadOut), (AbstractGoTween tween) =>
        {
            gameObject.SetActive(false);
        });
        GoTween Image_Tween = new GoTween(panel, AnimationLength, new GoTweenConfig().floatProp("alpha", 0), null);

        Go.addTween(PanelTween);
        Go.addTween(Image_Tween);
    }

    public void CreateRoot()
    {
        // Resets the back button target, the filter and the button colours, then builds the full
        // list.
        Questmaincontroller.SetBackBtnType(BackBtnType.SubEpisode);

        viewTargetLst = new List<string>() { "PERSON", "EVENT", "OTHER" };
        for (int i = 0; i < btnImgLst.Count; i++)
        {
            btnImgLst[i].color = Color.white;
        }
        CreatePickUp(viewTargetLst);
    }

    public void SetBGPosition(Vector3 position)
    {
    }

    void ClearContentNode()
    {
        // Destroy takes effect at the end of the frame, so the children are still there while this
        // loop walks them.
        foreach (Transform node in content.gameObject.transform)
        {
            UnityEngine.Object.Destroy(node.gameObject);
        }
    }

    List<MemoryWorldData> CreateMemWorldDataLst(List<string> targetLst)
    {
        List<MemoryWorldData> memWorldDatalst = new List<MemoryWorldData>();
        // Three or more genres means all genres are selected, so MemoryWorld is used without
        // filtering.
        if (targetLst.Count >= 3)
        {
            memWorldDatalst = WORLDMEMORYSTATUS.MemoryWorld;
        }
        else
        {
            for (int i = 0; i < targetLst.Count; i++)
            {
                var selectMemData =
                    WORLDMEMORYSTATUS.MemoryWorld.FindAll(data => data.genre_type == targetLst[i]);
                if (selectMemData != null)
                {
                    memWorldDatalst.AddRange(selectMemData);
                }
            }
        }
        return memWorldDatalst;
    }

    SubEpisodeModeType GetModeType(string type)
    {
        switch (type)
        {
            case "EVENT": return SubEpisodeModeType.EPISODE_CURRENTEVENTS;
            case "PERSON": return SubEpisodeModeType.EPISODE_CHARACTER;
            case "OTHER": return SubEpisodeModeType.EPISODE_OTHER;
            default: return SubEpisodeModeType.NODATA;
        }
    }

    void CreatePickUp(List<string> targetLst)
    {
        ClearContentNode();

        List<MemoryWorldData> usedata = CreateMemWorldDataLst(targetLst);
        if (usedata.Count <= 0)
        {
            return;
        }

        // Sorted by ascending memory_id, so the buttons appear in memory order whatever the genre
        // order was.
        usedata.Sort((a, b) => { return a.memory_id - b.memory_id; });

        for (int i = 0; i < usedata.Count; i++)
        {
            // Keeps content whose open_quest_id is no greater than the normal-mode ClearQuestID;
            // for example, with ClearQuestID 10, content opened by quest 10 is kept and content
            // opened by quest 11 is not.
            List<MemoryWorldContentData> contentLst =
                WORLDMEMORYCONTENTSTATUS.MemoryWorldContent.FindAll(x => x.memory_id == usedata[i].memory_id &&
                !(x.open_quest_id > SingletonMonoBehaviour<UserData>.Instance.ClearQuestID));

            // A memory with no unlocked content gets no button.
            if (contentLst.Count <= 0)
            {
                continue;
            }

            GameObject go = Instantiate(subEpisodeLstItemBase);
            go.transform.SetParent(content.transform, false);
            SubEpisodeButton subEpisodeBtn = go.GetComponent<SubEpisodeButton>();
            // Starts the unread list empty before this memory's unread ids are collected.
            subEpisodeBtn.NewReadList.Clear();


            SubEpisodeModeType modeType = GetModeType(usedata[i].genre_type);

            bool isNew = false; 
            List<int> contentIdLst = new List<int>();
            for(int k = 0 ; k < contentLst.Count; k++)
            {
                contentIdLst.Add(contentLst[k].content_id);
            }

            // Any content id still in the controller's unread list marks the button as new and is
            // recorded for the read report sent later.
            if (Questmaincontroller.SubQuestUnReadList.Count > 0)
            {
                for (int k = 0; k < contentIdLst.Count; k++)
                {
                    if (Questmaincontroller.SubQuestUnReadList.Contains(contentIdLst[k]))
                    {
                        isNew = true;
                        //サブエピソードの未閲覧
                        subEpisodeBtn.NewReadList.Add(contentIdLst[k]);
                    }
                }
                
            }

            // Builds the title followed by each detail, separated by "<br>"; for example,
            // "A<br>x<br>y". SubEpisodePopup later splits the title off at the first break.
            string appearText = usedata[i].memory_name + "<br>";
            
            for (int j = 0; j < contentLst.Count; j++)
            {
                appearText += contentLst[j].content_detail;
                if (j < contentLst.Count - 1)
                {
                    appearText += "<br>";
                }
            }

            // The button needs this back reference to reach the popup prefab and the controller
            // when it is tapped.
            subEpisodeBtn.Subepisode = this;

            subEpisodeBtn.Init(modeType, usedata[i].memory_name, isNew, appearText);
        }
    }
}

/*
 * Drives the battle's overlay UI. Initialize stores the BattleMain and creates the stamp and image
 * dictionaries, so it has to run before SetPlayer, the stamp calls or the image calls. Short-lived
 * effects (used skill names, damage numbers, speech bubbles) are instantiated under effectRect at
 * slot positions from battleMain.BattleFieldCanvas. They are animated with GoKit chains or flows
 * whose time scale is read from BattleWait.timeScale, and destroyed in the completion handler.
 * Tutorial text and images are kept in fields so later calls can replace, move or close them, and
 * IClickObject closes the text when handed that same object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using MiniJSON;

public class BattleUICanvas : MonoBehaviour, IPointerClick
{
    /// <summary>
    /// Skill names, damage numbers, messages, tutorial text and images and debug windows are
    /// parented under effectRect; the per-player stamp UIs go under mainRect.
    /// </summary>
    [Header("RectTransform")]
    [SerializeField]
    [Tooltip("ダメージ、メッセージ")]
    RectTransform effectRect;
    [SerializeField]
    [Tooltip("UI")]
    RectTransform mainRect;

    [Header("対象選択中の説明メッセージ")]
    [SerializeField]
    [Tooltip("GameObject")]
    GameObject putSelectTextObject;
    [SerializeField]
    [Tooltip("GameObject")]
    GameObject spSelectTextObject;

    [Header("デッキ残り枚数表示")]
    [SerializeField]
    [Tooltip("BattleDeckCountUI")]
    BattleDeckCountUI battleDeckCountUI;

    [Header("バトルスキップ中の画面マスク")]
    [SerializeField]
    [Tooltip("GameObject")]
    GameObject skipMaskObject;

    [Header("クエストモードUI")]
    [SerializeField]
    [Tooltip("ストップボタン GameObject")]
    GameObject questStopObject;

    [Header("リプレイモードUI")]
    [SerializeField]
    [Tooltip("ストップボタン GameObject")]
    GameObject replayStopObject;
    [SerializeField]
    [Tooltip("早送りボタン GameObject")]
    GameObject replaySpeedObject;

    [Header("スキル表示")]
    [SerializeField]
    [Tooltip("右側の使用されたスキル表示")]
    GameObject rightSkillTextObject;
    [SerializeField]
    [Tooltip("左側のカードのスキル表示")]
    GameObject leftSkillTextObject;
    [SerializeField]
    [Tooltip("SP アタックの表示")]
    Text spAttackText;
    [SerializeField]
    [Tooltip("使用したスキル表示 prefab")]
    GameObject UseSkillNamePrefab;

    [Header("ダメージ表示")]
    [SerializeField]
    [Tooltip("GameObject")]
    GameObject damageViewPrefab;

    [Header("メッセージ表示")]
    [SerializeField]
    [Tooltip("プレイヤー GameObject")]
    GameObject battlePlayerMessagePrefab;
    [SerializeField]
    [Tooltip("ユニット GameObject")]
    GameObject battleUnitMessagePrefab;

    [Header("スタンプ表示")]
    [SerializeField]
    [Tooltip("GameObject")]
    GameObject battleStampUIPrefab;
    
    [Header("チュートリアル表示")]
    [SerializeField]
    [Tooltip("テキスト GameObject")]
    GameObject uiTextPrefab;
    [SerializeField]
    [Tooltip("イメージ GameObject")]
    GameObject uiImagePrefab;

    [Header("デバッグ表示")]
    [SerializeField]
    [Tooltip("GameObject")]
    GameObject battleDebugUIPrefab;

    /// <summary>
    /// Set by Initialize; every method that places UI on a card slot goes through its
    /// BattleFieldCanvas.
    /// </summary>
    BattleMain battleMain;
    /// <summary>
    /// Written by ViewSkill and ViewSkillClose to mark whether the left skill panel is open.
    /// </summary>
    bool isViewSkill = false;
    bool isViewCharge = false;
    bool isAnimation = false;
    /// <summary>
    /// The single tutorial text currently open; IClickObject acts only when handed this exact
    /// object and clears it before closing, so the close runs once.
    /// </summary>
    GameObject uiTextObject = null;
    /// <summary>
    /// Tutorial images keyed by a caller-chosen index, holding at most one image per index.
    /// </summary>
    Dictionary<int, GameObject> uiImageDic = null;
    /// <summary>
    /// Callback given to UIText, invoked once after the text's close fade and then cleared.
    /// </summary>
    Action uiTextClose = null;
    /// <summary>
    /// One stamp UI per player, filled by SetPlayer; StampUI and ViewStamp index it directly, so
    /// calling them for a player never passed to SetPlayer throws KeyNotFoundException.
    /// </summary>
    Dictionary<BattleMain.BattlePlayer, BattleStampUI> BattleStampUIDic = null;

    public void Initialize(BattleMain script)
    {
        battleMain = script;

        battleDeckCountUI.Initialize();

        leftSkillTextObject.SetActive(false);
        putSelectTextObject.SetActive(false);
        spSelectTextObject.SetActive(false);

        uiImageDic = new Dictionary<int, GameObject>();
        BattleStampUIDic = new Dictionary<BattleMain.BattlePlayer, BattleStampUI>();
    }

    /// <summary>
    /// クエスト中表示のUIの表示非表示
    /// </summary>
    public void SetQuest(bool isQuest)
    {
        questStopObject.SetActive(isQuest);
    }

    /// <summary>
    /// リプレイ中表示のUIの表示非表示
    /// </summary>
    public void SetReplay(bool isReplay)
    {
        replayStopObject.SetActive(isReplay);
        replaySpeedObject.SetActive(isReplay);
    }

    /// <summary>
    /// デバッグ中表示のUIの表示非表示
    /// </summary>
    public void SetDebugMode(bool isDebug)
    {
    }

    /// <summary>
    /// スタンプ表示など、プレイヤーのUIの表示
    /// </summary>
    public void SetPlayer(BattleMain.BattlePlayer player)
    {
        // The stamp UI is placed at the slot of the player's job card.
        RectTransform rect = battleMain.BattleFieldCanvas.GetBattlePositionTransform(player.jobCard.isThisSide, player.jobCard.battlePosition);

        GameObject obj = Instantiate(battleStampUIPrefab);
        // The local position is set before SetParent with worldPositionStays false, which keeps
        // local values, so the stamp lands at the slot's local coordinates inside mainRect.
        obj.transform.localPosition = rect.localPosition;
        obj.transform.SetParent(mainRect, false);

        // First sibling is drawn first, so the stamp sits behind everything else under mainRect.
        obj.transform.SetAsFirstSibling();

        BattleStampUI stampUI = obj.GetComponent<BattleStampUI>();
        stampUI.Initialize(battleMain);
        stampUI.SetPlayer(player);
        // Indexer assignment replaces an earlier entry for the same player instead of throwing.
        BattleStampUIDic[player] = stampUI;
    }

    /// <summary>
    /// 残りカード枚数の表示
    /// </summary>
    public void ViewMainPlayerDeckCount(int num)
    {
        battleDeckCountUI.SetPlayerDeckCount(num);
    }

    /// <summary>
    /// 対象選択中の説明文の表示
    /// </summary>
    public void ViewPutSelectMessage(bool isView)
    {
        // The two selection hints are exclusive: showing either hides the other, and passing false
        // hides both.
        putSelectTextObject.SetActive(isView);
        spSelectTextObject.SetActive(false);
    }

    public void ViewSPSelectMessage(bool isView)
    {
        putSelectTextObject.SetActive(false);
        spSelectTextObject.SetActive(isView);
    }

    /// <summary>
    /// 左側カードのアビリティ詳細表示
    /// </summary>
    public void ViewSkill(BattleMain.BattleCard card)
    {
        isViewSkill = true;

        // The panel is shown before the card is set on it.
        leftSkillTextObject.GetComponent<BattleSkillTextUI>().Show();
        leftSkillTextObject.GetComponent<BattleSkillTextUI>().SetSkillCard(card);
    }

    public void ViewSkillClose()
    {
        isViewSkill = false;
        leftSkillTextObject.GetComponent<BattleSkillTextUI>().Hide();
    }

    /// <summary>
    /// 使用したスキル名の表示
    /// </summary>
    public void AddUseSkill(BattleMain.BattleCard useCard, Skill skill)
    {
        // Wraps the skill name in a rich-text color tag whose hex code comes from the skill's
        // effect.
        string str = string.Format("<color=#{0}>{1}</color>", Skill.GetColorCode(skill.effect), skill.name);

        RectTransform pos = battleMain.BattleFieldCanvas.GetBattlePositionTransform(useCard.isThisSide, useCard.battlePosition);
        // Raises the label by half the slot's height; a slot at y 100 with height 200 puts the
        // label at y 200.
        Vector3 p = new Vector3(pos.localPosition.x, pos.localPosition.y + (pos.sizeDelta.y * 0.5f), pos.localPosition.z);

        GameObject obj = Instantiate(UseSkillNamePrefab, effectRect);
        obj.transform.localPosition = p;
        Text name = obj.GetComponent<Text>();
        name.text = str;

        // Fades in to white over 0.2s, holds 0.6s, fades to transparent over 0.2s: 1.0s at time
        // scale 1, 0.5s at BattleWait.timeScale 2, then the label is destroyed.
        GoTween tween1 = new GoTween(name, 0.2f, new GoTweenConfig()
            .colorProp("color", Color.white));

        GoTween tween2 = new GoTween(name, 0.2f, new GoTweenConfig()
            .colorProp("color", new Color(1,1,1,0)));

        GoTweenChain chain = new GoTweenChain();
        chain.append(tween1);
        chain.appendDelay(0.6f);
        chain.append(tween2);

        chain.autoRemoveOnComplete = true;
        chain.timeScale = BattleWait.timeScale;
        chain.play();
        chain.setOnCompleteHandler((action) =>
        {
            Destroy(obj);
        });
    }

    /// <summary>
    /// コスト以上のスキル表示
    /// </summary>
    public void ViewPutSelectSkillCard(BattleMain.BattleCard putCard)
    {
        // Only the first PUT_SELECT skill's name is shown; if the card has none, spAttackText is
        // left as it was.
        foreach (Skill skill in putCard.skillList)
        {
            if (skill.trigger == SKILL_TRIGGER.PUT_SELECT)
            {
                spAttackText.gameObject.SetActive(true);
                spAttackText.text = skill.name;
                break;
            }
        }
    }

    /// <summary>
    /// SPアタック表示
    /// </summary>
    public void ViewSPAttack(SPAttack sp)
    {
        spAttackText.gameObject.SetActive(true);
        // Shows the SP attack name and its sum on two lines.
        spAttackText.text = sp.name + System.Environment.NewLine + sp.sum;
    }

    /// <summary>
    /// SPアタック非表示
    /// </summary>
    public void ViewSPAttackClose()
    {
        spAttackText.gameObject.SetActive(false);
    }

    /// <summary>
    /// ダメージUI表示
    /// </summary>
    public void ViewDamage(int damage, Vector3 position, float delay)
    {
        // Only negative values are displayed; zero and positive damage return before anything is
        // created.
        if (damage >= 0)
            return;

        GameObject obj = Instantiate(damageViewPrefab);
        obj.transform.SetParent(effectRect, false);
        // Position is assigned in world space after parenting, so callers pass a world position.
        obj.transform.position = position;
        // Starts at zero scale so the number pops in with the first tween.
        obj.transform.localScale = Vector3.zero;

        NumberUI numUI = obj.GetComponent<NumberUI>();
        CanvasGroup group = obj.GetComponent<CanvasGroup>();

        float scaleSize = 1;
        if (damage >= 180)
        {
            numUI.Gap = 41;
            numUI.SignGap = 34;
            numUI.Size = new Vector2(50, 70);
            scaleSize = 1.6f;
        }
        else if (damage >= 100)
        {
            numUI.Gap = 38;
            numUI.SignGap = 31;
            numUI.Size = new Vector2(45, 63);
            scaleSize = 1.5f;
        }
        else
        {
            scaleSize = 1.4f;
        }

        numUI.Number = damage;

        // Timeline offset by delay: scale 0 to scaleSize in 0.25s and back to 1 by 0.5s; a
        // relative rise of 25 and fall of 25 over 0.6s, then a 5-unit bounce until 0.8s, for zero
        // net movement; alpha fades to 0 from 1.0s to 1.2s.
        GoTweenFlow tweenFlow = new GoTweenFlow();
        tweenFlow.insert(delay,
            new GoTween(obj.transform, 0.25f , new GoTweenConfig()
            .scale(Vector3.one * scaleSize).setEaseType(GoEaseType.Linear)));
        tweenFlow.insert(delay + 0.25f,
            new GoTween(obj.transform, 0.25f, new GoTweenConfig()
            .scale(Vector3.one)));
        tweenFlow.insert(delay,
            new GoTween(obj.transform, 0.3f , new GoTweenConfig()
            .anchoredPosition(new Vector2(0, 25), true).setEaseType(GoEaseType.QuadOut)));
        tweenFlow.insert(delay + 0.3f,
            new GoTween(obj.transform, 0.3f, new GoTweenConfig()
            .anchoredPosition(new Vector2(0, -25), true).setEaseType(GoEaseType.QuadIn)));
        tweenFlow.insert(delay + 0.6f,
            new GoTween(obj.transform, 0.1f, new GoTweenConfig()
            .anchoredPosition(new Vector2(0, 5), true).setEaseType(GoEaseType.QuadOut)));
        tweenFlow.insert(delay + 0.7f,
            new GoTween(obj.transform, 0.1f, new GoTweenConfig()
            .anchoredPosition(new Vector2(0, -5), true).setEaseType(GoEaseType.QuadIn)));
        tweenFlow.insert(delay + 1.0f,
            new GoTween(group, 0.2f, new GoTweenConfig()
            .floatProp("alpha",0, false)));
        tweenFlow.autoRemoveOnComplete = true;
        tweenFlow.timeScale = BattleWait.timeScale;
        tweenFlow.setOnCompleteHandler((tween) =>
        {
            // Unity's overloaded bool check skips Destroy when the object has already been
            // destroyed.
            if (obj)
            {
                Destroy(obj);
            }
        });
        tweenFlow.play();
    }

    /// <summary>
    /// プレイヤー、ユニットの時に表示するメッセージUI表示
    /// </summary>
    public void ViewMessage(BattleMain.BattleCard card, string message)
    {
        // With breakTime at 0 the chain's leading delay adds no time.
        float breakTime = 0;
        GameObject obj;

        RectTransform pos = battleMain.BattleFieldCanvas.GetBattlePositionTransform(card.isThisSide, card.battlePosition);

        // Player cards use the player prefab with a name line; unit cards show the message alone.
        if (card.isPlayer)
        {
            obj = Instantiate(battlePlayerMessagePrefab);
            obj.GetComponent<BattleMessageUI>().SetTextName(card.name);
            obj.GetComponent<BattleMessageUI>().SetTextMessage(message);
        }
        else
        {
            obj = Instantiate(battleUnitMessagePrefab);
            obj.GetComponent<BattleMessageUI>().SetTextMessage(message);
        }

        obj.transform.SetParent(effectRect, false);
        obj.transform.localPosition = pos.localPosition;
        obj.transform.localScale = Vector3.zero;

        // Scales in over 0.1s, stays for 2s, then the completion handler destroys it: 2.1s at time
        // scale 1.
        var tween = new GoTween(obj.transform, 0.1f, new GoTweenConfig()
            .scale(Vector3.one).setEaseType(GoEaseType.Linear));
        GoTweenChain chain = new GoTweenChain();
        chain.appendDelay(breakTime);
        chain.append(tween);
        chain.appendDelay(2);
        chain.autoRemoveOnComplete = true;
        chain.timeScale = BattleWait.timeScale;
        chain.play();
        chain.setOnCompleteHandler((action) =>
        {
            Destroy(obj);
        });
    }
    
    /// <summary>
    /// スタンプ表示
    /// </summary>
    public void StampUI(BattleMain.BattlePlayer player)
    {
        // Toggles the player's stamp selector: closes it if open, otherwise opens it.
        if (BattleStampUIDic[player].IsOpen)
        {
            BattleStampUIDic[player].CloseStampSelect();
        }
        else
        {
            BattleStampUIDic[player].OpenStampSelect();
        }
    }

    /// <summary>
    /// スタンプ表示
    /// </summary>
    public void ViewStamp(BattleMain.BattlePlayer player, int no)
    {
        BattleStampUIDic[player].ViewStamp(no);
    }

    /// <summary>
    /// 中央のバトルスキップ中の画面マスクを表示
    /// </summary>
    public void SkipMask(bool isMask)
    {
        skipMaskObject.SetActive(isMask);
    }

    /// <summary>
    /// Only one tutorial text exists at a time: a new call destroys the previous object immediately
    /// and replaces the stored close callback with the new one.
    /// </summary>
    public void UIText(string text, float time, Action close)
    {
        GameObject obj = Instantiate(uiTextPrefab);
        obj.transform.SetParent(effectRect, false);
        BattleMessageUI messageUI = obj.GetComponent<BattleMessageUI>();
        messageUI.SetTextMessage(text);

        if (uiTextObject != null)
        {
            Destroy(uiTextObject);
        }

        uiTextObject = obj;
        uiTextClose = close;

        // Reuses the prefab's UIPointerClickObject or adds one, then gives it this canvas and the
        // time value.
        UIPointerClickObject clickObj = (UIPointerClickObject)obj.GetComponent(typeof(UIPointerClickObject));
        if (clickObj == null)
        {
            clickObj = (UIPointerClickObject)obj.AddComponent(typeof(UIPointerClickObject));
        }
        clickObj.pointerClick = this;
        clickObj.clickTime = time;

        // The base image starts at half scale and fully transparent; the CanvasGroup is added if
        // missing because alpha is tweened on it, and IClickObject later reads the same component.
        Image image = messageUI.BaseImage;
        RectTransform rect = image.rectTransform;
        CanvasGroup group = image.gameObject.GetComponent<CanvasGroup>();
        if (group == null)
        {
            group = image.gameObject.AddComponent<CanvasGroup>();
        }
        rect.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        group.alpha = 0;

        // Fade and scale both start at offset 0 in the flow, so they run together over 0.2s.
        GoTween tweenFadeIn = new GoTween(group, 0.2f, new GoTweenConfig().floatProp("alpha", 1f));
        GoTween tweenScaleUp = new GoTween(rect, 0.2f, new GoTweenConfig().scale(1).setEaseType(GoEaseType.QuadOut));

        GoTweenFlow tweenFlow = new GoTweenFlow();
        tweenFlow.insert(0, tweenFadeIn);
        tweenFlow.insert(0, tweenScaleUp);
        tweenFlow.autoRemoveOnComplete = true;
        tweenFlow.play();
    }

    /// <summary>
    /// Objects other than the current tutorial text are ignored; clearing uiTextObject first means
    /// repeat calls during the 0.2s fade do nothing.
    /// </summary>
    public void IClickObject(GameObject obj)
    {
        if (uiTextObject == obj)
        {
            uiTextObject = null;

            BattleMessageUI messageUI = obj.GetComponent<BattleMessageUI>();
            Image image = messageUI.BaseImage;
            RectTransform rect = image.rectTransform;
            CanvasGroup group = image.gameObject.GetComponent<CanvasGroup>();

            // Reverses the opening animation: alpha back to 0 and scale back to 0.5 over 0.2s,
            // after which the callback runs and the object is destroyed.
            GoTween tweenFadeIn = new GoTween(group, 0.2f, new GoTweenConfig().floatProp("alpha", 0f));
            GoTween tweenScaleUp = new GoTween(rect, 0.2f, new GoTweenConfig().scale(0.5f).setEaseType(GoEaseType.QuadOut));

            GoTweenFlow tweenFlow = new GoTweenFlow();
            tweenFlow.insert(0, tweenFadeIn);
            tweenFlow.insert(0, tweenScaleUp);
            tweenFlow.autoRemoveOnComplete = true;
            tweenFlow.setOnCompleteHandler((_tween) =>
            {
                if (uiTextClose != null)
                {
                    uiTextClose();
                    uiTextClose = null;
                }
                Destroy(obj);
            });
            tweenFlow.play();
        }
    }

    /// <summary>
    /// Adds a tutorial image at a local position and size, with its sprite loaded from the "image"
    /// asset bundle by name.
    /// </summary>
    public void UIImageAdd(int imageIndex, string imageName, Vector2 pos, Vector2 size)
    {
        GameObject obj = Instantiate(uiImagePrefab);
        obj.transform.SetParent(effectRect, false);
        RectTransform imageRect = obj.GetComponent<RectTransform>();
        imageRect.localPosition = pos;
        imageRect.sizeDelta = size;

        obj.GetComponent<Image>().sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("image", imageName);

        // An image already stored at this index fades out and is destroyed, so the index then
        // holds only the new image.
        UIImageDel(imageIndex);
        uiImageDic[imageIndex] = obj;

        Image image = obj.GetComponent<Image>();
        Color color = image.color;
        // Keeps the prefab's color but starts at alpha 0, then tweens back to the original color
        // over 0.2s.
        image.color = new Color(color.r, color.g, color.b, 0);
        GoTween tweenFadeIn = new GoTween(image, 0.2f, new GoTweenConfig().colorProp("color", color));
        Go.addTween(tweenFadeIn);
    }

    public void UIImageDel(int imageIndex)
    {
        // A missing index does nothing. The entry is removed at once, so an add at the same index
        // during the fade stores its new image cleanly.
        if (uiImageDic.ContainsKey(imageIndex))
        {
            GameObject imageObj = uiImageDic[imageIndex];
            uiImageDic.Remove(imageIndex);
            Image image = imageObj.GetComponent<Image>();
            Color color = image.color;
            GoTween tweenFadeOut = new GoTween(image, 0.2f, new GoTweenConfig().colorProp("color", new Color(color.r, color.g, color.b, 0)));
            tweenFadeOut.setOnCompleteHandler((_tween) =>
            {
                // Stops any tween still targeting the transform, such as a looping move from
                // UIImageMov, before the object is destroyed.
                imageObj.transform.TweensDestroy();
                Destroy(imageObj);
            });
            Go.addTween(tweenFadeOut);
        }
    }

    public void UIImageMov(int imageIndex, float time, Vector2 pos)
    {
        if (uiImageDic.ContainsKey(imageIndex))
        {
            GameObject imageObj = uiImageDic[imageIndex];
            // Moves the image to pos over time; iterations of -1 make GoKit repeat the tween
            // without limit, until UIImageDel removes the image.
            GoTween tweenMove = new GoTween(imageObj.transform, time, new GoTweenConfig().localPosition(pos).setIterations(-1));
            Go.addTween(tweenMove);
        }
    }

    public void DebugWindow(BattleMain.BattleCard card, List<string> debugMenus, List<Action> debugActions)
    {
        GameObject obj = Instantiate(battleDebugUIPrefab);
        BattleDebugUI debugUI = obj.GetComponent<BattleDebugUI>();
        debugUI.Initialize(debugMenus, debugActions);
        obj.transform.SetParent(effectRect, false);
        // The window opens at the card object's local position inside effectRect.
        obj.transform.localPosition = card.battleCardObject.transform.localPosition;

        // Called after the window is added, this recalculates the EventSystem's input modules.
        EventSystem.current.UpdateModules();
    }
}

/*
 * Drives one hand card's on-screen behaviour: it builds the card image, lets the player drag the
 * card onto a battlefield slot, and animates the card's energy gauge. OnBeginDrag records the
 * card's resting transform. OnDrag moves the card, and Update checks each frame which slot lies
 * under the pointer. OnEndDrag then either hands the card to the battle interface or tweens it
 * back to the recorded transform. The static reservation index is shared by every hand card, so
 * while one card is reserved for play no card reports a valid drop slot. The PutSelectHold and
 * PutReserve methods let the battle logic steer the card during and after a drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

public class BattleHandCardUI : BattleCardUI, IBeginDragHandler, IDragHandler, IEndDragHandler {

    /// <summary>
    /// カード拡大スケール
    /// </summary>
    float dragScale = 1.2f;

    /// <summary>ドラッグ中</summary>
    bool isDragging;

    /// <summary>
    /// Set between PutReserve and PutStart or PutReserveCancel; while true, OnBeginDrag refuses to
    /// start a drag.
    /// </summary>
    bool isPutReserve;
    /// <summary>Z軸奥行き移動用にソート順で持つ</summary>
    int siblingIndex;

    /// <summary>カードのイメージの位置アニメーション用</summary>
    Transform cardImageTransform;
    /// <summary>バトルメインスクリプトのI/F</summary>
    IBattleHandCardUI iBattle;
    /// <summary>バトルメインスクリプト</summary>
    BattleMain battleMain;
    /// <summary>Y座標計算のため保持</summary>
    RectTransform panelRectTransform;

    /// <summary>カード位置（中央）からのタップ地点差分</summary>
    UnityEngine.Vector2 tapPosition;

    /// <summary>
    /// Transform captured in OnBeginDrag; the return tweens in PutSelectHoldCancel and
    /// toBeginDragTransformAnimation go back to these values.
    /// </summary>
    UnityEngine.Vector3 beginDragLocalPosition;
    UnityEngine.Vector3 beginDragLocalScale;
    UnityEngine.Quaternion beginDragLocalQuaternion;
    Vector2 beginDragMeshSize;

    /// <summary>ドラッグ中の移動回転用途</summary>
    UnityEngine.Vector3 moveRotation3;
    /// <summary>ドラッグ中位置変化判定用</summary>
    UnityEngine.Vector3 oldLocalPosition;
    /// <summary>ドラッグ中の座標保持</summary>
    Vector2 DragScreenPosition;

    /// <summary>
    /// Last drop-target result seen by Update, kept so IActionPutSelect fires only when the slot or
    /// the over-a-slot state changes.
    /// </summary>
    bool IsDragPut;
    int DragPutPosition;

    /// <summary>予約カードID</summary>
    static int _putReserveCardIndex;

    /// <summary>
    /// Set once the full-energy flash has played, so repeated full readings don't flash again;
    /// cleared when energy drops.
    /// </summary>
    bool isFlashed;
    /// <summary>
    /// Last energy shown (fvalue + fup), compared with the next call to choose between the flash,
    /// rise and fall animations.
    /// </summary>
    float _energy = 1f;

    public GoTweenFlow putTween { get; private set; }

    /// <summary>
    /// Index of the card currently reserved for play, or 0 for none; isPutPosition treats any value
    /// above 0 as "no drop allowed".
    /// </summary>
    public static int PutReserveCardIndex {
        get { return _putReserveCardIndex; }
        set { _putReserveCardIndex = value; }
    }


    /// <summary>
    /// ドラッグ中以外アニメーション禁止
    /// </summary>
    public UnityEngine.Transform CardImageTransform {
        get {
            return cardImageTransform;
        }
    }

    /// <summary>
    /// カード初期化
    /// </summary>
    /// <param name="script"></param>
    public void Initialize (BattleMain script) {
        battleMain = script;
        iBattle = script;
        // The parent panel is the space in which pointer positions and drop distances are
        // measured.
        panelRectTransform = (RectTransform)transform.parent.GetComponent<RectTransform>();
        // カードビューの初期化
        base.Initialize(script);

    }
    /// <summary>
    /// カードにデータをセット
    /// </summary>
    public void SetBattleCardStatus(BattleMain.BattleCard battleCard) {

        // Only the own side's cards get their status and an _EnergyRand value seeded from the card
        // index; the other side's image only gets its type set.
        if (battleCard.isThisSide) {
            this.battleCard = battleCard;

            GameObject cardImageUIObjectIns = Instantiate(cardImageUIObject);
            cardImageUI = cardImageUIObjectIns.GetComponent<CardImageUI>();
            cardImageUI.SetStatus(battleCard.CardStatus, CARD_IMAGE_TYPE.BATTLE_HAND);


            CardImageUI.cardImageMaterial.SetFloat("_EnergyRand", (float)battleCard.index);


            cardImageUIObjectIns.transform.localPosition = UnityEngine.Vector3.zero;
            // The scale is shrunk before SetParent, which is called with worldPositionStays false,
            // so the local zero position and reduced scale carry over unchanged under this card.
            cardImageUIObjectIns.transform.localScale *= 0.24f;
            cardImageUIObjectIns.transform.SetParent(transform, false);
            cardImageTransform = cardImageUIObjectIns.transform;

        } else {

            GameObject cardImageUIObjectIns = Instantiate(cardImageUIObject);
            cardImageUI = cardImageUIObjectIns.GetComponent<CardImageUI>();
            cardImageUI.Type = CARD_IMAGE_TYPE.BATTLE_HAND;

    
            cardImageUIObjectIns.transform.localPosition = UnityEngine.Vector3.zero;
            cardImageUIObjectIns.transform.localScale *= 0.24f;
            cardImageUIObjectIns.transform.SetParent(transform, false);
            cardImageTransform = cardImageUIObjectIns.transform;
        }
    }


    /// <summary>
    /// カードドラッグされている時
    /// </summary>
    public void PutSelectHoldStart(int pos) {
        // Kills running tweens first so the slot-preview tween isn't fought by a return or scale
        // tween.
        GoKitEx.TweensDestroy(transform, false);
        siblingIndex = transform.GetSiblingIndex();
        transform.SetAsLastSibling();

        RectTransform rt = battleMain.BattleFieldCanvas.GetBattlePositionTransform(battleCard.isThisSide, pos);



        GoTweenConfig config = new GoTweenConfig();

        Vector3 v3 = rt.localPosition;
        v3.z = transform.localPosition.z;
        // Aims 30% of the slot's height below the slot centre while keeping the card's own depth;
        // for a 200-high slot, the target sits 60 units lower.
        v3.y -= rt.sizeDelta.y * 0.3f;

        config.localPosition(v3, false);

        Vector3 vx = rt.rotation.eulerAngles;
        vx.y = transform.rotation.eulerAngles.y;

        config.rotation(Quaternion.Euler(vx), false);

        Vector3 vs = rt.localScale;


        config.scale(vs * dragScale, false);        // マイナスだとuGUIのCanvasサイズと親のDrawSize算出がおかしくなる。
        config.setEaseType(GoEaseType.QuadInOut);

        GoTween tween = new GoTween(transform, 0.2f, config);
        Go.addTween(tween);
    }

    /// <summary>
    /// カードドラッグを解除したとき
    /// </summary>
    public void PutSelectHoldCancel() {

        // Returns to the transform saved in OnBeginDrag, so this is only meaningful after a drag
        // has started.
        GoKitEx.TweensDestroy(transform);
        transform.SetSiblingIndex(siblingIndex);

        cardImageUI.SetPutSkillIcon(false);

        GoTweenConfig config = new GoTweenConfig()
        .localPosition(beginDragLocalPosition, false)
        .scale(beginDragLocalScale, false)
        .localRotation(beginDragLocalQuaternion, false)
        .setEaseType(GoEaseType.QuadInOut);


        GoTween tween = new GoTween(transform, 0.2f, config);
        Go.addTween(tween);

    }
    /// <summary>
    /// カードをドラッグでおいた時とはまたちょっと違う引数
    /// </summary>
    public void PutSelectHoldEnd() {
        GoKitEx.TweensDestroy(transform);

        transform.SetSiblingIndex(siblingIndex);
    }

    /// <summary>
    /// カードがプレイされた瞬間
    /// </summary>
    public void PutStart() {
        if (battleCard != null) {

            isPutReserve = false;
            // Clears the shared reservation only if this card holds it, so another card's
            // reservation stays intact.
            if (_putReserveCardIndex == battleCard.index) {
                _putReserveCardIndex = 0;
            }
        }

        cardImageUI.SetPutSkillIcon(false);

    }


    /// <summary>
    /// カードがプレイされた瞬間
    /// </summary>
    /// <param name="pos"></param>
    public void PutReserve(int pos) {
        if (battleCard != null) {
            isPutReserve = true;
            // Publishing the index blocks every hand card's isPutPosition until PutStart or
            // PutReserveCancel resets it.
            _putReserveCardIndex = battleCard.index;

            putTween = battleMain.BattleFieldCanvas.SetPutTween(false, battleCard, pos);
        }
    }
    public void PutReserveCancel() {
        isPutReserve = false;

        // シブリング戻し
        toBeginDragTransformAnimation();

        _putReserveCardIndex = 0;
        cardImageUI.SetPutSkillIcon(false);
    }

    /// <summary>
    /// バトル中UI表示用　フロート値をセット
    /// </summary>
    /// <param name="fvalue"></param>
    public void ViewEnergyFloatValue(float fvalue, float fup = 0) {

        Material mat = CardImageUI.cardImageMaterial;

        // Stops any gauge tween still running on this material so the new target isn't overwritten
        // by an older one.
        GoKitEx.TweensDestroy(mat);

        // Full energy staying full: the gauge is set directly and, the first time only, _White
        // jumps to 1 and fades to 0 over 0.2 s as a flash.
        if (_energy == 1 && fvalue == 1) {

            // 使用可能状態のまま、フラッシュ済みでなければフラッシュ開始
            if (isFlashed == false) {

                mat.SetFloat("_Energy", fvalue);

                // フラッシュ開始
                isFlashed = true;


                mat.SetFloat("_White", 1f);


                var chain = new GoTweenChain();


                var tween2 =
                   new GoTween(mat, 0.2f, new GoTweenConfig().materialFloat(0, "_White", false));

                chain.append(tween2);

                chain.autoRemoveOnComplete = true;


                chain.timeScale = BattleWait.timeScale;
                chain.play();

            }


        } else if (_energy < fvalue + fup) {

            // エネルギー増加中は1秒アニメーション
            var tween1 =
                new GoTween(mat, 1.0f, new GoTweenConfig().materialFloat(fvalue + fup, "_Energy", false));

            tween1.timeScale = BattleWait.timeScale;
            Go.addTween(tween1);
        } else {

            // A fall or an unchanged partial value snaps in 0.2 s to fvalue alone and re-arms the
            // flash.
            isFlashed = false;
            // エネルギー減少中は0.2秒で反映
            var tween1 =
                new GoTween(mat, 0.2f, new GoTweenConfig().materialFloat(fvalue, "_Energy", false));

            tween1.timeScale = BattleWait.timeScale;
            Go.addTween(tween1);
        }
        _energy = fvalue + fup;
    }
    void OnApplicationFocus(bool hasFocus) {

        bool pause = (!hasFocus);

        // A drag that is interrupted by losing focus is rolled back in the same way as a drop
        // outside any slot.
        if (isDragging && pause) {

            isDragging = false;

            toBeginDragTransformAnimation();
            iBattle.IActionPutCancel();

            cardImageUI.SetPutSkillIcon(false);
        }
    }

    void Update() {

        base.Update();

        if (isDragging) {
            
            // The drop target is polled here rather than in OnDrag, so it also reacts when the
            // slots change while the pointer is still.
            int pos;
            bool bret = isPutPosition(DragScreenPosition, out pos);
            if (IsDragPut != bret || DragPutPosition != pos) {

                IsDragPut = bret;
                DragPutPosition = pos;

                iBattle.IActionPutSelect(bret, battleCard, pos);
            }
        }

        if (cardImageTransform != null) {
            // カードの傾き調整
            if (isDragging) {
                // カードの移動速度で傾きを反映
                Vector2 moveDistance = new Vector2(transform.localPosition.x - oldLocalPosition.x, transform.localPosition.y - oldLocalPosition.y);
                float rMove = 4f;
                float rMax = 40f;
                // Tilt follows per-frame movement: moving 5 units right gives (0, -20, 0). After a
                // 0.2 lerp from rest this becomes (0, -4, 0), and the magnitude is clamped to 40
                // degrees.
                Vector3 rotation3 = new Vector3(moveDistance.y * rMove, -moveDistance.x * rMove, 0f);
                moveRotation3 = Vector3.Lerp(moveRotation3, rotation3, 0.2f);

                // 移動角度上限
                moveRotation3 = Vector3.ClampMagnitude(moveRotation3, rMax);

                // 移動・指定角度
                Quaternion rotation = Quaternion.Euler(this.moveRotation3) * transform.rotation;
                cardImageTransform.rotation = rotation;
            } else {
                // 回転を戻す
                cardImageTransform.localRotation = Quaternion.identity;
            }
            // Taken after the tilt, so the next frame measures only that frame's movement.
            oldLocalPosition = transform.localPosition;
        }
    }


    /// <summary>
    /// ドラッグ中カードをもとに戻す
    /// </summary>
    void toBeginDragTransformAnimation() {
        // The return takes 0.2 s, scaled by BattleWait.timeScale. The sibling order is restored
        // only when the chain completes, so the card stays drawn on top while it travels back.
        GoKitEx.TweensDestroy(transform, true);

 
        GoTweenChain chain = new GoTweenChain();
 
         {
            GoTweenConfig config = new GoTweenConfig()
                .localPosition(beginDragLocalPosition, false)
                .scale(beginDragLocalScale, false)
                .localRotation(beginDragLocalQuaternion, false)
                .setEaseType(GoEaseType.QuadInOut);
            GoTween tween = new GoTween(transform, 0.2f, config);

            chain.append(tween);

        }



        chain.autoRemoveOnComplete = true;


        chain.timeScale = BattleWait.timeScale;
        chain.play();

        chain.setOnCompleteHandler((action) => {
            transform.SetSiblingIndex(siblingIndex);
        });

    }



    #region 【継承・実装】BeginDrag/Drag/EndDrag/IsRaycastLocationValid...EventTriggerと同時使用はNG？

    /// <summary>
    /// 【継承】ドラック開始時の処理（ビューのタップタップ開始と等価扱い）
    /// </summary>
    /// <param name="data"></param>
    public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData data) {

        if (iBattle == null) {
            return;
        }
        // リザーブ中のカードはドラッグ、スワイプ、カードビューのタップ不可
        if (isPutReserve)
            return;

        //自分の手札以外ではカード演出不能
        if (!battleCard.isHandCard) {
            return;
        }

        //　カードのドラッグ開始判定
        if (!iBattle.IActionPutStartEnabled(battleCard)) {
            return;
        }

        // モーション振動中で戻り中はドラグ開始不可
        List<GoTween> tweens = Go.tweensWithTarget(transform);
        // A card still tweening, for example returning from an earlier drag, can't be picked up,
        // so its saved begin transform isn't overwritten mid-animation.
        if (tweens != null && tweens.Count > 0) {
            return;
        }
        isDragging = true;

        iBattle.IActionPutStart(battleCard);

        cardImageUI.SetPutSkillIcon(true);
        beginDragLocalPosition = new UnityEngine.Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        beginDragLocalQuaternion = transform.localRotation;
        beginDragLocalScale = transform.localScale;

        // 大きくする
        GoTweenConfig config =
            new GoTweenConfig()
            .scale(beginDragLocalScale * dragScale, false)
            .localRotation(Quaternion.identity, false)            
            .setEaseType(GoEaseType.QuadInOut);


        GoTween tween = new GoTween(transform, 0.2f, config);
        Go.addTween(tween);

        // Z軸奥行き移動のためソート順に格納
        siblingIndex = transform.GetSiblingIndex();
        // Moving to the last sibling draws the dragged card above the other hand cards;
        // siblingIndex lets it be put back later.
        transform.SetAsLastSibling();

        
        RectTransformUtility.ScreenPointToLocalPointInRectangle(panelRectTransform, data.position, data.pressEventCamera, out DragScreenPosition);
        tapPosition = new Vector2(DragScreenPosition.x, DragScreenPosition.y);
        // tapPosition is the grab offset from the card centre, so OnDrag keeps the touched point
        // under the pointer instead of snapping the centre to it.
        tapPosition -= new Vector2(transform.localPosition.x, transform.localPosition.y);
    }

    /// <summary>
    /// Returns the first allowed slot whose centre is within half the slot's diagonal of the
    /// pointer. For a 100x100 slot that radius is about 70.7 units, measured in the panel's space.
    /// selectPos stays -1 when there is no hit.
    /// </summary>
    bool isPutPosition(UnityEngine.Vector2 screenPosition, out int selectPos)
    {

        bool retb = false;
        selectPos = -1;
        if (_putReserveCardIndex > 0)
            return false;


        List<int> selectPositions;
        bool cret = iBattle.IActionPutEnabled(battleCard, out selectPositions);
        if (cret == false)
        {
            return false;
        }


        foreach (int i in selectPositions) {
            RectTransform rt = battleMain.BattleFieldCanvas.GetBattlePositionTransform(battleCard.isThisSide, i);

            Vector2 pos = rt.localPosition - panelRectTransform.localPosition;

            float d = Vector2.Distance(screenPosition, pos);
            // The radius uses the slot's sizeDelta diagonal, so the hit area is a circle rather
            // than the slot rectangle.
            float sd = Vector2.Distance(Vector2.zero, rt.sizeDelta);

            if (sd * 0.5f > d) {
                retb = true;
                selectPos = i;
                break;
            }
        }



        return retb;


    }


    /// <summary>
    /// 【継承】ドラック推移処理
    /// </summary>
    /// <param name="data"></param>
    public void OnDrag(UnityEngine.EventSystems.PointerEventData data) {

        if (!isDragging) {
            return;
        }

       
        UnityEngine.RectTransformUtility.ScreenPointToLocalPointInRectangle(panelRectTransform, data.position, data.pressEventCamera, out DragScreenPosition);

        UnityEngine.Vector3 newPos = DragScreenPosition - tapPosition;
        // Keeps the depth captured at drag start so only x and y follow the pointer.
        newPos.z = beginDragLocalPosition.z;
        transform.localPosition = newPos;
    }

    /// <summary>
    /// 【継承】
    ///【継承】ドラック終了時の処理　
    /// </summary>
    /// <param name="data"></param>
    public void OnEndDrag(UnityEngine.EventSystems.PointerEventData data) {
        if (!isDragging) {
            return;
        }
        isDragging = false;

        UnityEngine.RectTransformUtility.ScreenPointToLocalPointInRectangle(panelRectTransform, data.position, data.pressEventCamera, out DragScreenPosition);
        int pos;
        // The slot is re-checked at the release point rather than taken from Update's last result.
        if (isPutPosition(DragScreenPosition, out pos))
        {
            iBattle.IActionPutCard(battleCard, pos);

        } else
        {
            toBeginDragTransformAnimation();

            iBattle.IActionPutCancel();
            cardImageUI.SetPutSkillIcon(false);
        }

    }

    /// <summary>
    /// While dragging, the card reports its raycast location as invalid, so the pointer's hits go
    /// to whatever lies beneath it.
    /// </summary>
    public bool IsRaycastLocationValid(UnityEngine.Vector2 sp, UnityEngine.Camera eventCamera) {
        return !isDragging;
    }

    #endregion
}

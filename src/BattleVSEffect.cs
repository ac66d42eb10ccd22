/*
 * Plays the versus intro between the two players. SetPlayer fills the name and portrait for one
 * side, chosen by isThisSide, so it is called for both sides before PlayVSEffect. The coroutine
 * shakes both backgrounds, slides portraits and names in and back out, and shrinks the portraits.
 * It then waits 3 battle seconds through BattleWait before hiding and destroying the object. Most
 * tweens take their time scale from BattleWait.timeScale, read once when the coroutine starts.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class BattleVSEffect : MonoBehaviour
{
    [SerializeField]
    [Tooltip("プレイヤーBG Image")]
    RectTransform playerBGRect;
    [SerializeField]
    [Tooltip("相手プレイヤーBG Image")]
    RectTransform enemyBGRect;
    [SerializeField]
    [Tooltip("プレイヤーイメージ Image")]
    RectTransform playerRect;
    [SerializeField]
    [Tooltip("相手プレイヤーイメージ Image")]
    RectTransform enemyRect;
    [SerializeField]
    [Tooltip("プレイヤー名 Text")]
    RectTransform playerNameRect;
    [SerializeField]
    [Tooltip("相手プレイヤー名 Text")]
    RectTransform enemyNameRect;

    public void PlayVSEffect()
    {
        StartCoroutine(AnimationStart());
    }
    
    public void SetPlayer(BattleMain.BattlePlayer player)
    {
        Image image;
        if (player.isThisSide)
        {
            playerNameRect.GetComponent<Text>().text = player.jobCard.name;
            image = playerRect.GetComponentInChildren<Image>();
        }
        else
        {
            enemyNameRect.GetComponent<Text>().text = player.jobCard.name;
            image = enemyRect.GetComponentInChildren<Image>();
        }

        // Non-enemy jobs load from the "job" bundle by the card's id number; enemies use the image
        // named in their enemy data from the "enemy" bundle.
        if (player.jobType != Battle.JobType.ENEMY)
        {
            image.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("job", ("job_im_vs" + player.jobCard.idNum));
        }
        else
        {
            image.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("enemy", player.enemyData.vs_image);
        }
    }
    
    IEnumerator AnimationStart()
    {
        // Captured once, so later changes to BattleWait.timeScale do not reach these tweens,
        // though the final BattleWait still reads the current value.
        float speed = BattleWait.timeScale;
        RectTransform mainTrans = GetComponent<RectTransform>();
        {
            RectTransform trans = enemyBGRect;
            // Each background tweens toward its mirrored X for 15 iterations of 0.2s, 3 seconds at
            // speed 1.
            Vector3 pos = new Vector3(-trans.localPosition.x, trans.localPosition.y, trans.localPosition.z);
            // 背景オブジェクトの移動　0.2sec * 15回、X座標を反転
            GoTween tween = new GoTween(trans, 0.2f, new GoTweenConfig().localPosition(pos).setIterations(15));
            tween.timeScale = speed;
            Go.addTween(tween);
        }
        {
            RectTransform trans = playerBGRect;
            Vector3 pos = new Vector3(-trans.localPosition.x, trans.localPosition.y, trans.localPosition.z);
            // 背景オブジェクトの移動1　0.2sec * 15回、X座標を反転
            GoTween tween = new GoTween(trans, 0.2f, new GoTweenConfig().localPosition(pos).setIterations(15));
            tween.timeScale = speed;
            Go.addTween(tween);
        }
        // Side comes from the sign of x; x of exactly 0 counts as the right side. With width 1280
        // and x -300, the element starts at -1580, slides to -300 in 0.6s, drifts to -284 over
        // 2.2s and exits to 980 in 0.2s. At x 300 it starts at 1580, drifts to 284 and exits to
        // -980.
        Action<RectTransform> moveAction = (_trans) =>
        {
            Vector3 pos = _trans.localPosition;
            float temp1 = mainTrans.sizeDelta.x;
            float temp2 = mainTrans.sizeDelta.x;
            float borderX = 16;
            if (_trans.localPosition.x < 0)
            {
                temp1 = -temp1;
            }
            else
            {
                borderX = -borderX;
                temp2 = -temp2;
            }
            Vector3 posPre = new Vector3(pos.x + temp1, pos.y, pos.z);
            Vector3 posTo = new Vector3(pos.x, pos.y, pos.z);
            Vector3 posBorder = new Vector3(pos.x + borderX, pos.y, pos.z);
            Vector3 posEnd = new Vector3(pos.x + temp2, pos.y, pos.z);
            _trans.localPosition = posPre;
            // [VS]オブジェクトX　位置調整　0.6秒で 画面外 ⇒ 0.0
            GoTween tweenMove1 = new GoTween(_trans, 0.6f, new GoTweenConfig().localPosition(posTo));
            // [VS]オブジェクトX　位置調整　2.2秒で 0.0 ⇒ ±16.0
            GoTween tweenMove2 = new GoTween(_trans, 2.2f, new GoTweenConfig().localPosition(posBorder));
            // [VS]オブジェクトX　位置調整　0.2秒で ±16.0 ⇒ 画面外
            GoTween tweenMove3 = new GoTween(_trans, 0.2f, new GoTweenConfig().localPosition(posEnd));
            GoTweenChain chain = new GoTweenChain();
            chain.append(tweenMove1);
            chain.append(tweenMove2);
            chain.append(tweenMove3);
            chain.autoRemoveOnComplete = true;
            chain.timeScale = speed;
            chain.play();
        };
        moveAction(playerRect);
        moveAction(enemyRect);
        moveAction(playerNameRect);
        moveAction(enemyNameRect);

        // These scale tweens are added without the captured speed.
        Action<Image> scaleAction = (image) =>
        {
            // イメージのスケール　2.7秒で 1.25 ⇒ 1.0
            Transform trans = image.transform;
            trans.localScale = new Vector3(1.25f, 1.25f, 1);
            GoTween tweenScale = new GoTween(trans, 2.7f, new GoTweenConfig().scale(1).setEaseType(GoEaseType.Linear));
            Go.addTween(tweenScale);
        };
        scaleAction(playerRect.GetComponentInChildren<Image>());
        scaleAction(enemyRect.GetComponentInChildren<Image>());

        // Waits 3.0s of battle time, which stops while BattleWait.isPause is set; the object is
        // hidden at once and destroyed 0.1s later.
        yield return new BattleWait(3.0f);
        //close
        gameObject.SetActive(false);
        Destroy(gameObject,0.1f);
    }
}

/*
 * Opens or closes a dialog by tweening the scale of the mObjDialog transform from the
 * MenuOptionDialogBase on the given object over 0.3 seconds, then runs the optional callback when
 * the tween completes.
 */
using UnityEngine;
using UnityEngine.UI;
public class DialogController : MenuOptionDialogBase
{
    /// <summary>
    /// アニメーション時間
    /// </summary>
    [SerializeField]
    [Range(0.1f, 2.0f)]
    float mAdjDialogScaleAnimTime;

    /// <summary>
    /// 開始
    /// </summary>
    void Start()
    {

    }
    /// <summary>
    /// フレーム毎の処理
    /// </summary>
    void Update()
    {

    }
    /// <summary>
    /// 開閉アクション
    /// </summary>
    public void Anim_Dialog(GameObject someObj, bool someFlg, System.Action someAction = null)
    {
        // Open
        if (someFlg)
        {
            // Activated first so the scale-up is visible; the tween starts from the dialog's
            // current scale, not from zero.
            someObj.SetActive(true);


            Go.to(someObj.GetComponent<MenuOptionDialogBase>().mObjDialog.transform,0.3f, new GoTweenConfig()
                .scale(new Vector3(1.0f,1.0f,1.0f))
                .setEaseType(GoEaseType.BackIn).onComplete((AbstractGoTween next) =>
                {
                    if(someAction != null)
                    {
                   
                       someAction();
                    }
                }));
        }
        else
        {

            Go.to(someObj.GetComponent<MenuOptionDialogBase>().mObjDialog.transform,0.3f, new GoTweenConfig()
                .scale(new Vector3(0.0f,0.0f,1.0f))
                .setEaseType(GoEaseType.BackOut).onComplete((AbstractGoTween next) =>
                {
                    if(someAction != null)
                    {

                        someAction();
                    }

                    // Deactivation waits until after the shrink and the callback, so both happen
                    // while the object is still active.
                    someObj.SetActive(false);

                }));
        }
    }
}

/*
 * A dialog that plays its open animation whenever it is enabled and its close animation when it is
 * disabled, with the close callback deactivating the object again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// 読み込みに時間がかかる処理中に制御を返すためのポップアップ
public class LoadPopup : DialogController
{
	public GameObject TwoButton;
	public Text PositiveButtonText;
	public Text NegativeButtonText;

	public GameObject OneButton;
	public Text ButtonText;

	public Text TitleText;

	private static Action box;

	private void OnEnable()
	{
		Anim_Dialog(this.gameObject, true, () =>{return;});
	}
	
	private void OnDisable()
	{
		Anim_Dialog(this.gameObject, false, () => {
            this.gameObject.SetActive(false);
            return;
        });
	}

	void Start () {}

	void Update () {}
}

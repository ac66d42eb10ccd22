/*
 * Shows the current difficulty. Two per-frame streams check the user data's IsHard flag, and
 * whichever condition holds sets the label to "Hard" or "Normal", so the label follows changes
 * without any event from the user data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class DifficulityImage : MonoBehaviour
{
	public QuestMainController Questmaincontroller;
	public Text Difficulity;

	void Start()
	{
		this.UpdateAsObservable()
			.Where(x => !SingletonMonoBehaviour<UserData>.Instance.IsHard)
			.Subscribe(_ =>
			{
				Difficulity.text = "Normal";
			});

		this.UpdateAsObservable()
			.Where(x => SingletonMonoBehaviour<UserData>.Instance.IsHard)
			.Subscribe(_ =>
			{
				Difficulity.text = "Hard";
			});
	}

	void Update()
	{
	}
}

/*
 * Shows a paged modal in which each page has a sprite loaded from the "image" asset bundle, a
 * message and an indicator image. Init must run first: it raises the scene camera's depth, builds
 * the pages by cloning template objects, fills in the texts and wires the three buttons. Update
 * then polls the scroll selector's page index each frame, updates the message and indicators, and
 * switches the left, right and close buttons. OnDestroy sets the camera depth back to 2.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class OnetimeModal : MonoBehaviour
{
	[Header("ウインドウオブジェクト")]
    [Tooltip("タイトル Text"), SerializeField] private Text titleText = null;

	[Tooltip("ページ RectTransform"), SerializeField] private RectTransform pageRect = null;
	[Tooltip("ボール GameObject"), SerializeField] private GameObject pageObject = null;

	[Tooltip("スクロール ScrollSnapSelector"), SerializeField] private ScrollSnapSelector scroll = null;

	[Tooltip("メイン GameObject"), SerializeField] private GameObject mainObject = null;

	[Tooltip("左 GameObject"), SerializeField] private GameObject leftObject = null;
	[Tooltip("右 GameObject"), SerializeField] private GameObject rightObject = null;

	[Tooltip("メッセージ Text"), SerializeField] private Text messageText = null;

	[Tooltip("ボタン GameObject"), SerializeField] private GameObject nextButtonObject = null;
    [Tooltip("ボタンテキスト Text"), SerializeField] private Text nextButtonText = null;

	private Camera rcamera;

	/// <summary>
	/// One indicator image per page, indexed by page number, so Update can dim all of them and
	/// highlight the current one.
	/// </summary>
	private List<Image> ballImageList;

	private List<string> messageList;

	private int pageNow;
	private int pageMax;

	private bool isEndPage = false;

	/// <summary>
	/// Messages are indexed by page, so the list needs at least one entry per image, and
	/// messages[0] must exist. The close button runs closeAction and then closes this window.
	/// </summary>
	public void Init(string title, List<string> images, List<string> messages, string closeButtonName, Action closeAction)
	{
		rcamera = GameObject.Find("SceneController Camera").GetComponent<Camera>();
		rcamera.depth = 4;

		titleText.text = title;

		SetImages(images);

		messageList = messages;
		messageText.text = messageList[0];

		nextButtonText.text = closeButtonName;

		leftObject.GetComponent<Button>().onClick.AddListener(() =>
		{
			onClickLeftButton();
		});
		rightObject.GetComponent<Button>().onClick.AddListener(() =>
		{
			onClickRightButton();
		});
		nextButtonObject.GetComponent<Button>().onClick.AddListener(() =>
		{
			closeAction();
			ModalWindow.SetClose(gameObject);
		});
	}

	private void SetImages(List<string> imageNameList)
	{
		int count = imageNameList.Count;
		pageMax = count;
		// Starting at -1 makes the first Update see a different value in scroll.hIndex and draw
		// the first page.
		pageNow = -1;

		ballImageList = new List<Image>();

    	scroll.HorizontalPages = count;

		RectTransform mainParentRect = (RectTransform)mainObject.transform.parent;
		// The parent is widened to hold every page, e.g. a width of 600 with 3 images becomes
		// 1800.
		mainParentRect.sizeDelta = new Vector2(mainParentRect.sizeDelta.x * count, mainParentRect.sizeDelta.y);

        for (int i = 0; i < pageMax; i++)
        {
		  GameObject main;
		  GameObject page;

		  Sprite sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("image", imageNameList[i]);

		  // Page 0 reuses the template objects, and every later page is a clone placed under the
		  // same parent.
		  if (i == 0)
		  {
			  main = mainObject;
			  page = pageObject;
		  }
		  else
		  {
			  main = Instantiate(mainObject);
			  main.transform.SetParent(mainParentRect, false);

			  page = Instantiate(pageObject);
			  page.transform.SetParent(pageRect, false);
		  }

		  main.GetComponent<Image>().sprite = sprite;

		  ballImageList.Add(page.GetComponent<Image>());
		}
	}

	private void onClickRightButton()
    {
		// This only moves the scroll selector's index. Update picks up the change on a later
		// frame, and clicks on the last page are ignored.
		if (pageNow < pageMax - 1)
		{
			scroll.forcePositionUpdate =true;
			scroll.hIndex = pageNow + 1;
		}
	}

	private void onClickLeftButton()
    {
		if (pageNow > 0)
		{
			scroll.forcePositionUpdate = true;
			scroll.hIndex = pageNow - 1;
		}
	}

	// Update is called once per frame
	void Update ()
    {
		if (pageNow != scroll.hIndex)
		{
			pageNow = scroll.hIndex;

			messageText.text = messageList[pageNow];

			// Every indicator is dimmed to half alpha before the current one is set to full white.
			for (int i = 0; i < pageMax; i++)
			{
				ballImageList[i].color = new Color(1, 1, 1, 0.5f);
			}
			ballImageList[pageNow].color = Color.white;

			if (pageNow == pageMax - 1)
			{
				isEndPage = true;
			}
		}

		leftObject.SetActive(pageNow > 0);

		// The right arrow shows until the last page, and the close button appears only there, or
		// at once when there is a single page.
		if (pageNow < pageMax - 1)
		{
			rightObject.SetActive(true);
			nextButtonObject.SetActive(false);
		}
		else
		{
			rightObject.SetActive(false);
			nextButtonObject.SetActive(true);
		}
	}

	void OnDestroy()
	{
		// rcamera is assigned only in Init, so this depends on Init having run.
		rcamera.depth = 2;
	}
}

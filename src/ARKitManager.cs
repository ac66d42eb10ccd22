/*
 * Runs an ARKit scene in which a tap on a detected horizontal plane places one deck object and the
 * next accepted tap removes it. SceneStart calls init, which wires the buttons and restarts the AR
 * session, and then opens a mode modal that sets planeMode. planeMode later decides how a new deck
 * is oriented and which local axis the up and down buttons move it along. Update forwards touches
 * to a hit test, and CreateARDeckArea toggles deckActive, the plane meshes and the screenshot
 * button together. ARCaptchaScreen renders the camera to a PNG file and then offers sharing or a
 * gallery save, and OnDestroy stops plane detection.
 */
using System.Collections;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.iOS;
using UnityEngine.UI;
using System;

public class ARKitManager : SceneRoot
{
    [SerializeField, Header("検出した平面に配置するObject")]
    private GameObject ARKitDeckPrefab = null;
    [SerializeField, Header("Objectの向きの基準となるカメラ")]
    private Camera FirstPersonCamera = null;
    [SerializeField, Header("平面未検出の際表示するパネル")]
    private GameObject SerchPanel = null;
    [SerializeField, Header("モードセレクトモーダル")]
    private GameObject ARModeSelectModal = null;
    [SerializeField, Header("スクリーンショットの際のframe")]
    private ARScreenShotFrame arFrame = null;
    [SerializeField, Header("DECKEDITに戻るボタン")]
    private Button BackEditBtn = null;
    [SerializeField, Header("Screenshotボタン"), Tooltip("Screenshotボタン")]
    private Button PicBtn = null;
    [SerializeField, Header("拡大縮小ボタン"), Tooltip("拡大ボタン")]
    private Button ExpandBtn = null;
    [SerializeField, Tooltip("縮小ボタン")]
    private Button ReduceBtn = null;
    [SerializeField, Header("上昇下降ボタン"), Tooltip("上昇ボタン")]
    private Button UpBtn = null;
    [SerializeField, Tooltip("下降ボタン")]
    private Button DownBtn = null;
    [SerializeField, Tooltip("モード切り替えボタン")]
    private Button ModeChangeBtn = null;

    /// <summary>
    /// Path of the last screenshot written by ARCaptchaScreen; it is deleted before the next
    /// capture, so at most one such file is kept.
    /// </summary>
    string PicFileName = null;
    /// <summary>
    /// True while a deck exists; each accepted tap in CreateARDeckArea flips it, so taps alternate
    /// between placing and removing.
    /// </summary>
    bool deckActive = false;
    /// <summary>
    /// Set by the mode modal's buttons: true for the first (plane) choice, false for the second
    /// (space) choice.
    /// </summary>
    bool planeMode = false;

    /// <summary>
    /// The single placed deck, which the expand, reduce, up and down buttons act on.
    /// </summary>
    GameObject ARDeck;
    const string DECKNAME = "Arcard";

    /// <summary>
    /// Only used to destroy anchors when leaving through the back button.
    /// </summary>
    UnityARAnchorManager ARAnchorManager = new UnityARAnchorManager();

    /// <summary>
    /// Gate for SceneStart; init sets it synchronously, so the WaitUntil passes on its first check.
    /// </summary>
    bool sceneInit = false;

    /// <summary>
    /// Resets the gate before init so the mode modal opens only after listeners are wired and the
    /// session is restarted.
    /// </summary>
    public override IEnumerator SceneStart()
    {
        sceneInit = false;
        init();

        yield return new WaitUntil(() => sceneInit);

        ModeChangeModal();
    }

    public override IEnumerator SceneEnd()
    {
        yield break;
    }

    void init()
    {
        PicFileName = null;

        arFrame.FrameInit();
        BackEditBtn.onClick.AddListener(() => OnClickBeButton());
        PicBtn.onClick.AddListener(() => OnClickPicButton());
        ModeChangeBtn.onClick.AddListener(() => OnClickModeChange());

        ExpandBtn.onClick.AddListener(() => OnClickExpand());
        ReduceBtn.onClick.AddListener(() => OnclickReduce());
        UpBtn.onClick.AddListener(() => OnClickUp());
        DownBtn.onClick.AddListener(() => OnClickDown());

        ResetScene();
        sceneInit = true;
    }

    
    /// <summary>
    /// Only the touch count is checked here; PlaneARMode itself keeps only a touch in its Began
    /// phase, so a held finger places once.
    /// </summary>
    void Update()
    {
        if (Input.touchCount > 0)
        {
            PlaneARMode();
        }
    }

    private void OnDestroy()
    {
        ARKitDetectionOff();
    }
    /// <summary>
    /// Converts the first touch to viewport coordinates (0 to 1 on each axis) because the ARKit hit
    /// test takes normalized points, and tests only against detected planes within their extents.
    /// </summary>
    void PlaneARMode()
    { 
        Touch _touch = Input.GetTouch(0);
        if (_touch.phase == TouchPhase.Began)
        {
            Vector3 touchPosition = Camera.main.ScreenToViewportPoint(_touch.position);
            ARPoint point = new ARPoint{
                x = touchPosition.x,
                y = touchPosition.y
            };
            List<ARHitTestResult> hitResults = UnityARSessionNativeInterface.GetARSessionNativeInterface().HitTest(point, ARHitTestResultType.ARHitTestResultTypeExistingPlaneUsingExtent);
            if (hitResults.Count > 0)
            {
                
                // The break keeps only the first result, so one tap creates or removes at most one
                // deck.
                foreach (var hitResult in hitResults)
                {
                    Vector3 position = UnityARMatrixOps.GetPosition(hitResult.worldTransform);
                    CreateARDeckArea(new Vector3(position.x, position.y, position.z));
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Same flow as PlaneARMode, but the hit test is against feature points, so no detected plane
    /// is needed.
    /// </summary>
    void FuturePointARMode()
    {//検出されたものと接触の場合、配置する
        Touch _touch = Input.GetTouch(0);
        if (_touch.phase == TouchPhase.Began)
        {
            Vector3 touchPosition = Camera.main.ScreenToViewportPoint(_touch.position);
            ARPoint point = new ARPoint
            {
                x = touchPosition.x,
                y = touchPosition.y
            };
            List<ARHitTestResult> hitResults = UnityARSessionNativeInterface.GetARSessionNativeInterface().HitTest(point, ARHitTestResultType.ARHitTestResultTypeFeaturePoint);
            if (hitResults.Count > 0)
            {

                foreach (var hitResult in hitResults)
                {
                    Vector3 position = UnityARMatrixOps.GetPosition(hitResult.worldTransform);
                    CreateARDeckArea(new Vector3(position.x, position.y, position.z));
                    break;
                }
            }
        }
    }

    public void OnClickExpand()
    {//ARDeck拡大
        GameObject obj = ARDeck;
        // Adds 0.2 on every axis per press, so a scale of 1 becomes 1.2, then 1.4.
        obj.transform.localScale += new Vector3(0.2f, 0.2f, 0.2f);
    }
    public void OnclickReduce()
    {//ARDeck縮小
        GameObject obj = ARDeck;
        Vector3 reduceSize = new Vector3(0.2f, 0.2f, 0.2f);
        // Only x is checked, which assumes uniform scale. From 1.0, each press removes 0.2 until x
        // is no longer above 0.2 (a rounding error above counts as 0.2), so the scale never reaches
        // zero or goes negative.
        if(obj.transform.localScale.x > reduceSize.x && !Mathf.Approximately(obj.transform.localScale.x, reduceSize.x))
        {
            obj.transform.localScale -= reduceSize;
        }
    }

    /// <summary>
    /// Translate moves in the deck's local space: plane mode moves 0.1 along local z, space mode
    /// 0.1 along local y.
    /// </summary>
    public void OnClickUp()
    {//ARDeck上昇
        GameObject obj = ARDeck;
        if (planeMode)
        {
            obj.transform.Translate(0, 0, 0.1f);
        }else if(!planeMode)
        {
            obj.transform.Translate(0, 0.1f, 0);
        }
    }
    public void OnClickDown()
    {//ARDeck下降
        GameObject obj = ARDeck;
        if (planeMode)
        {
            obj.transform.Translate(0, 0, -0.1f);
        }else if(!planeMode)
        {
            obj.transform.Translate(0, -0.1f, 0);
        }
    }

    /// <summary>
    /// The back button is disabled while the modal is open; "yes" shows no plane meshes, destroys
    /// anchors and returns to the previous scene, and "no" re-enables the button.
    /// </summary>
    private void OnClickBeButton()
    {
        Btnactive(false);
        ModalWindow.ModalYesNo("ARモード確認", "メインメニューに戻りますか？", () =>
        {
            PlaneSwitch(false);
            ARAnchorManager.Destroy();
            SingletonMonoBehaviour<SceneController>.Instance.BackScene();
        }, () =>
        {
            Btnactive(true);
        });
    }
    private void OnClickPicButton()
    {
    }
    /// <summary>
    /// Restarts the session and destroys the deck before reloading the ARKIT scene through the
    /// scene controller.
    /// </summary>
    public void OnClickModeChange()
    {
        ResetScene();
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.ARKIT,true);
    }
    /// <summary>
    /// Places the deck if none exists, otherwise removes it. Nothing happens unless IsTouchPress
    /// confirms a press that is not over UI, so taps on buttons do not toggle the deck.
    /// </summary>
    void CreateARDeckArea(Vector3 atPosition)
    {
        if (!IsTouchPress()) return;
        if (!deckActive)
        {
            ARDeck = Instantiate(ARKitDeckPrefab, atPosition, Quaternion.identity);
            ARDeck.name = DECKNAME;

            // Space mode: the deck faces the camera, is tilted 85 degrees about its own x axis and
            // is raised 0.5 units above the hit point.
            if (!planeMode)
            {
                Vector3 lookAtPos = FirstPersonCamera.transform.position;
                ARDeck.transform.LookAt(lookAtPos, ARDeck.transform.up);
                ARDeck.transform.Rotate(new Vector3(1, 0, 0), 85);
                ARDeck.transform.position += new Vector3(0, 0.5f, 0);
            }
            // Plane mode: the deck only turns toward the camera and stays at the hit point.
            if (planeMode)
            {
                Vector3 lookAtPos = FirstPersonCamera.transform.position;
                ARDeck.transform.LookAt(lookAtPos, ARDeck.transform.up);
            }
            // Plane meshes are hidden while a deck is shown and shown again after removal at 231.
            PlaneSwitch(false);
            deckActive = true;
            StartCoroutine(DeckActiveWaite());
            // The screenshot button is usable only while a deck exists.
            PicBtn.interactable = true;
        }
        else if (deckActive)
        {
            PlaneSwitch(true);
            DeckDestroy(ARDeck);
            deckActive = false;
            StartCoroutine(DeckActiveWaite());
            PicBtn.interactable = false;
        }
    }

    void ModeChangeModal()
    {
        // The modal is built from the prefab; each of its two callbacks sets planeMode and closes
        // the modal.
        GameObject modal = ModalWindow.ModalObject(ARModeSelectModal,"Modal BG","Modal Main",null,null);
        ARModeSelectModal ModeModal = modal.GetComponent<ARModeSelectModal>();
        ModeModal.TextSetting("ARモード確認", "平面に対してデッキを出現させる場合\n「平面モード」を選択してください\n\n空中にデッキを出現させる場合\n「空間モード」を選択してください","平面モード", "空間モード");
        ModeModal.EventSetting(() =>
        {
            planeMode = true;
            ModalWindow.SetClose(modal);    
        }, () =>
        {
            planeMode = false;
            ModalWindow.SetClose(modal);
        });
    }
    /// <summary>
    /// Null-safe destroy, so ResetScene can run before any deck exists.
    /// </summary>
    static void DeckDestroy(GameObject obj)
    {
        if (obj == null) return;
        Destroy(obj);
    }
    /// <summary>
    /// Enables or disables the MeshRenderer of every active object tagged "ArcorePlane"; objects
    /// without a MeshRenderer are skipped.
    /// </summary>
    static void PlaneSwitch(bool planeActive)
    {
        GameObject[] PlaneObj = GameObject.FindGameObjectsWithTag("ArcorePlane");
        foreach (GameObject obj in PlaneObj)
        {
            if (!obj.GetComponent<MeshRenderer>()) continue;
            MeshRenderer dropMesh = obj.GetComponent<MeshRenderer>();
            dropMesh.enabled = planeActive;
        }
    }
    IEnumerator DeckActiveWaite()
    {
        if (!deckActive)
        {
            while (deckActive == true)
            {
                yield return null;
            }
        }
        else
        {
            while (deckActive == false)
            {
                yield return null;
            }
        }
    }
    /// <summary>
    /// The call without arguments covers the mouse pointer, and the loop checks each touch by
    /// finger id; it returns false when no EventSystem exists.
    /// </summary>
    bool IsPointerOverGameObject()
    {
        var system = UnityEngine.EventSystems.EventSystem.current;
        if (system != null)
        {
            if (system.IsPointerOverGameObject()) return true;

            foreach (var touch in Input.touches)
            {
                if (system.IsPointerOverGameObject(touch.fingerId))
                {
                    return true;
                }
            }
        }
        return false;
    }
    bool IsTouchPress()
    {
        if (Input.GetMouseButton(0) && !IsPointerOverGameObject())
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Reads the whole file into memory; the length is cast to int, so the file must be under 2 GB.
    /// </summary>
    byte[] LoadArCapture(string path)
    {
        FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
        BinaryReader fileReader = new BinaryReader(fileStream);

        byte[] data = fileReader.ReadBytes((int)fileReader.BaseStream.Length);
        fileReader.Close();

        return data;
    }
    /// <summary>
    /// LoadImage resizes the texture to the decoded image, so width and height only set its initial
    /// size.
    /// </summary>
    Texture ReadArTexture(string path, int width, int height)
    {
        byte[] imgData = LoadArCapture(path);
        Texture2D texture = new Texture2D(width, height);
        texture.LoadImage(imgData);
        return texture;
    }
    /// <summary>
    /// Switches the screenshot frame, deletes the previous capture, then waits waittime seconds and
    /// until the frame object is active before capturing.
    /// </summary>
    IEnumerator ARCaptchaScreen(float waittime)
    {
        arFrame.FrameSwitch();

        if(PicFileName != null)
        {
            File.Delete(PicFileName);
        }

        yield return new WaitForSeconds(waittime);
        yield return new WaitUntil(() => arFrame.gameObject.activeSelf == true);

        // The camera renders into a screen-sized RenderTexture with a 24-bit depth buffer, its
        // previous target is restored, and ReadPixels copies from the active RenderTexture into an
        // RGB24 texture that is encoded as PNG.
        Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        RenderTexture rt = new RenderTexture(screenShot.width, screenShot.height, 24);
        RenderTexture prev = FirstPersonCamera.targetTexture;
        FirstPersonCamera.targetTexture = rt;
        FirstPersonCamera.Render();
        FirstPersonCamera.targetTexture = prev;
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, screenShot.width, screenShot.height), 0, 0);
        screenShot.Apply();
        byte[] bytes = screenShot.EncodeToPNG();
        Destroy(screenShot);
        // The name uses a timestamp to the second, so two captures in the same second get the same
        // file name.
        string fileName = Application.persistentDataPath + "/ar_" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".png";
        PicFileName = fileName;

        File.WriteAllBytes(fileName, bytes);
        Debug.Log(Application.persistentDataPath);
        ReadArTexture(fileName, screenShot.width, screenShot.height);

        // Both answers save the image to the gallery under the "ARKit" album; "yes" also opens the
        // share sheet first.
        ModalWindow.ModalYesNo("AR確認", "共有しますか？",
        () => {
            SocialShare(PicFileName);
            NativeGallery.SaveImageToGallery(LoadArCapture(fileName),"ARKit","ar_" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".png");
        },
        ()=> {
            NativeGallery.SaveImageToGallery(LoadArCapture(fileName), "ARKit", "ar_" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".png");
        });
        // Keeps the back button disabled for waittime seconds, and the frame is switched back
        // before the coroutine ends.
        StartCoroutine(BtnInter(waittime));
        arFrame.FrameSwitch();
        yield break;
    }

    /// <summary>
    /// Builds a fixed promotional message with store links and hashtags and passes the screenshot
    /// path as the image to share.
    /// </summary>
    void SocialShare(string fileName)
    {
        string msg = "リアルタイムTCG 挑戦者求む！\u3000カード&ダークネス ラストグノウシア iOS: "+ "https://apps.example/ios" + " Android: "+
                     "https://apps.example/android" + " \n#カドダク #ラスグノ";
        string url = "https://apps.example/ios";
        Debug.Log("保存先は" + fileName + "です");
        SocialConnector.SocialConnector.Share(msg, url, fileName);
    }
    IEnumerator BtnInter(float bwtime)
    {
        Btnactive(false);
        yield return new WaitForSeconds(bwtime);
        Btnactive(true);
    }
    /// <summary>
    /// Only the back button is toggled; the other buttons keep their state.
    /// </summary>
    void Btnactive(bool btnactive)
    {
        BackEditBtn.interactable = btnactive;
    }
    bool DeckActive()
    {
        ARDeckManager2 deckactive = new ARDeckManager2();

        if (deckactive.deckActive)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Reruns the session with gravity alignment and horizontal plane detection, removing existing
    /// anchors and resetting tracking, then destroys the current deck.
    /// </summary>
    void ResetScene()
    {
        var config = new ARKitWorldTrackingSessionConfiguration(UnityARAlignment.UnityARAlignmentGravity, UnityARPlaneDetection.Horizontal, false, false);
        UnityARSessionNativeInterface.GetARSessionNativeInterface().RunWithConfigAndOptions(config, UnityARSessionRunOption.ARSessionRunOptionRemoveExistingAnchors | UnityARSessionRunOption.ARSessionRunOptionResetTracking);
        DeckDestroy(ARDeck);
    }

    /// <summary>
    /// Reruns the session with plane detection, point-cloud data and light estimation turned off,
    /// keeping gravity alignment; it is called from OnDestroy.
    /// </summary>
    void ARKitDetectionOff()//ARKitの機能オフ
    {
        UnityARSessionNativeInterface session = UnityARSessionNativeInterface.GetARSessionNativeInterface();
        var sessionConfig = new ARKitWorldTrackingSessionConfiguration
        {
            planeDetection = UnityARPlaneDetection.None,
            alignment = UnityARAlignment.UnityARAlignmentGravity,
            getPointCloudData = false,
            enableLightEstimation = false
        };

        session.RunWithConfig(sessionConfig);
    }
}

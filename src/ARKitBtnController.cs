/*
 * Connects the AR screen's buttons to their actions. These include returning to the main page
 * after a confirmation, restarting the ARKit session and reloading the AR scene, and scaling or
 * nudging the object named "Arcard". A capture coroutine renders the first-person camera
 * offscreen, writes a timestamped PNG under the persistent data path, then asks whether to share
 * before saving it to the gallery. PicFileName is the shared state: a new capture and OnDestroy
 * both delete the file it points to. The back button is disabled while a dialog or capture
 * cooldown is pending.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Diagnostics;
using System;
using UnityEngine.XR.iOS;

public class ARKitBtnController : MonoBehaviour {

    [SerializeField]
    [Header("DECKEDITに戻るボタン")]
    Button BackEditBtn;
    [SerializeField]
    [Header("Screenshotボタン")]
    Button PicBtn;
    [SerializeField]
    [Tooltip("拡大ボタン")]
    [Header("拡大縮小ボタン")]
    Button ExpandBtn;
    [SerializeField]
    [Tooltip("縮小ボタン")]
    Button ReduceBtn;
    [SerializeField]
    [Tooltip("モード切り替えボタン")]
    Button ModeChangeBtn;

    [SerializeField]
    [Header("CAPTCHA用カメラ")]
    private Camera FirstPersonCamera;
    string PicFileName;

    /// <summary>
    /// Its Destroy call runs just before leaving for the main page, so anchors are cleared before
    /// the scene changes.
    /// </summary>
    UnityARAnchorManager ARAnchorManager = new UnityARAnchorManager();

    public Button ScreenShotBtn
    {
        get { return PicBtn; }
    }

    // Use this for initialization
    void Start () {
        // Null means no capture has been written yet; every delete of PicFileName is guarded by
        // this check.
        PicFileName = null;
        BackEditBtn.onClick.AddListener(() =>
        {
            OnClickBeButton();
        });
        PicBtn.onClick.AddListener(() =>
        {
            OnClickPicButton();
        });
        ModeChangeBtn.onClick.AddListener(() =>
        {
            OnClickModeChange();
        });
    }
	
	// Update is called once per frame
	void Update () {
        DeckActive();
	}

    private void OnDestroy()
    {
        // Removes the last PNG this component wrote, so local captures do not pile up across scene
        // loads.
        if(PicFileName != null)
        {
            File.Delete(PicFileName);
        }

    }

    void OnClickBeButton()
    {
        // Disabled while the dialog is open so the back button cannot stack dialogs; only the No
        // callback re-enables it, since Yes leaves the scene.
        Btnactive(false);

   
        ModalWindow.ModalYesNo("ARモード確認", "メインメニューに戻りますか？", () =>
        {
            ARAnchorManager.Destroy();
            SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MAINPAGE, true, false);
            UnityEngine.Debug.Log("戻る");
        },
        () =>
        {
            Btnactive(true);
        });
    }

    void OnClickPicButton()
    {
    }

    void OnFileButton()
    {
        Process process = new Process();

        // Yes opens the last capture if one exists, otherwise the persistent data folder itself.
        ModalWindow.ModalOkCancel("AR画像確認", "Screenshotを確認しますか？", () =>
        {
            if(PicFileName != null)
            {
                process.StartInfo.FileName = PicFileName;
                process.Start();

            } else {
                process.StartInfo.FileName = Application.persistentDataPath;
                process.Start();
            }
        }, null);
    }

    public void OnClickExpand()
    {
        GameObject obj = GameObject.Find("Arcard");
        // Each tap adds 0.2 to every axis, so a scale of 1.0 becomes 1.2.
        obj.transform.localScale += new Vector3(0.2f,0.2f,0.2f);
    }

    public void OnclickReduce()
    {
        GameObject obj = GameObject.Find("Arcard");
        Vector3 baseScale = new Vector3(0.2f, 0.2f, 0.2f);
        // Only the x axis is checked, and only for being at or below 0.2, so from 0.3 one more tap
        // still gives 0.1.
        if(obj.transform.localScale.x <= baseScale.x)
        {
            return;
        } else {
            obj.transform.localScale -= baseScale;
        }
    }

    public void OnClickUp()
    {
        GameObject obj = GameObject.Find("Arcard");
        Rigidbody2D rb = obj.GetComponent<Rigidbody2D>();

        // The button toggles: at rest the body gets an upward push of 5, and if it is moving in
        // any direction it is stopped instead.
        if(rb.velocity.magnitude == 0)
        {
            rb.AddForce(new Vector2(0f, 5f));
        } else {
            rb.velocity = Vector2.zero;
        }
    }

    public void OnClickDown()
    {
        GameObject obj = GameObject.Find("Arcard");
        Rigidbody2D rb = obj.GetComponent<Rigidbody2D>();

        // Same toggle as OnClickUp, but the push is downward.
        if (rb.velocity.magnitude == 0)
        {
            rb.AddForce(new Vector2(0f, -5f));
        } else {
            rb.velocity = Vector2.zero;
        }
    }

    public void OnClickModeChange()
    {
        // The session is reset before the AR scene reloads, so old anchors and tracking do not
        // carry over.
        ResetScene();
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.ARKIT, true, false);
    }

    

    private byte[] LoadArCapture(string path)
    {
        FileStream Files = new FileStream(path, FileMode.Open, FileAccess.Read);
        BinaryReader BinReader = new BinaryReader(Files);
        // Reads the whole file into memory; the length is cast to int.
        byte[] Buffer = BinReader.ReadBytes((int)BinReader.BaseStream.Length);
        BinReader.Close();
        return Buffer;
    }

    private Texture ReadArTexture(string path, int width, int hieght)
    {
        byte[] cap = LoadArCapture(path);
        Texture2D tex = new Texture2D(width, hieght);
        // LoadImage replaces the texture's size with the decoded image's size, so the width and
        // height passed in only matter before decoding.
        tex.LoadImage(cap);
        return tex;
    }

    IEnumerator ARCaptchaScreen(float waittime)
    {
        if(PicFileName != null)
        {
            File.Delete(PicFileName);
        }

        // The wait comes after the old file is deleted, so PicFileName can name a missing file
        // during this delay.
        yield return new WaitForSeconds(waittime);
        Texture2D screenShot = new Texture2D(Screen.width, Screen.height,
            TextureFormat.RGB24, false);
        RenderTexture rt = new RenderTexture(screenShot.width, screenShot.height, 24);
        // The camera's own target is saved and restored, so the one-off render into rt leaves its
        // normal output untouched.
        RenderTexture prev = FirstPersonCamera.targetTexture;
        FirstPersonCamera.targetTexture = rt;
        FirstPersonCamera.Render();
        FirstPersonCamera.targetTexture = prev;
        // ReadPixels reads from RenderTexture.active, so rt must be made active before the copy.
        RenderTexture.active = rt;

        screenShot.ReadPixels(new Rect(0, 0, screenShot.width, screenShot.height), 0, 0);
        screenShot.Apply();

        byte[] bytes = screenShot.EncodeToPNG();
        Destroy(screenShot);

        // The timestamp only goes to the second, so two captures in the same second get the same
        // name and the second overwrites the first.
        var fileName = Application.persistentDataPath + "/ar_" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".png";


        PicFileName = fileName;
        File.WriteAllBytes(fileName, bytes);
        UnityEngine.Debug.Log(Application.persistentDataPath);

        ReadArTexture(fileName, screenShot.width, screenShot.height);

        // Both answers save to the gallery, and Yes opens the share sheet first. The gallery name
        // takes a fresh timestamp, so it can differ from the local file name.
        ModalWindow.ModalYesNo("AR確認", "共有しますか？",()=>
        {
            SocialShare(PicFileName);
            NativeGallery.SaveImageToGallery(LoadArCapture(fileName), "ARKit", "ar_" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".png");
        },() =>
        {
            NativeGallery.SaveImageToGallery(LoadArCapture(fileName), "ARKit", "ar_" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".png");
        });

        // Starts the back button cooldown as soon as the dialog is shown, without waiting for an
        // answer.
        StartCoroutine(BtnInter(waittime));
    }

    void SocialShare(string fileName)
    {
        string message = "リアルタイムTCG 挑戦者求む！　カード&ダークネス ラストグノウシア iOS: https://ios.app.example Android: http://android.app.example \n#カドダク #ラスグノ";
        string subject = "url";
        UnityEngine.Debug.Log("保存先は" + fileName + "です");

        SocialConnector.SocialConnector.Share(message, subject, fileName);
    }

    IEnumerator BtnInter(float bwtime)
    {
        Btnactive(false);

        yield return new WaitForSeconds(bwtime);

        Btnactive(true);

    }

    /// <summary>
    /// Only the back button is toggled; the other buttons stay interactable throughout.
    /// </summary>
    void Btnactive(bool btnactive) {
        BackEditBtn.interactable = btnactive;
    }

    bool DeckActive()
    {
        ARDeckManager2 arDeck = new ARDeckManager2();
        if (arDeck.deckActive)
        {
            return true;
        }
        return false;
    }

    void ResetScene()
    {
       

        // Tracks with gravity alignment and horizontal plane detection.
        var config = new ARKitWorldTrackingSessionConfiguration(UnityARAlignment.UnityARAlignmentGravity, UnityARPlaneDetection.Horizontal, false, false);
        // Both options together drop existing anchors and restart world tracking from the current
        // device pose.
        UnityARSessionNativeInterface.GetARSessionNativeInterface().RunWithConfigAndOptions(config, UnityARSessionRunOption.ARSessionRunOptionRemoveExistingAnchors |
                                                                                                    UnityARSessionRunOption.ARSessionRunOptionResetTracking);

    }
}

/*
 * Runs an AR scene in which a single tap places one deck object, either on a detected plane or
 * lifted above a feature point, and a later tap removes it again. Update drives everything each
 * frame. It quits on ARCore errors, keeps the screen awake while tracking, attaches a visualizer
 * to each newly found plane, and then runs the placement routine chosen by planeMode. planeMode is
 * set through the mode modal, which opens at Start and again after a mode change. The deckActive
 * flag and the ARDeckArea reference are the shared state that the tap handlers, the capture button
 * and the size and move buttons all depend on. Captures are written as PNG files under
 * persistentDataPath, and only the most recent file is tracked for deletion.
 */
using GoogleARCore;
using GoogleARCore.Examples.Common;
using GoogleARCoreInternal;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.IO;
using System;
using GoogleARCore.HelloAR;

namespace GoogleARCore.HelloAR
{
    /// <summary>
    /// Controls the HelloAR example.
    /// </summary>
    public class HelloARController : MonoBehaviour
    {
        /// <summary>
        /// A prefab for tracking and visualizing detected planes.
        /// </summary>
        [Header("検出された平面を追跡し可視化するためのプレハブ")]
        public GameObject TrackedPlanePrefab;

        /// <summary>
        /// A model to place when a raycast from a user touch hits a plane.
        /// </summary>
        [Header("検出した平面をタッチした際に表示するモデル")]
        public GameObject ARDeckAreaPrefab;

        /// <summary>
        /// The first-person camera being used to render the passthrough camera image (i.e. AR background).
        /// </summary>
        public Camera FirstPersonCamera;

        /// <summary>
        /// A gameobject parenting UI for displaying the "searching for planes" snackbar.
        /// </summary>
        [Header("平面を検索中に表示するもの")]
        public GameObject SearchingForPlaneUI;

        /// <summary>
        /// A list to hold new planes ARCore began tracking in the current frame. This object is used across
        /// the application to avoid per-frame allocations.
        /// </summary>
        private List<TrackedPlane> m_NewPlanes = new List<TrackedPlane>();

        /// <summary>
        /// トラッキングポイント
        /// </summary>
        private List<TrackedPoint> trackedPoints = new List<TrackedPoint>();

        /// <summary>
        /// A list to hold all planes ARCore is tracking in the current frame. This object is used across
        /// the application to avoid per-frame allocations.
        /// </summary>
        private List<TrackedPlane> m_AllPlanes = new List<TrackedPlane>();

        /// <summary>
        /// True if the app is in the process of quitting due to an ARCore connection error,
        /// otherwise false.
        /// </summary>
        private bool m_IsQuitting = false;


        /// <summary>
        /// キャプチャーボタン
        /// </summary>
        [SerializeField]
        [Header("バックボタン")]
        private Button BackBtn;

        /// <summary>
        /// キャプチャーボタン
        /// </summary>
        [SerializeField]
        [Header("キャプチャボタン")]
        private Button CaptchaBtn;

        /// <summary>
        /// 大きさ切替
        /// </summary>
        [SerializeField]
        [Header("拡大縮小ボタン")]
        [Tooltip("拡大ボタン")]
        private Button ExpandBtn;

        /// <summary>
        /// 大きさ切替
        /// </summary>
        [SerializeField]
        [Tooltip("縮小ボタン")]
        private Button ReduceBtn;

        /// <summary>
        /// 上昇ボタン
        /// </summary>
        [SerializeField]
        [Tooltip("上昇ボタン")]
        private Button UpBtn;

        /// <summary>
        /// 下降ボタン 
        /// </summary>
        [SerializeField]
        [Tooltip("下降ボタン")]
        private Button DownBtn;

        /// <summary>
        /// モード切替
        /// </summary>
        [SerializeField]
        [Tooltip("モード切替ボタン")]
        private Button ModeChangeBtn;

        /// <summary>
        /// 検証用
        /// </summary>
        [SerializeField]
        [Header("検証用ボタン")]
        private Button TestBtn;

        /// <summary>
        /// ARモード選択
        /// </summary>
        [SerializeField]
        [Header("ARモード切替モーダル")]
        private GameObject ARModeSelectModal;

        /// <summary>
        /// ファイル管理用
        /// </summary>
        string PicFileName = null;

        /// <summary>
        /// ポイントクラウド
        /// </summary>
        [SerializeField]
        [Header("ポイントクラウド")]
        private PointcloudVisualizer pointCloudAR;

        /// <summary>
        /// モード切替
        /// </summary>
        private bool planeMode = false;

        /// <summary>
        /// デッキ生成管理用
        /// </summary>
        private bool deckActive;

        /// <summary>
        /// 最小デッキサイズ
        /// </summary>
        [SerializeField]
        [Header("最小デッキサイズ")]
        private Vector3 min = new Vector3(0.2f, 0.2f, 0.2f);

        /// <summary>
        /// 生成された平面の素材アルファ値
        /// </summary>
        Material planeOriginalColor;

        /// <summary>
        /// デバック用デッキ変数
        /// </summary>
        GameObject ARDeckArea;

        /// <summary>
        /// ディスプレイポジション/検証ボタン
        /// </summary>
        public Text debugLog;

        /// <summary>
        /// デバッグ用オブジェクトポジション
        /// </summary>
        private Vector3 ArdeckPos
        {
            // Reads ARDeckArea directly, so it is only valid while a deck exists; after removal
            // the field is set to null and reading this throws.
            get { return ARDeckArea.transform.localPosition; }
        }

        /// <summary>
        /// デバッグ用オブジェクトリジッド
        /// </summary>
        private Rigidbody2D ArdeckRigid
        {
            // Looks the component up on every access, so OnClickUp and OnClickDown each call
            // GetComponent more than once.
            get { return ARDeckArea.GetComponent<Rigidbody2D>(); }
        }

        private void OnGUI()
        {
        }

        private void OnDisable()
        {
            // Runs when the scene unloads, which only happens inside the transition that Back or
            // Escape started; a BackScene here would start a second one from a history that
            // transition has already moved on.
        }

        /// <summary>
        /// The Unity Start() method.
        /// </summary>
        private void Start()
        {
            // The capture button stays disabled until a tap places a deck; both placement routines
            // re-enable it from deckActive.
            TestBtn.gameObject.SetActive(false);
            //初期時撮影ボタン無効化
            CaptchaBtn.interactable = false;
            // The mode modal opens before any listener is added; until the user picks a mode,
            // planeMode keeps its default of false, so Update runs PointARMode.
            ModeChangeModal();
            //戻る
            BackBtn.onClick.AddListener(() =>
            {
                OnClickBack();
            });

            //撮影
            CaptchaBtn.onClick.AddListener(() =>
            {
                OnClickCaptha();
            });

            //上昇
            UpBtn.onClick.AddListener(() =>
            {
                OnClickUp();
            });

            //下降
            DownBtn.onClick.AddListener(() =>
            {
                OnClickDown();
            });

            //ARモード切替
            ModeChangeBtn.onClick.AddListener(() =>
            {
                OnClickModeChange();
            });

            //初期化
            PicFileName = null;
        }

        /// <summary>
        /// The Unity Update() method.
        /// </summary>
        private void Update()
        {
            // GetKey is true on every frame the key is held, so GotoNextScene is called again on
            // each of those frames.
            if (Input.GetKey(KeyCode.Escape))
            {
                SceneController.Instance.GotoNextScene(SceneName.DECKEDIT, true, false);
            }

            // Runs before the tracking check, so errors are caught even while the session never
            // reaches Tracking.
            _QuitOnConnectionErrors();

            if (Session.Status != SessionStatus.Tracking)
            {
                // Outside tracking the screen may sleep after 15 seconds; once tracking starts it
                // is kept awake instead.
                Screen.sleepTimeout = 15;
                // ARCoreが起候変ってない場合
                if (!m_IsQuitting && Session.Status.IsValid())
                {
                    // 平面を探している
                    SearchingForPlaneUI.SetActive(true);
                }

                // Nothing below runs without tracking, so no planes get visualized and taps are
                // ignored.
                return;
            }
            else
            {
                // ARモード時常時スリープを禁止する
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            }

            // 新規に見つけた環境の平面のリスト
            Session.GetTrackables<TrackedPlane>(m_NewPlanes, TrackableQueryFilter.New);

            // TrackedPlaneVisualizerを生成する
            for (int i = 0; i < m_NewPlanes.Count; i++)
            {
                // 検出した平面を追跡し可視化するための仮想オブジェクト
                GameObject planeObject = Instantiate(TrackedPlanePrefab, Vector3.zero, Quaternion.identity,
                    transform);
                // この仮想オブジェクトに、スクリプト"TrackedPlaneVisualizer"からZGameObject planeObject を渡す
                planeObject.GetComponent<TrackedPlaneVisualizer>().Initialize(m_NewPlanes[i]);
            }

            // Only one routine runs per frame; a mode change takes effect on the first Update
            // after the modal sets planeMode.
            if (planeMode)
            {
                PlaneARMode();
            }
            else if (!planeMode)
            {
                PointARMode();
            }
        }

        private void OnDestroy()
        {
            // Tears down the ARCore session and removes the last capture, which only ever lived in
            // persistentDataPath unless it was also saved or shared.
            LifecycleManager.Instance.DestroySession();

            if (PicFileName != null)
            {
                File.Delete(PicFileName);
            }
        }

        /// <summary>
        /// Quits the application if ARCore was unable to connect and give Unity some time for the toast to
        /// appear.
        /// </summary>
        private void _QuitOnConnectionErrors()
        {
            // Without this guard the same error would queue another toast and another delayed quit
            // on every frame.
            if (m_IsQuitting)
            {
                return;
            }

            // Quit if ARCore was unable to connect and give Unity some time for the toast to appear.
            if (Session.Status == SessionStatus.ErrorPermissionNotGranted) 
            {
                if (LangJa())
                {
                    _ShowAndroidToastMessage("このアプリケーションを実行するにはカメラ権限が必要です。");
                }
                else
                {
                    _ShowAndroidToastMessage("Camera permission is needed to run this application.");
                }
                m_IsQuitting = true;
                // Invoke looks the method up by its name string, so renaming _DoQuit would
                // silently cancel the quit; the delay gives the toast time to appear.
                Invoke("_DoQuit", 0.5f);
            }
            else if (Session.Status.IsError())
            {
                if (LangJa())
                {
                    _ShowAndroidToastMessage("ARCoreに接続に問題が発生しました。アプリをもう一度起動してください。");
                }
                else
                {
       
                    _ShowAndroidToastMessage("ARCore encountered a problem connecting.  Please start the app again.");
                }
                m_IsQuitting = true;
                Invoke("_DoQuit", 0.5f);
            }
        }

        /// <summary>
        /// Actually quit the application.
        /// </summary>
        private void _DoQuit()
        {
            Application.Quit();
        }

        /// <summary>
        /// Show an Android toast message.
        /// </summary>
        /// <param name="message">Message string to show in the toast.</param>
        private void _ShowAndroidToastMessage(string message)
        {
            // Gets the current Android activity through the Unity player class, so this works only
            // on Android.
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            if (unityActivity != null)
            {
                AndroidJavaClass toastClass = new AndroidJavaClass("android.widget.Toast");
                // Toasts must be created on the Android UI thread, not on Unity's thread, so
                // creation is posted through runOnUiThread.
                unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    // The final 0 is Toast.LENGTH_SHORT.
                    AndroidJavaObject toastObject = toastClass.CallStatic<AndroidJavaObject>("makeText", unityActivity,
                        message, 0);
                    toastObject.Call("show");
                }));
            }
        }

        /// <summary>
        /// UIボタンタップ管理
        /// </summary>
        /// <returns></returns>
        private bool IsPointerOverGameObject()
        {
            var eventSystem = EventSystem.current;

            if (eventSystem != null)
            {
                // Covers the mouse or primary pointer first, then checks each active touch by
                // finger id, since a touch over UI is not reported without its id.
                if (eventSystem.IsPointerOverGameObject())
                {
                    return true;
                }

                foreach (var touch in Input.touches)
                {
                    if (eventSystem.IsPointerOverGameObject(touch.fingerId))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// タッチコントローラ
        /// </summary>
        /// <returns></returns>
        private bool IsTouchPress ()
        {
            // Relies on touch input also being reported as mouse button 0; a touch that lands on
            // any UI element is not counted as a placement tap.
            if (Input.GetMouseButton(0) && (IsPointerOverGameObject() == false))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 名前からObjectを検索し存在したら破棄する
        /// </summary>
        /// <param name="name"></param>
        private static void DeckDestroy(string name)
        {
            // Find returns only active objects and the first match by name, so placement must keep
            // exactly one object named "Arcard".
            var DestroyObject = GameObject.Find(name);

            if (DestroyObject == null)
            {
                return;
            }

            Destroy(DestroyObject);
        }

        /// <summary>
        /// 日本語でいいのか？
        /// </summary>
        /// <returns></returns>
        bool LangJa()
        {
            // Picks the Japanese toast text only when the device language is Japanese; every other
            // language gets English.
            if (Application.systemLanguage == SystemLanguage.Japanese)
                return true;
            return false;
        }

        /// <summary>
        /// カメラで撮影した写真の読み込み
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        byte[] LoadArCoreCapture(string path)
        {
            // Reads the whole file into memory; the length is cast to int, so files of 2 GB or
            // more are not supported.
            FileStream Loadfile = new FileStream(path, FileMode.Open, FileAccess.Read);
            BinaryReader bi = new BinaryReader(Loadfile);
            byte[] bytes = bi.ReadBytes((int)bi.BaseStream.Length);
            // Closing the reader also closes the underlying FileStream.
            bi.Close();

            return bytes;
        }

        /// <summary>
        /// Builds a texture from a PNG file on disk.
        /// </summary>
        Texture ReadArCoreTexture(string path, int width, int height)
        {
            var bytes = LoadArCoreCapture(path);
            var texture = new Texture2D(width, height);
            // LoadImage resizes the texture to the image's own size, so width and height only set
            // the size used before loading.
            texture.LoadImage(bytes);
            return texture;
        }

        /// <summary>
        /// キャプチャーを取得し保存と反映
        /// </summary>
        /// <param name="waittime"></param>
        /// <returns></returns>

        public IEnumerator ARCoreCaptchaScreen(float waittime)
        {
            // Deletes the previous capture before making a new one, so at most one capture file is
            // kept from this session.
            if (PicFileName != null)
            {
                File.Delete(PicFileName);
            }

            // The delay runs after the buttons were disabled in OnClickCaptha, so no second
            // capture can start while this one waits.
            yield return new WaitForSeconds(waittime);

            Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            // Renders only FirstPersonCamera into an off-screen target of screen size with a
            // 24-bit depth buffer, and then restores the camera's original target.
            RenderTexture rt = new RenderTexture(screenShot.width, screenShot.height, 24);
            RenderTexture prev = FirstPersonCamera.targetTexture;
            FirstPersonCamera.targetTexture = rt;
            FirstPersonCamera.Render();
            FirstPersonCamera.targetTexture = prev;
            // ReadPixels copies from the active RenderTexture, so rt must be made active before
            // the read.
            RenderTexture.active = rt;
            screenShot.ReadPixels(new Rect(0, 0, screenShot.width, screenShot.height), 0, 0);
            screenShot.Apply();
            byte[] bytes = screenShot.EncodeToPNG();
            Destroy(screenShot);
            // The file name has one-second resolution; for example ar_20240101-120000.png. Two
            // captures in the same second would map to the same path.
            var fileName = Application.persistentDataPath +
                           "/ar_" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".png";

            File.WriteAllBytes(fileName, bytes);
            Debug.Log(Application.persistentDataPath);
            ReadArCoreTexture(fileName, screenShot.width, screenShot.height);
            PicFileName = fileName;

            // Yes shares the capture, which also saves it to the gallery; No only saves it to the
            // gallery, re-reading the file written above under a newly stamped name.
            ModalWindow.ModalYesNo("AR確認", "共有しますか？",
            () => 
            {
                SocialShare("sample", "sampleURL");
            },
            () =>
            {
                NativeGallery.SaveImageToGallery(LoadArCoreCapture(fileName), "ARCore", "ar_" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".png");
            });

            // Re-enables Back, and re-enables capture and resize only if a deck is still placed;
            // this runs once the modal has been opened.
            ArBtnhide(true, deckActive);
        }

        /// <summary>
        /// 生成した平面の切り替え
        /// </summary>
        /// <param name="alphatime"></param>
        /// <returns></returns>
        private IEnumerator PlaneAlpha(float alphatime)
        {
            // Hides and restores the planes one at a time, so the total time grows with their
            // number; for example, 3 planes at 0.5 seconds take about 1.5 seconds.
            GameObject[] planes = GameObject.FindGameObjectsWithTag("ArcorePlane");

            foreach (GameObject plane in planes)
            {
                var renderer = plane.GetComponent<Renderer>();
                var trackedPlane = plane.GetComponent<TrackedPlaneVisualizer>();


                renderer.enabled = false;
                trackedPlane.enabled = false;

                yield return new WaitForSeconds(alphatime);

                renderer.enabled = true;
                trackedPlane.enabled = true;
            }
        }

        private void PlaneSwitch(bool planeActive)
        {
            // Finds only active objects tagged "ArcorePlane"; each one needs both a Renderer and a
            // TrackedPlaneVisualizer, or the loop throws.
            GameObject[] planes = GameObject.FindGameObjectsWithTag("ArcorePlane");

            foreach (GameObject plane in planes)
            {
                var renderer = plane.GetComponent<Renderer>();
                var trackedPlane = plane.GetComponent<TrackedPlaneVisualizer>();

                // Turning off the visualizer as well as the renderer keeps it from changing the
                // plane while hidden.
                renderer.enabled = planeActive;
                trackedPlane.enabled = planeActive;
            }
        }

        /// <summary>
        /// ギャラリーに保存する
        /// </summary>
        /// <param name="FilePath"></param>
        private static void ScanPicture(string FilePath)
        {
        }

        public void PickImageFromGallery(int maxSize = 1024)
        {
            NativeGallery.MediaPickCallback pickimage = (path) =>
            {
                if (path != null)
                {
                }
            };

            int type = maxSize;

            // The maxSize argument is passed through unchanged as the last argument of the picker
            // call.
            NativeGallery.GetImageFromGallery(pickimage, "", "image/*", type);
        }

        /// <summary>
        /// ソーシャル共有
        /// </summary>
        /// <param name="text"></param>
        /// <param name="URL"></param>
        private void SocialShare(string text, string URL)
        {
            // Shares the file at PicFileName, so it must follow a capture that has set that path.
            SocialConnector.SocialConnector.Share(text, URL, PicFileName);
            NativeGallery.SaveImageToGallery(LoadArCoreCapture(PicFileName), "ARCore", "ar_" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".png");
        }

        /// <summary>
        /// ハローARからメイン画面に戻る
        /// </summary>
        private void OnClickBack()
        {
            // Disables every button while the confirmation modal is open.
            ArBtnhide(false, false);

            DeckDestroy("Arcard");
            // The deck and the session are torn down before the user answers, so a No answer
            // returns to a scene without its deck or session.
            LifecycleManager.Instance.DestroySession();
            ModalWindow.ModalYesNo("ARモード確認", "メインメニューに戻りますか？",
                () => SceneController.Instance.GotoNextScene(SceneName.MAINPAGE, true, false),
                () => ArBtnhide(true, deckActive));
        }

        /// <summary>
        /// Buttons are disabled first so that repeated taps during the 0.5 second delay cannot
        /// start overlapping captures.
        /// </summary>
        private void OnClickCaptha()
        {
            ArBtnhide(false, false);
            StartCoroutine(ARCoreCaptchaScreen(0.5f));
        }


        /// <summary>
        /// AR撮影用ボタンの非表示
        /// </summary>
        /// <param name="backactive"></param>
        /// <param name="picactive"></param>
        private void ArBtnhide(bool backactive, bool picactive)
        {
            // Back follows the first flag; capture, expand and reduce follow the second. Up, Down
            // and mode change are never touched here.
            this.BackBtn.interactable = backactive;
            this.CaptchaBtn.interactable = picactive;
            this.ExpandBtn.interactable = picactive;
            this.ReduceBtn.interactable = picactive;
        }

        /// <summary>
        /// 検証
        /// </summary>
        private void OnClickTest()
        {
            // Logs DateTime.MaxValue.
            Debug.Log(DateTime.MaxValue);
        }

        /// <summary>
        /// ファイルボタン
        /// </summary>
        private void OnFileButton()
        {
            // With a capture on record, OK calls ScanPicture; without one, it opens the
            // persistentDataPath folder. Cancel does nothing.
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            ModalWindow.ModalOkCancel("AR画像確認", "Screenshotを確認しますか？", 
            () =>
            {
                if (PicFileName != null)
                {
                    ScanPicture(PicFileName);
                }
                else
                {
                    Application.OpenURL(Application.persistentDataPath);
                }
            },
            null);

        }
        /// <summary>
        /// Android用のストレージ表示（未実装）
        /// </summary>
        private void AndroidOpenFile()
        {
        }

        /// <summary>
        /// 大きさ調整用（拡大）
        /// </summary>
        public void OnClickExpand()
        {
            // Adds 0.2 on every axis per tap with no upper limit; the same 0.2 step is what
            // OnclickReduce subtracts.
            GameObject obj = ARDeckArea;
            obj.transform.localScale += new Vector3(0.2f, 0.2f, 0.2f);
        }

        /// <summary>
        /// 大きさ調整用（縮小）
        /// </summary>
        public void OnclickReduce()
        {
            GameObject obj = ARDeckArea;
            Transform trans = obj.transform;
            // Only x is tested, which assumes a uniform scale; starting from 1.0, each tap
            // subtracts 0.2 (0.8, 0.6, 0.4, 0.2), then further taps do nothing. The steps leave
            // x a rounding error above 0.2, which counts as 0.2.
            if (trans.localScale.x > min.x && !Mathf.Approximately(trans.localScale.x, min.x))
            {
                // Subtracts min from all three axes at once, so any non-uniform scale would shrink
                // unevenly.
                trans.localScale -= min;
            }
        }

        /// <summary>
        /// 上昇ボタン
        /// </summary>
        public void OnClickUp ()
        {
            var PlanePos = ARDeckArea.transform.localPosition;
            // Acts as a toggle: a resting deck gets an upward force, and a moving one is stopped.
            // Only an exact zero speed counts as resting.
            if (ArdeckRigid.velocity.magnitude == 0)
            {
                ArdeckRigid.AddForce(new Vector2(0, 5));
            }
            else
            {
                ArdeckRigid.velocity = Vector2.zero;
            }

            // Logs the position read before the force was applied, so the new motion does not show
            // in the logged values.
            debugLog.SetText("Vector3({0},{1},{2})".Green(), PlanePos.x, PlanePos.y, PlanePos.z);

        }

        /// <summary>
        /// 下降ボタン
        /// </summary>
        public void OnClickDown ()
        {
            var PlanePos = ARDeckArea.transform.localPosition;

            // Same toggle as OnClickUp, with a downward push.
            if (ArdeckRigid.velocity.magnitude == 0)
            {
                ArdeckRigid.AddForce(new Vector2(0, -5));
            }
            else
            {
                ArdeckRigid.velocity = Vector2.zero;
            }

            debugLog.SetText("Vector3({0},{1},{2})".Red(), PlanePos.x, PlanePos.y, PlanePos.z);
        }


        /// <summary>
        /// モードチェンジ用
        /// </summary>
        public void OnClickModeChange()
        {
            // Resets the deck state and the capture button first, so that the next placement in
            // either mode starts with no deck.
            DeckDestroy("Arcard");
            ARDeckArea = null;
            deckActive = false;
            CaptchaBtn.interactable = deckActive;
            LifecycleManager.Instance.DestroySession();
            ModeChangeModal();

            // The log runs right after the modal is opened, so it shows planeMode before the user
            // picks a new mode.
            Debug.Log("平面モード" + planeMode);
        }

        /// <summary>
        /// モードチェンジ用モーダル
        /// </summary>
        void ModeChangeModal()
        {
            // The two modal buttons only set planeMode and close the modal; Update reads the flag
            // on its next frame.
            var modalObj = ModalWindow.ModalObject(ARModeSelectModal, "Modal BG", "Modal Main");
            ARModeSelectModal arModal = modalObj.GetComponent<ARModeSelectModal>();

            arModal.TextSetting
                (
                "ARモード確認",
                "平面に対してデッキを出現させる場合" + "\n" + "「平面モード」を選択してください" + "\n" + "\n" +
                "空中にデッキを出現させる場合" + "\n" + "「空間モード」を選択してください",
                "平面モード",
                "空間モード"
                );

            arModal.EventSetting
                (
                () =>
                {
                    planeMode = true;
                    ModalWindow.SetClose(modalObj);
                },

                () =>
                {
                    planeMode = false;
                    ModalWindow.SetClose(modalObj);
                }
                );
        }

        /// <summary>
        /// 平面配置モード
        /// </summary>
        private void PlaneARMode()
        {
            // The searching UI shows until at least one known plane is in the Tracking state.
            Session.GetTrackables<TrackedPlane>(m_AllPlanes, TrackableQueryFilter.All);

            bool showSearchingUI = true;
            for (int i = 0; i < m_AllPlanes.Count; i++)
            {
                if (m_AllPlanes[i].TrackingState == TrackingState.Tracking)
                {
                    showSearchingUI = false;
                    break;
                }
            }

            SearchingForPlaneUI.SetActive(showSearchingUI);

            // Only the frame on which the first touch begins is handled, so a held finger places
            // or removes the deck only once.
            if (Input.touchCount < 1 || (Input.GetTouch(0).phase != TouchPhase.Began))
            {
                return;
            }

            TrackableHit hit;
            TrackableHitFlags raycastFilter = TrackableHitFlags.PlaneWithinPolygon | TrackableHitFlags.FeaturePointWithSurfaceNormal;
            var touch = Input.GetTouch(0);
            // With no deck, a tap places one; with a deck, any non-UI tap removes it, wherever it
            // lands.
            if (IsTouchPress() && deckActive == false)
            {
                // 引数からarcoreの空間に対して raycastで検出を行う
                if (Frame.Raycast(touch.position.x, touch.position.y, raycastFilter, out hit))
                {
                    // In plane mode the deck starts at the hit pose; in point mode the same start
                    // is later tilted and lifted.
                    var andyObject = Instantiate(ARDeckAreaPrefab, hit.Pose.position, hit.Pose.rotation);

                    // Andyの添付先としてハロAR用のアンカー生成
                    var anchor = hit.Trackable.CreateAnchor(hit.Pose);

                    // 検出した平面からカメラが閉じている場合のみ向き変更？(たぶん)
                    if ((hit.Flags & TrackableHitFlags.PlaneWithinPolygon) != TrackableHitFlags.None)
                    {
                        // Get the camera position and match the y-axis with the hit position.
                        Vector3 cameraPositionSameY = FirstPersonCamera.transform.position;
                        // Flattening the target to the hit height makes LookAt turn the deck only
                        // around the vertical axis. For example, with the camera at (1,1.5,2) and
                        // the hit at (0,0,0), the target becomes (1,0,2).
                        cameraPositionSameY.y = hit.Pose.position.y;

                        // Have ARDeckArea face the camera.
                        andyObject.transform.LookAt(cameraPositionSameY, andyObject.transform.up);
                    }

                    // 生成したオブジェクトの親をアンカーにセットする
                    andyObject.transform.parent = anchor.transform;
                    // DeckDestroy and the removal branch locate the deck by this exact name.
                    andyObject.name = "Arcard";
                    // Setting the parent keeps the world pose, so the local position becomes an
                    // offset from the anchor; the logged position is near (0,0,0) here because the
                    // anchor sits at the hit pose.
                    ARDeckArea = andyObject;

                    debugLog.SetText("Vector3({0},{1},{2})", ArdeckPos.x, ArdeckPos.y, ArdeckPos.z);

                    // デッキ生成フラグを有効にする
                    deckActive = true;

                    // 生成後のPlaneを非表示にする
                    PlaneSwitch(false);

                    // Capture enables only after a successful raycast; a tap that misses leaves
                    // deckActive false and nothing changes.
                    CaptchaBtn.interactable = deckActive;
                }
            }
            else if (IsTouchPress() && deckActive == true)
            {
                // Removal does not depend on a raycast, so removal works even where no plane is
                // found.
                DeckDestroy("Arcard");
                ARDeckArea = null;
                deckActive = false;

                // Brings the planes back so the user can see where a new deck can be placed.
                PlaneSwitch(true);

                CaptchaBtn.interactable = deckActive;
            }
        }

        /// <summary>
        /// 空間配置モード
        /// </summary>
        private void PointARMode()
        {
            // Only reachable from Update when planeMode is false, so this check never returns
            // early there.
            if (planeMode)
            {
                return;
            }
            if (planeMode == false)
            {
                // 生成された平面
                Session.GetTrackables<TrackedPlane>(m_AllPlanes, TrackableQueryFilter.All);

                // SearchingUIの状態切り替え
                bool showSearchingUI = true;
                for (int i = 0; i < m_AllPlanes.Count; i++)
                {
                    if (m_AllPlanes[i].TrackingState == TrackingState.Tracking)
                    {
                        showSearchingUI = false;
                        break;
                    }
                }

                // Point mode also waits for a tracked plane before dropping the searching UI, even
                // though hits on feature points are accepted.
                SearchingForPlaneUI.SetActive(showSearchingUI);

                if (Input.touchCount < 1 || (Input.GetTouch(0).phase != TouchPhase.Began))
                {
                    return;
                }

                TrackableHit hit;
                TrackableHitFlags raycastFilter = TrackableHitFlags.PlaneWithinPolygon | TrackableHitFlags.FeaturePointWithSurfaceNormal;

                var touch = Input.GetTouch(0);

                if (IsTouchPress() && deckActive == false)
                {
                    // Feature points are hidden on every placement tap, including taps whose
                    // raycast then misses.
                    pointCloudAR.PointHide();
                    // 引数からarcoreの空間に対して raycastで検出を行う
                    if (Frame.Raycast(touch.position.x, touch.position.y, raycastFilter, out hit))
                    {
                        var andyObject = Instantiate(ARDeckAreaPrefab, hit.Pose.position, hit.Pose.rotation);

                        // Andyの添付先としてハロAR用のアンカー生成
                        var anchor = hit.Trackable.CreateAnchor(hit.Pose);

                        // 検出した平面からカメラが閉じている場合のみ向き変更？(たぶん)
                        if ((hit.Flags & TrackableHitFlags.PlaneWithinPolygon) != TrackableHitFlags.None)
                        {
                            // Get the camera position and match the y-axis with the hit position.
                            Vector3 cameraPositionSameY = FirstPersonCamera.transform.position;
                            // Same flattening as in plane mode, but LookAt uses the world up
                            // vector rather than the deck's own.
                            cameraPositionSameY.y = hit.Pose.position.y;

                            // Have ARDeckArea face the camera.
                            andyObject.transform.LookAt(cameraPositionSameY);
                        }

                        // 生成したオブジェクトの親をアンカーにセットする
                        andyObject.transform.parent = anchor.transform;
                        // ポイントクラウド表示時にデッキが地面にめり込んでしまうのでわずかに回転させ、地面から離す
                        andyObject.transform.rotation = Quaternion.Euler(90, andyObject.transform.rotation.eulerAngles.y - 180, andyObject.transform.rotation.eulerAngles.z);
                        // Lifts the deck by 0.5 units along world Y after parenting, so its local
                        // offset from the anchor is no longer zero; the debug log reflects this.
                        andyObject.transform.position += new Vector3(0, 0.5f, 0);
                        andyObject.name = "Arcard";
                        ARDeckArea = andyObject;

                        // The logged local position is relative to the anchor, so it includes the
                        // 0.5 lift expressed in the anchor's axes.
                        debugLog.SetText("Vector3({0},{1},{2})", ArdeckPos.x, ArdeckPos.y, ArdeckPos.z);

                        // デッキ生成フラグを有効にする
                        deckActive = true;

                        // 生成後のPlaneを非表示にする
                        PlaneSwitch(false);

                        // As in plane mode, capture becomes available only after the deck exists.
                        CaptchaBtn.interactable = deckActive;
                    }
                }
                else if (IsTouchPress() && deckActive == true)
                {
                    // Removal keeps the point cloud hidden; only the planes are switched back on.
                    DeckDestroy("Arcard");
                    ARDeckArea = null;
                    deckActive = false;

                    PlaneSwitch(true);

                    CaptchaBtn.interactable = deckActive;
                }
            }
        }
    }
}

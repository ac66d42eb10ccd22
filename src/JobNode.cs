/*
 * Drives one job entry in a job list. UpdateItem turns a row index from 0 to 3 into a job type,
 * and Init then does the rest for that job. It loads the job's main image from an asset bundle,
 * sets the rank view and picks a Japanese or English name sprite by the current language. It also
 * writes the job type into every deck panel under this node, so those panels and GetLeaderGraphic
 * work against the job chosen last.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Job の名前をみるためのUI
/// </summary>
public class JobNode : MonoBehaviour {
    /// <summary>
    /// Asset bundle name and asset name for a job's main image.
    /// </summary>
    private class AssetInfo {
        public string bundleName = null;
        public string fileName   = null;
    }
    /// <summary>
    /// Only four jobs are listed; the Dictionary indexer throws KeyNotFoundException for any other
    /// type, such as COMMON.
    /// </summary>
    private static readonly Dictionary<JOB_TYPE, AssetInfo> m_jobImageAsset = new Dictionary<JOB_TYPE, AssetInfo>()
    {
        { JOB_TYPE.FIGHTER, new AssetInfo(){ bundleName = "job", fileName = "job_im_main11" } },
        { JOB_TYPE.NINJA   , new AssetInfo(){ bundleName = "job", fileName = "job_im_main21" } },
        { JOB_TYPE.ELF     , new AssetInfo(){ bundleName = "job", fileName = "job_im_main31" } },
        { JOB_TYPE.PRIEST  , new AssetInfo(){ bundleName = "job", fileName = "job_im_main41" } },
    };

    [SerializeField]
    private UnityEngine.UI.Image m_jobImage;
    [SerializeField]
    private UnityEngine.UI.Image characterName;

    /// <summary>
    /// デッキの名前のTextボックスのリスト
    /// </summary>
    public UnityEngine.UI.Text[] DeckName;

    /// <summary>
    /// リーダーキャラ画像のリスト
    /// </summary>
    public UnityEngine.UI.Image[] LeaderGraphic;

    /// <summary>
    /// リーダーキャラ影画像のリスト
    /// </summary>
    public UnityEngine.UI.Image[] LeaderShadow;

    /// <summary>
    /// デッキIDを保存しておく場所
    /// </summary>
    public int[] DeckID;

    // このスクリプトが管理するJOBタイプ
    [SerializeField]
    private JOB_TYPE Jobtype;
    /// <summary>
    /// Read-only view of the job chosen by the last Init.
    /// </summary>
    public JOB_TYPE jobType { get { return Jobtype; } }

    /// <summary>
    /// Deckunitcontroller
    /// </summary>
    public DeckUnitController2 Deckunitcontroller2;

    /// <summary>
    /// ランク表示用のオブジェクト
    /// </summary>
    [SerializeField]
    private RankView Rankview;

    /// <summary>
    /// DeckPanel
    /// </summary>
    public DeckPanel[] Deckpanel;

    // 名前の画像を追加
    [Header("画像の参照")]
    [SerializeField]
    private Sprite fighterNameSprite;
    [SerializeField]
    private Sprite ninjaNameSprite;
    [SerializeField]
    private Sprite elfNameSprite;
    [SerializeField]
    private Sprite priestNameSprite;

    [SerializeField]
    private Sprite fighterNameSpriteEn;
    [SerializeField]
    private Sprite ninjaNameSpriteEn;
    [SerializeField]
    private Sprite elfNameSpriteEn;
    [SerializeField]
    private Sprite priestNameSpriteEn;

    /// <summary>
    /// 初期化関数
    /// </summary>
    /// <param name="type">このノードのJob</param>
    private void Init(JOB_TYPE type) {
        // When no controller is assigned in the inspector, it is looked up in the scene by object
        // name.
        if (Deckunitcontroller2 == null)
        {
            Deckunitcontroller2 = GameObject.Find("DeckUnitController2").GetComponent<DeckUnitController2>();
        }

        Jobtype = type;

        AssetInfo info = m_jobImageAsset[type];
        if (info != null) {
            m_jobImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>(info.bundleName, info.fileName);
        }
        
        // JOB名チェック
        if (Jobtype == JOB_TYPE.FIGHTER)
        {
            // ランクを表示させる
            Rankview.SetRank(
                11,
                Jobtype
            );

            // Any language other than Japanese gets the English sprite; the three other job
            // branches follow the same rule.
            if(LocalizeManager.GetLanguage() == LANGUAGE.Japanese)
            {
                characterName.sprite = fighterNameSprite;
            }else
            {
                characterName.sprite = fighterNameSpriteEn;
            }
        }

        else if (Jobtype == JOB_TYPE.NINJA)
        {
            // ランクを表示させる
            Rankview.SetRank(
                21,
                Jobtype
            );
            characterName.sprite = ninjaNameSprite;

            if (LocalizeManager.GetLanguage() == LANGUAGE.Japanese)
            {
                characterName.sprite = ninjaNameSprite;
            }else
            {
                
                characterName.sprite = ninjaNameSpriteEn;
            }
        }

        else if (Jobtype == JOB_TYPE.ELF)
        {
            // ランクを表示させる
            Rankview.SetRank(
                31,
                Jobtype
            );
            characterName.sprite = elfNameSprite;

            if (LocalizeManager.GetLanguage() == LANGUAGE.Japanese)
            {
                characterName.sprite = elfNameSprite;
            }
            else
            {
                characterName.sprite = elfNameSpriteEn;
            }
        }

        else if (Jobtype == JOB_TYPE.PRIEST)
        {
            // ランクを表示させる
            Rankview.SetRank(
                41,
                Jobtype
            );

            if (LocalizeManager.GetLanguage() == LANGUAGE.Japanese)
            {
                characterName.sprite = priestNameSprite;
            }
            else
            {
                characterName.sprite = priestNameSpriteEn;
            }
        }

        // Every deck panel is given this node's job, so Deckpanel must be assigned before Init
        // runs.
        for (int panelItr = 0; panelItr < Deckpanel.Length; panelItr++)
        {
            Deckpanel[panelItr].Jobtype = Jobtype;
        }
    }

    /// <summary>
    /// イベントが実行されるたびに attached GameObject (Button) からTinyTableView を通して受け取るActionを介して呼ばれる。
    /// itemIndex はボタンのインデックスと一致するが、ここを利用する必要はない
    /// </summary>
    public void UpdateItem(int itemIndex)
    {
        // COMMON stays only when the index is unknown; the error is logged and Init still runs
        // with it. For example, itemIndex 2 gives ELF, which sets rank 31 and the elf name sprite.
        JOB_TYPE type = JOB_TYPE.COMMON;
        switch(itemIndex)
        {
            case 0: type = JOB_TYPE.FIGHTER;    break;
            case 1: type = JOB_TYPE.NINJA;      break;
            case 2: type = JOB_TYPE.ELF;        break;
            case 3: type = JOB_TYPE.PRIEST;     break;
            default: Debug.LogError("Unknown Job Index = " + itemIndex); break;
        }
        Init(type);
    }

    public Sprite GetLeaderGraphic(int index)
    {
        // Reads the leader sprite held by the deck panel at index; an index outside Deckpanel
        // throws IndexOutOfRangeException.
        return Deckpanel[index].LeaderImage;
    }
}

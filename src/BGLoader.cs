/*
 * Shows a background sprite on the attached Image, loaded from the asset bundle manager by bundle
 * and file name when the object starts.
 */
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// 背景表示クラス
/// AssetBundleから背景を取り寄せて表示する
/// </summary>
[RequireComponent(typeof(Image))]
public class BGLoader : MonoBehaviour
{

    [SerializeField]
    private Image m_image = null;
    [SerializeField]
    private string m_bundleName = "image";

    [SerializeField]
    private string m_fileName = "common_bg_01";

    void Awake()
    {
        // Falls back to this object's own Image when none was assigned in the Inspector.
        if (m_image == null)
            m_image = GetComponent<Image>();

    }

    // Use this for initialization
    void Start()
    {
        m_image.sprite = AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>(m_bundleName, m_fileName);
    }
}

/*
 * Prepares the scene for running the gacha manager, but only when gacha is assigned. Start sets
 * user data to a NodeHead with resource 1. It then downloads asset bundles and loads the csv, card
 * and image bundles one after another, each waiting for the previous coroutine to finish.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

public class GachaUnitTest : MonoBehaviour
{
    [SerializeField]
    GachaManagerVer4 gacha;

    private IEnumerator Start()
    {
        if (gacha)
        {
            UserData.Instance.Nodehead = new NodeHead() { resource = 1 };
            yield return StartCoroutine(AssetBundleManager.Instance.DownloadAssetBundleCoroutine(null));
            yield return StartCoroutine(AssetBundleManager.Instance.LoadAssetBundleCoroutine("csv"));
            yield return StartCoroutine(AssetBundleManager.Instance.LoadAssetBundleCoroutine("card"));
            yield return StartCoroutine(AssetBundleManager.Instance.LoadAssetBundleCoroutine("image"));
        }
    }


    public static NodeDataGAC1111 CreateTestData()
    {
        return null;
    }
}

/*
 * Gives a MonoBehaviour type a static accessor that finds an instance in the scene on first use
 * and caches it.
 */
using UnityEngine;

// MonoBehaviourを継承したクラスをシングルトン化するためのクラス
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    // 他のクラスからは、SingletonMonoBehaviour<T>.Instanceのスタイルで利用する
    public static T Instance
    {
        get
        {
            // 最初にインスタンスにアクセスされた時に実行
            if (instance == null)
            {
                // シーン中から型Tの子を探して、インスタンスを取得する(最適化の余地あり)
                instance = (T)FindObjectOfType(typeof(T));

                // When none is found, an error is logged and null returned, and the search repeats
                // on later accesses.
                if (instance == null)
                    Debug.LogError(typeof(T) + "is nothing");
            }
            return instance;
        }
    }
}

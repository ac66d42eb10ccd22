/*
 * Instantiates effect prefabs by name under the scene object named EffectCanvas, and destroys them
 * by name. The lookup table is built on first use from EffectPrefab, keyed by each prefab's name.
 * Each spawned instance is renamed to that key, so DestroyEffect can find it again with
 * GameObject.Find.
 */
using System.Collections.Generic;
using UnityEngine;


public class PerticleEffectController : SingletonMonoBehaviour<PerticleEffectController> {
    GameObject EffectCanvas;
    [SerializeField]
    [Header("Effect格納")]
    GameObject[] EffectPrefab;

    ParticleSystem particle;


    Dictionary<string, GameObject> _perticleDictionary;
    Dictionary<string, GameObject> perticleDictionary
    {
        get
        {
            // The dictionary is built once, on first access. Two prefabs with the same name make
            // Dictionary.Add throw.
            if (_perticleDictionary == null)
            {
                _perticleDictionary = new Dictionary<string, GameObject>();
                foreach (var obj in EffectPrefab)
                {
                    _perticleDictionary.Add(obj.name, obj);
                }
            }
            return _perticleDictionary;
        }
    }
    // Use this for initialization
    void Start () {
		
	}

    /// <summary>
    /// 筐体作る
    /// 名前というキーを渡すといろいろやってくれる
    /// </summary>
    /// <param name="pojname"></param>
    public void PlayPerticleEffect(string pojname) {
        // EffectCanvas is looked up again on every call. An unknown pojname throws
        // KeyNotFoundException from the dictionary indexer.
        EffectCanvas = GameObject.Find("EffectCanvas");
        GameObject EffectObj = Instantiate(perticleDictionary[pojname]);
        EffectObj.transform.SetParent(EffectCanvas.transform, false);
        EffectObj.name = pojname;
    }

    //筐体を破棄
    public void DestroyEffect(string objname)
    {
        // GameObject.Find returns a single active object, so when several effects share a name
        // each call destroys one of them.
        GameObject obj = GameObject.Find(objname);
        if (obj == null)
            return;
        Destroy(obj);
    }


    public void Init() {
    }

    public void ParticleSwitch() {
        // Does nothing when no ParticleSystem is set.
        if (!particle)
            return;
        particle.Stop();
    }
}

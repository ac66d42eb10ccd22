/*
 * Spawns named SpriteStudio effects as clones under View3D and controls the clones while they run.
 * The prefabs in ScriptSpriteStudioPartsRoot are indexed by GameObject name the first time one is
 * needed. The play methods instantiate a clone, attach an end-of-play callback, and then either
 * start it, start it after a delay, or leave it hidden for a PlayEffectObject to drive. The bulk
 * methods (RateSpeed, SuspendEffect, ResumeEffect, DestroyEffect) find live clones among View3D's
 * children by name prefix, which works because Unity names clones "<prefab>(Clone)". The singleton
 * is found by a scene search on first access and stays cached until removeInstance clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectController : MonoBehaviour
{
    public GameObject[] ScriptSpriteStudioPartsRoot;

    public GameObject View3D;

    protected static EffectController instance;

    public static EffectController Instance
    {
        get
        {
            // Unity's overloaded == also treats a destroyed component as null, so a destroyed
            // instance causes a fresh scene search; FindObjectOfType only returns active objects.
            if (instance == null)
            {
                instance = (EffectController)FindObjectOfType(typeof(EffectController));

                if (instance == null)
                {
                    // Only logs the problem, so callers still receive null and must cope with it.
                    Debug.LogError("EffectController Instance Error");
                }
            }

            return instance;
        }
    }

    public static void removeInstance()
    {
        if (instance != null)
        {
            // Clearing the cache means that if the same component is found again, it rebuilds its
            // index from ScriptSpriteStudioPartsRoot.
            instance._effectDictionary = null;
            instance = null;
        }
    }

    Dictionary<string, GameObject> _effectDictionary;

    Dictionary<string, GameObject> effectDictionary
    {
        get
        {
            // The field is assigned before the loop, so if Add throws on a duplicate name, the
            // partly filled dictionary stays cached.
            if(_effectDictionary == null) {
                _effectDictionary = new Dictionary<string, GameObject>();
                foreach(GameObject _effect in ScriptSpriteStudioPartsRoot)
                {
                    _effectDictionary.Add(_effect.name, _effect);
                }
            }
            return _effectDictionary;
        }
    }

    void Awake()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Waits only when delay is positive. It then unhides the clone and plays animation 0 at the
    /// given initial speed.
    /// </summary>
    IEnumerator AnimationStart(GameObject effectObject, float speed, float delay, Vector3 position)
    {
        if (delay>0)
        {
            yield return new WaitForSeconds(delay);
        }

        Script_SpriteStudio_Root script = effectObject.GetComponent<Script_SpriteStudio_Root>();
        // No function is set on this PlayObject, so its PlayEnd returns false when the animation
        // ends.
        PlayObject p = new PlayObject();
        script.FunctionPlayEnd = new Library_SpriteStudio.FunctionCallBackPlayEnd(p.PlayEnd);
        script.FlagHideForce = false;
        script.RateSpeedInitial = speed;
        script.AnimationPlay(0, 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);

        
    }

    /// <summary>
    /// Returns the length in seconds of animation animationNo as frames divided by frames per
    /// second; for example, 60 frames at 30 fps gives 2.0. An unknown name gives 0 instead of
    /// throwing, but an index outside the animation list throws.
    /// </summary>
    public float EffectTime(string effectname, int animationNo = 0)
    {
        if(effectDictionary.ContainsKey(effectname) == false) {
            return 0.0f;
        }

        GameObject effectObject = effectDictionary[effectname];
        Script_SpriteStudio_Root script = effectObject.GetComponent<Script_SpriteStudio_Root>();
        Library_SpriteStudio.Data.Animation animation = script.DataAnimation.ListDataAnimation[animationNo];

        Debug.Log(effectname + ":" + animation.CountFrame + ":" + animation.FramePerSecond);

        return (float)animation.CountFrame / animation.FramePerSecond;
    }
    
    /// <summary>
    /// エフェクト再生
    /// </summary>
    /// <param name="effectname">"orga_phase3","player_basic",</param>
    public GameObject PlayEffect(string effectname, float speed, float delay, Vector3 position)
    {
        // An unknown name throws KeyNotFoundException here, unlike EffectTime.
        GameObject effectObject = Instantiate(effectDictionary[effectname]);
        effectObject.transform.parent = View3D.transform;
        effectObject.transform.position = position;
        effectObject.transform.localScale = Vector3.one;
		Script_SpriteStudio_Root script = effectObject.GetComponent<Script_SpriteStudio_Root>();
		// The clone is hidden and stopped at once, so nothing shows during the delay until
		// AnimationStart unhides it.
		script.FlagHideForce = true;
		script.AnimationStop();
        // The clone is returned before it plays. The coroutine runs on this controller, so
        // deactivating or destroying the controller stops it.
        StartCoroutine(AnimationStart(effectObject, speed, delay, position));
        return effectObject;
    }


    /// <summary>
    /// Plays the clone's animations in index order, with each end callback starting the next one.
    /// With three animations it plays 0, 1, 2; after that, when loop is true, animation 2 is
    /// replayed each time it ends, and when loop is false nothing further starts.
    /// </summary>
    public GameObject PlayAnimations(string key, Vector3 pos = new Vector3(), bool loop = false)
    {
        var effectObject = Instantiate(effectDictionary[key]);
        // worldPositionStays is false here, but the next line overwrites the world position
        // anyway.
        effectObject.transform.SetParent(View3D.transform, false);
        effectObject.transform.position = pos;
        effectObject.transform.localScale = Vector3.one;

        var script = effectObject.GetComponent<Script_SpriteStudio_Root>();

        var p = new PlayObject();
        script.FunctionPlayEnd = new Library_SpriteStudio.FunctionCallBackPlayEnd(p.PlayEnd);

        p.function = (() =>
        {
            var index = script.IndexAnimation;
            if((index + 1) < script.DataAnimation.CountGetAnimation())
            {
                ++index;
            }
            else if(!loop)
            {
                // On the last animation without looping, it returns false and starts nothing.
                return false;
            }
            script.AnimationPlay(index, 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
            return true;
        });

        // There is no hiding or delay here; playback starts immediately at index 0.
        script.FlagHideForce = false;
        script.AnimationPlay(0, 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);

        return effectObject;
    }


    /// <summary>
    /// Replaces any existing end callback, including the sequencing set by PlayAnimations or
    /// LoopEffect. The new callback calls the action only if it is non-null and always returns
    /// true; nothing happens if the object has no SpriteStudio root.
    /// </summary>
    public static void SetEndCallback(GameObject effect, System.Action callback)
    {
        var script = effect.GetComponent<Script_SpriteStudio_Root>();
        if(script)
        {
            script.FunctionPlayEnd = new Library_SpriteStudio.FunctionCallBackPlayEnd((Script_SpriteStudio_Root instanceRoot, GameObject objectControl) =>
            {
                if(callback != null)
                {
                    callback();
                }
                return true;
            });
        }
    }

    /// <summary>
    /// Returns -1 when the object has no SpriteStudio root.
    /// </summary>
    public static int GetAnimationNo(GameObject effect)
    {
        var script = effect.GetComponent<Script_SpriteStudio_Root>();
        if(script != null)
        {
            return script.IndexAnimation;
        }
        return -1;
    }

    public static void SetAnimationNo(GameObject effect, int no)
    {
        var script = effect.GetComponent<Script_SpriteStudio_Root>();
        if(script != null)
        {
            script.AnimationPlay(no, 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
        }
    }

    /// <summary>
    /// A null name affects every SpriteStudio root under View3D. Matching is by prefix, so "player"
    /// also matches "player_basic(Clone)".
    /// </summary>
    public void RateSpeed(float speed, string effectname = null)
    {
        // GetComponentsInChildren skips inactive objects and also includes View3D itself if it
        // carries the component.
        var effectObjects = View3D.GetComponentsInChildren<Script_SpriteStudio_Root>();
        foreach(var effectObject in effectObjects)
        {
            if((effectname == null) || effectObject.name.StartsWith(effectname))
            {
                effectObject.RateSpeed = speed;
            }
        }
    }
    
    public void SuspendEffect(string effectname = null)
    {
        var effectObjects = View3D.GetComponentsInChildren<Script_SpriteStudio_Root>();
        foreach(var effectObject in effectObjects)
        {
            if((effectname == null) || effectObject.name.StartsWith(effectname))
            {
                effectObject.AnimationPause(true);
            }
        }
    }
    
    public void ResumeEffect(string effectname = null)
    {
        var effectObjects = View3D.GetComponentsInChildren<Script_SpriteStudio_Root>();
        foreach(var effectObject in effectObjects)
        {
            if((effectname == null) || effectObject.name.StartsWith(effectname))
            {
                effectObject.AnimationPause(false);
            }
        }
    }
    
    /// <summary>
    /// Unlike the other bulk methods, a null name throws ArgumentNullException from StartsWith.
    /// Destroy takes effect at the end of the frame, so removing objects during the loop does not
    /// disturb the array.
    /// </summary>
    public void DestroyEffect(string effectname)
    {
        var effectObjects = View3D.GetComponentsInChildren<Script_SpriteStudio_Root>();
        foreach(var effectObject in effectObjects)
        {
            if(effectObject.name.StartsWith(effectname))
            {
                Destroy(effectObject.gameObject);
            }
        }
    }
    
    
    /// <summary>
    /// 再生用クラス
    /// </summary>
    private class PlayObject
    {
        /// <summary>
        /// Decides what happens when playback ends; if it is null, PlayEnd returns false.
        /// </summary>
        public System.Func<bool> function;

        public PlayObject()
        {
        }

        public bool PlayEnd(Script_SpriteStudio_Root _script, GameObject root)
        {
            bool ret = false;
            if(function != null) {
                ret = function();
            }
            return ret;
        }
    }


    /*
    エフェクトの再生は
    入れ替え->再生開始->終了->入れ替え->出現
    */
    public class PlayEffectObject
    {
        /// <summary>
        /// Holds the result of the latest AnimationPlay call. PlayEnd clears it first, so it stays
        /// false once animation 2 finishes.
        /// </summary>
        public bool isPlay;
        public GameObject effect;
        public Script_SpriteStudio_Root script;

        public PlayEffectObject()
        {
        }

        /// <summary>
        /// After animation 0 ends it starts animation 1, and after animation 1 ends it replays 1,
        /// so 1 repeats until EndAnimation. After animation 2 ends, nothing starts. It always
        /// returns true.
        /// </summary>
        public bool PlayEnd(Script_SpriteStudio_Root _script, GameObject root)
        {
            this.isPlay = false;
            if (script.IndexAnimation == 0)
            {
                isPlay = script.AnimationPlay(1, 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
            }
            else if (script.IndexAnimation == 1)
            {
                isPlay = script.AnimationPlay(1, 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
            }
            return true;
        }

        public void StartAnimation()
        {
            // Restarts from 0 only while animation 2 is the current one or nothing is playing;
            // calls made while 0 or 1 is playing do nothing.
            if (script.IndexAnimation == 2 || !isPlay)
            {
                script.FlagHideForce = false;
                isPlay = script.AnimationPlay(0, 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
            }
        }

        public void EndAnimation()
        {
            // Moves to animation 2 only from 0 or 1, so repeated calls do not restart it.
            if (script.IndexAnimation < 2)
            {
                isPlay = script.AnimationPlay(2, 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
            }
        }

        public void SetPosition(Vector3 position)
        {
            effect.transform.position = position;
        }
    }

    /// <summary>
    /// ループ再生に対応したエフェクト再生
    /// </summary>
    public PlayEffectObject LoopEffect(string effectname, Vector3 position = new Vector3())
    {
        // Like PlayEffect, but the clone stays hidden and stopped until StartAnimation is called.
        // isPlay starts false, so the first StartAnimation always plays.
        GameObject effectObject = Instantiate(effectDictionary[effectname]);
        effectObject.transform.parent = View3D.transform;
        effectObject.transform.position = position;
        effectObject.transform.localScale = Vector3.one;
        Script_SpriteStudio_Root script = effectObject.GetComponent<Script_SpriteStudio_Root>();
        PlayEffectObject p = new PlayEffectObject();
        p.script = script;
        p.effect = effectObject;
        script.AnimationStop();
        script.FunctionPlayEnd = new Library_SpriteStudio.FunctionCallBackPlayEnd(p.PlayEnd);
        script.FlagHideForce = true;
        return p;
    }
    
    
}

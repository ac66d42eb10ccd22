/*
 * Plays the Animation in viAnime while this mesh renders, and rewinds and stops it once the mesh
 * goes out of view. Unity calls the visibility and render callbacks. The render callback restarts
 * the animation only when the rendering camera's name matches viCamera's name.
 */
using System;
using System.Linq;
using UnityEngine;
using UniRx;

[RequireComponent(typeof(MeshRenderer))]
public class IsRendered : MonoBehaviour {

    [SerializeField]private Camera viCamera;
    [SerializeField]private Animation viAnime;
    GameObject root;
    bool isShow;

    private string test = string.Empty;
   
    void Start() {
    }

    void OnWillRenderObject() {
        if (Camera.current.name == viCamera.name) {
            AnimStart();
        }        
    }

    void OnBecameVisible() {
        isShow = true;
        AnimStart();
    }

    void OnBecameInvisible() {
        isShow = false;
        AnimRewindStop(viAnime);
    }
    
    /// <summary>
    /// The Rewind is immediate but the Stop runs 0.1 seconds later, and the Where check skips that
    /// Stop if viAnime no longer evaluates true by then.
    /// </summary>
    void AnimRewindStop(Animation anim) {
        anim.Rewind();
        //小刻みにつかない為に遅延時間取る
        Observable.Return(Unit.Default).Delay(TimeSpan.FromSeconds(0.1f)).Where(v => viAnime).Subscribe(_ => { anim.Stop(); });
    }
    
    /// <summary>
    /// Starts playback only when idle, so the per-frame render callbacks leave a running clip
    /// alone.
    /// </summary>
    void AnimStart() {
        if (viAnime.isPlaying == false)
            viAnime.Play();
    }

    void DebugIsRendered() {
        Debug.Log(string.Join("\n", new string[] { test + "切り替わり", viCamera.name.Orange(), Camera.current.name.Orange(), isShow.ToString().Orange() }));
    }
}

/*
 * Base for scene prefabs. SceneController sets both properties and waits on SceneStart when a
 * scene enters and SceneEnd when it leaves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class SceneRoot : MonoBehaviour {
    public bool isAddScene { get; set; }
    public SceneName sceneName { get; set; }

    public abstract IEnumerator SceneStart();

    public abstract IEnumerator SceneEnd();

}

using UnityEngine;

public class CanvasManager : MonoBehaviour {
    // Use this for initialization
    void Start () {}
	
	// Update is called once per frame
	void Update () {}

    /// <summary>
    /// Only logs. The passed object is not used.
    /// </summary>
    public void Drop(GameObject obj)
    {
        Debug.Log("drop");
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the text and progress bar references only. It has no behaviour.
/// </summary>
public class LoadSceneController : MonoBehaviour {

	public Text Annouce;
	public Text Remain;
	public Image ProgressBar;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

}

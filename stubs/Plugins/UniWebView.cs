// Stand-in for the UniWebView plugin's component: nothing is shown.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public bool openLinksInExternalBrowser { get; set; }
}

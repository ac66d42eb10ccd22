/*
 * Makes the attached Image fade to transparent and back forever, taking 1.5 seconds each way.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapIconCursor2 : MonoBehaviour
{
	private void Start()
	{
		GoTweenConfig config = new GoTweenConfig().colorProp("color", new Color(1f, 1f, 1f, 0f)).setIterations(-1, GoLoopType.PingPong);
		Go.to(GetComponent<Image>(), 1.5f, config);
	}
}

// Stand-in for Unity's UnityEngine.UI.GraphicRaycaster: while disabled, taps on the canvas below it reach nothing (see StandIn.Pointer).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class GraphicRaycaster : BaseRaycaster
	{
	}
}

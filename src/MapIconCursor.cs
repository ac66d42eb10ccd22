/*
 * Bobs the cursor up and down by 0.4 local units every frame between min and max. After five
 * turn-arounds it tweens a half turn about the y axis.
 */
using UnityEngine;

public class MapIconCursor : MonoBehaviour
{
	public float max;

	public float min;

	private bool rise;

	private int upDownCount;

	private void Start()
	{
		rise = true;
		upDownCount = 0;
	}

	private void Update()
	{
		if (base.transform.localPosition.y > max)
		{
			rise = false;
			upDownCount++;
		}
		else if (base.transform.localPosition.y < min)
		{
			rise = true;
			upDownCount++;
		}
		if (rise)
		{
			// The x and z positions are reset to 0 each frame. The y position can pass a bound by
			// up to one step before the direction flips.
			base.transform.localPosition = new Vector3(0f, base.transform.localPosition.y + 0.4f);
		}
		else
		{
			base.transform.localPosition = new Vector3(0f, base.transform.localPosition.y - 0.4f);
		}
		if (upDownCount == 5)
		{
			Vector3 eulerAngles = base.transform.localRotation.eulerAngles;
			Go.addTween(new GoTween(base.transform, 0.25f, new GoTweenConfig().localRotation(Quaternion.Euler(eulerAngles.x, eulerAngles.y + 180f, eulerAngles.z))));
			upDownCount = 0;
		}
	}
}

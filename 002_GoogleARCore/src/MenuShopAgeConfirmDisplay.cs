using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Age entry page before buying gems: the year and month of birth the age is worked out from.
/// </summary>
public class MenuShopAgeConfirmDisplay : MonoBehaviour
{
	public InputField inputFieldYear;
	public InputField inputFieldMonth;
}

using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Age entry page before buying gems: the year and month of birth the age is worked out from (the
/// shop's dropdowns, the menu's input fields).
/// </summary>
public class MenuShopAgeConfirmDisplay : MonoBehaviour
{
	public bool flagInit;
	public Button btnOk;

	public Dropdown dropDownYear;
	public Dropdown dropDownMonth;

	public InputField inputFieldYear;
	public InputField inputFieldMonth;

	/// <summary>
	/// The first year the year dropdown offers; its last is the year before this one.
	/// </summary>
	private const int FirstYear = 1920;

	/// <summary>
	/// Fills the dropdowns once (years FirstYear to last year, months 1 to 12), each showing its
	/// chosen entry.
	/// </summary>
	public void ShopAgeInit()
	{
		if (dropDownYear.options.Count == 0)
		{
			for (int year = FirstYear; year < DateTime.Now.Year; year++)
			{
				dropDownYear.options.Add(new Dropdown.OptionData(year.ToString()));
			}
			for (int month = 1; month <= 12; month++)
			{
				dropDownMonth.options.Add(new Dropdown.OptionData(month.ToString()));
			}
		}
		dropDownYear.RefreshShownValue();
		dropDownMonth.RefreshShownValue();
	}
}

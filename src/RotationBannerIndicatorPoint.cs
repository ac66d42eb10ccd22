/*
 * Shows one indicator dot by activating either the on object or the off object.
 */
using UnityEngine;

public class RotationBannerIndicatorPoint : MonoBehaviour
{
    [SerializeField]
    private GameObject on;
    [SerializeField]
    private GameObject off;

    public void SetFocus(bool focused)
    {
        on.SetActive(focused);
        off.SetActive(!focused);
    }
}

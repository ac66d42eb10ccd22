/*
 * Hides its own GameObject, which must also carry a UI Text, on wake.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Text))]
public class FPSText : MonoBehaviour
{
	void Awake()
    {
        // Start and Update won't run until something reactivates this object.
        gameObject.SetActive(false);
	}
}

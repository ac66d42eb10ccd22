using UnityEngine;

/// <summary>
/// Base of the option dialogs: mObjDialog is the window that DialogController scales open and
/// shut.
/// </summary>
public class MenuOptionDialogBase : MonoBehaviour
{
	public GameObject mObjDialog;
}

/*
 * Fills the header prefab's LP recovery dialog field with a MenuShopRecoveryPopup template shaped
 * as a dialog, with a close button.
 */
namespace Player
{
	public static partial class MainScene
	{
		// The header prefab's LP recovery dialog.
		static void ShapeHeader(SceneController controller)
		{
			var header = Prefab(controller, "headerPrefab").GetComponent<Header>();
			Button(Child(Dialog(SetTemplate(header, "ShopRecoveryModal", typeof(MenuShopRecoveryPopup)), "Modal BG", "Modal Main"), "Btn Close"));
		}
	}
}

using UnityEngine;

namespace Player
{
	public static partial class MainScene
	{
		// The login bonus prefab's two dialogs, in the order its ModalType reads them: the stamp card, the receipt.
		// The stamp card's effect player holds the stamp effect it plays by name.
		static void ShapeLoginBonus(SceneController controller)
		{
			var scene = Prefab(controller, "LoginBonus").GetComponent<LoginBonusSceneManager>();
			var modals = (System.Collections.Generic.List<GameObject>)typeof(LoginBonusSceneManager).GetField("modalObjectList", Private).GetValue(scene);
			foreach (System.Type type in new[] { typeof(LoginBonusViewModal), typeof(LoginBonusReceiveModal) })
			{
				GameObject modal = StandIn.Engine.Template(type.Name, type);
				Dialog(modal, "Modal BG", "Modal Main");
				modals.Add(modal);
			}
			var effects = (EffectController)typeof(LoginBonusViewModal).GetField("effectController", Private).GetValue(modals[0].GetComponent<LoginBonusViewModal>());
			effects.ScriptSpriteStudioPartsRoot = new[] { StandIn.Engine.Template("effect400", typeof(Script_SpriteStudio_Root)) };
		}
	}
}

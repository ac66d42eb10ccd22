/*
 * Fills the adventurer scene prefab's fields: the rival row template, the rules and start popups,
 * and the reward popup, which goes to the result object. Then it shapes the play-style and result
 * prefabs and appends three effects to EffectController's list.
 */
using System.Linq;
using UnityEngine;

namespace Player
{
	/// <summary>What the ADVENTURER scene file holds: the rival row template, the rules, start and reward popups, the deck choice and result prefabs.</summary>
	public static partial class MainScene
	{
		static void ShapeAdventurer(SceneController controller)
		{
			var scene = Prefab(controller, "AdventurerScene").GetComponent<AdventurerSceneManager>();
			Template(Held<object>(scene, "battleSelect"), "scrollItemPrefab", typeof(AdventurerRivalPanel));
			Put(scene, "detailModal", Popup("detailModal", typeof(RuleMenuModal), "Modal BG", "Modal Main", "Btn Close"));
			Put(scene, "startModal", Popup("startModal", null, "Modal BG", "Modal Main", "OKButton"));
			GameObject reward = Popup("adventurerRewardPopup", typeof(AdventurerRewardPopup), "Modal BG", "Modal Main", "OKButton");
			FillArrays(reward.GetComponent<AdventurerRewardPopup>(), 3);
			Put(Held<object>(scene, "result"), "adventurerRewardPopup", reward);
			PlayStyle(Held<object>(scene, "playStyleSelectPrefab"));
			Result(Held<object>(scene, "battleResultPrefab2"));
			var effects = (EffectController)Object.FindObjectOfType(typeof(EffectController));
			// The existing roots are kept, with null treated as empty, and the three effects are
			// added after them, so effects added elsewhere stay in the list.
			effects.ScriptSpriteStudioPartsRoot = (effects.ScriptSpriteStudioPartsRoot ?? new GameObject[0]).Concat(new[] { "effect320", "effect340", "effect600" }.Select(name => Effect(name))).ToArray();
		}
	}
}

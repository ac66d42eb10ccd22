/*
 * Fills one skill entry with a name coloured by the skill's effect, an icon from the sprite list
 * and a summary; a null skill hides the entry. The two setters differ only in the summary: the
 * effect version fills the <P1> and <P2> placeholders with the skill's parameters.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleSkillTextSummary : MonoBehaviour {
	[SerializeField]
	private Text skillName;
	[SerializeField]
	private Image skillIcon;
	[SerializeField]
	private Text skillSummary;

	[Header("スキルアイコン Sprite"), SerializeField]
	private Sprite[] skillIconSprites = new Sprite[0];

	public void SetSkill(Skill skill) {
		if (skill != null) {
			gameObject.SetActive(true);

			if (skillName) {
				skillName.text = string.Format("<color=#{0}>{1}</color>", Skill.GetColorCode(skill.effect), skill.name);
			}

			if (skillIcon) {
				Sprite sprite = null;
				// Icon numbers start at 1: icon 1 uses the first sprite, while 0 or a value past
				// the list's length hides the icon.
				if (skillIconSprites != null && skill.icon > 0 && skill.icon <= skillIconSprites.Length) {
					var index = skill.icon - 1;
					sprite = skillIconSprites[index];
				}
				if (sprite) {
					skillIcon.gameObject.SetActive(true);
					skillIcon.sprite = sprite;
				} else {
					skillIcon.gameObject.SetActive(false);
				}
			}

			if (skillSummary) {
				skillSummary.text = skill.sum;
			}
		} else {
			gameObject.SetActive(false);
		}
	}

	public void SetEffectSkill(Skill effectSkill) {
		if (effectSkill != null) {
			gameObject.SetActive(true);

			if (skillName) {
				skillName.text = string.Format("<color=#{0}>{1}</color>", Skill.GetColorCode(effectSkill.effect), effectSkill.name);
			}

			if (skillIcon) {
				Sprite sprite = null;
				if (skillIconSprites != null && effectSkill.icon > 0 && effectSkill.icon <= skillIconSprites.Length) {
					var index = effectSkill.icon - 1;
					sprite = skillIconSprites[index];
				}
				if (sprite) {
					skillIcon.gameObject.SetActive(true);
					skillIcon.sprite = sprite;
				} else {
					skillIcon.gameObject.SetActive(false);
				}
			}

			if (skillSummary) {
				// Example: with EffP1 30 and EffP2 2, "ATK +<P1> for <P2>" becomes "ATK +30 for
				// 2".
				skillSummary.text = effectSkill.effSum.Replace("<P1>", effectSkill.EffP1.ToString()).Replace("<P2>", effectSkill.EffP2.ToString());
			}
		} else {
			gameObject.SetActive(false);
		}
	}

}

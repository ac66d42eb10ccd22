using System.Collections.Generic;
using UnityEngine;

namespace Player
{
	public static partial class MainScene
	{
		// The stamps a player of a two-player battle sends: the stamp table's eight, each an image the side's stamp panel shows and clicks.
		const int StampCount = 8;

		static void ShapeArcadeBattle(SceneController controller)
		{
			BattleMain main = Prefab(controller, "BattleScene").GetComponent<BattleMain>();
			var stamps = Prefab(main.BattleUICanvas, "battleStampUIPrefab").GetComponent<BattleStampUI>();
			var list = (List<GameObject>)typeof(BattleStampUI).GetField("battleStampList", Private).GetValue(stamps);
			for (int no = 1; no <= StampCount; no++)
			{
				GameObject stamp = Child(stamps.transform, "stamp" + no);
				stamp.AddComponent<UnityEngine.UI.Image>();
				list.Add(stamp);
			}
		}
	}
}

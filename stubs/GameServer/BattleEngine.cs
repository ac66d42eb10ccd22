// Stand-in for the game's server: its part of a two-player battle, played by the game's own engine (BattleInstance).
// The game's assembly is loaded a second time, into a load context of the server's own, so the engine's statics (its
// random numbers, and BattleMain's act list, where it reports each act) are the server's and not those of a game run
// in the same process. Its master data is data/bundles/csv.json, read through that copy's AssetBundleManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;

namespace GameServer
{
	public class BattleEngine
	{
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
		/// <summary>One context for the process; its engines run one at a time, as they share BattleMain's statics.</summary>
		static readonly object engineGate = new object();
		static Assembly game;
		static Assembly unity;
		static IList reported;

		readonly dynamic engine;
		readonly List<(int Side, int Num, Dictionary<string, object> Input)> inputs = new List<(int, int, Dictionary<string, object>)>();

		/// <summary>The game's assembly, and the engine's stand-in engine, each loaded again from the program's folder.</summary>
		sealed class Context : AssemblyLoadContext
		{
			public Context() : base("battle engine")
			{
			}

			protected override Assembly Load(AssemblyName name)
			{
				string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
				return name.Name != "GameServer" && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
			}
		}

		/// <summary>
		/// Sets up the battle from the node data the engine reads: seed, time, pc_status, side 1's hand_cards and
		/// deck_cards, and side 2's as enemy_hand_cards and enemy_deck_cards (numbers as long). At time up the HP
		/// decides, as in the arcade's battles against the AI.
		/// </summary>
		public BattleEngine(Dictionary<string, object> setUp, string dataDir)
		{
			lock (engineGate)
			{
				if (game == null)
				{
					Load(dataDir);
				}
				dynamic holder = Activator.CreateInstance(unity.GetType("UnityEngine.GameObject"), "BattleInstance");
				engine = holder.AddComponent(game.GetType("BattleInstance"));
				Use();
				engine.enableHPJudge = true;
				// The opponent's cards are read only for a side the engine plays itself; it plays neither here.
				engine.useAIPlayer = true;
				engine.SetUp(setUp);
				engine.useAIPlayer = false;
			}
		}

		static void Load(string dataDir)
		{
			Context context = new Context();
			game = context.LoadFromAssemblyName(new AssemblyName("Game"));
			unity = context.LoadFromAssemblyName(new AssemblyName("UnityStubs"));
			dynamic holder = Activator.CreateInstance(unity.GetType("UnityEngine.GameObject"), "AssetBundleManager");
			object manager = holder.AddComponent(game.GetType("AssetBundleManager"));
			object bundle = unity.GetType("UnityEngine.AssetBundle").GetMethod("LoadFromMemory").Invoke(null, new object[] { File.ReadAllBytes(Path.Combine(dataDir, "bundles", "csv.json")) });
			object csv = RuntimeHelpers.GetUninitializedObject(game.GetType("AssetBundleManager+AssetBundleData"));
			Set(csv, "name", "csv");
			Set(csv, "assetBundle", bundle);
			Set(csv, "entryNames", ((dynamic)bundle).GetAllAssetNames());
			FieldInfo groups = game.GetType("AssetBundleManager").GetField("assetBundleDataGroupDic", Any);
			IDictionary group = (IDictionary)Activator.CreateInstance(groups.FieldType.GetGenericArguments()[1]);
			group.Add(0, csv);
			IDictionary all = (IDictionary)Activator.CreateInstance(groups.FieldType);
			all.Add("csv", group);
			groups.SetValue(manager, all);

			// BattleMain as the engine reports to it: its act list, and an instance no input result is for.
			Type main = game.GetType("BattleMain");
			reported = (IList)Activator.CreateInstance(main.GetField("oActList", Any).FieldType);
			main.GetField("oActList", Any).SetValue(null, reported);
			object sink = RuntimeHelpers.GetUninitializedObject(main);
			Array players = Array.CreateInstance(game.GetType("BattleMain+BattlePlayer"), 1);
			players.SetValue(RuntimeHelpers.GetUninitializedObject(players.GetType().GetElementType()), 0);
			Set(sink, "battlePlayers", players);
			Set(sink, "actInputDic", Activator.CreateInstance(main.GetField("actInputDic", Any).FieldType));
			main.GetField("_instance", Any).SetValue(null, sink);
		}

		/// <summary>Makes this battle the engine's Instance, which its players' moves read, as Start does in a scene.</summary>
		void Use()
		{
			game.GetType("BattleInstance").GetField("_instance", Any).SetValue(null, (object)engine);
		}

		static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, Any).SetValue(target, value);
		}

		/// <summary>Queues a side's input for the next step and answers its number in the battle's order.</summary>
		public int Input(int side, Dictionary<string, object> input)
		{
			lock (engineGate)
			{
				Use();
				int inputNum = 0;
				engine.ActManagerInput(side, input, (Action<int>)(n => inputNum = n));
				inputs.Add((side, inputNum, input));
				return inputNum;
			}
		}

		/// <summary>
		/// One second of the battle: the acts it led to, numbered by the engine, and the inputs it applied, each with
		/// its side, number and result (1 applied, 0 refused by the engine's rules).
		/// </summary>
		public List<Dictionary<string, object>> Step(List<object> applied)
		{
			lock (engineGate)
			{
				Use();
				engine.ActRun(1f);
				List<Dictionary<string, object>> acts = new List<Dictionary<string, object>>();
				foreach (Dictionary<string, object> act in reported)
				{
					acts.Add(act);
				}
				reported.Clear();
				if (((ICollection)game.GetType("BattleInstance").GetField("inputActList", Any).GetValue(engine)).Count == 0)
				{
					foreach ((int Side, int Num, Dictionary<string, object> Input) input in inputs)
					{
						// The engine marks an input it applied with the turn it took effect.
						applied.Add(new Dictionary<string, object> { { "player", (long)input.Side }, { "input_num", (long)input.Num }, { "result", input.Input.ContainsKey("turn") ? 1L : 0L } });
					}
					inputs.Clear();
				}
				return acts;
			}
		}

		/// <summary>The HP a side's job card has left (not below 0).</summary>
		public int Hp(int side)
		{
			lock (engineGate)
			{
				foreach (dynamic player in (IEnumerable)game.GetType("BattleInstance").GetField("battlePlayers", Any).GetValue(engine))
				{
					if (player.playerNum == side)
					{
						return Math.Max((int)player.jobCard.HP, 0);
					}
				}
				return 0;
			}
		}
	}
}

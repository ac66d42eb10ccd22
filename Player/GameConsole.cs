/*
 * Runs typed text commands against the live scene: each line is split into a verb and the rest,
 * the rest is resolved to objects by slash paths through Find, and the action is driven through
 * StandIn.Pointer or by reflection. Tap, drag, call and type then advance one frame with
 * StandIn.Engine.Frame so the scene reacts before the next command. Show prints the active
 * hierarchy with the text, sprite, input, button and sound of each object. Any exception is caught
 * and printed, so only "quit" ends the loop.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	/// <summary>The typed commands that stand in for the screen and the touch.</summary>
	public static class GameConsole
	{
		/// <summary>Runs one command line; returns false on quit.</summary>
		public static bool Run(string line, TextWriter output)
		{
			// The count of 2 keeps everything after the first space in one piece, so "type
			// Panel/Name my deck" gives the verb "type" and the rest "Panel/Name my deck"; the
			// rest is trimmed below.
			string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			// A blank or all-space line does nothing and keeps the console running.
			if (parts.Length == 0)
			{
				return true;
			}
			string rest = parts.Length > 1 ? parts[1].Trim() : "";
			try
			{
				switch (parts[0])
				{
					case "show":
						// With no path, every SceneController tree is printed; with a path, one
						// object is printed with its position and scale.
						output.Write(rest.Length > 0 ? Show(Find(rest)) : Show());
						break;
					case "tap":
						if (!StandIn.Pointer.Click(Find(rest)))
						{
							output.WriteLine("nothing to tap at " + rest);
						}
						StandIn.Engine.Frame();
						break;
					case "drag":
						Drag(rest, output);
						StandIn.Engine.Frame();
						break;
					case "call":
						Call(rest);
						StandIn.Engine.Frame();
						break;
					case "type":
						Type(rest);
						StandIn.Engine.Frame();
						break;
					case "touch":
						string[] at = rest.Split(' ');
						// "touch 120.5 300" is parsed in the invariant culture, so a dot is the
						// decimal sign in every locale; a missing second number throws, and the
						// error is printed below.
						StandIn.Pointer.Touch(float.Parse(at[0], CultureInfo.InvariantCulture), float.Parse(at[1], CultureInfo.InvariantCulture));
						break;
					case "key":
						// The name must match a KeyCode member exactly, such as "Space";
						// Enum.Parse here is case-sensitive.
						StandIn.Pointer.Key((KeyCode)Enum.Parse(typeof(KeyCode), rest));
						break;
					case "wait":
						StandIn.Engine.RunSeconds(float.Parse(rest, CultureInfo.InvariantCulture));
						break;
					case "quit":
						return false;
					default:
						output.WriteLine("unknown command: " + parts[0]);
						break;
				}
			}
			catch (Exception e)
			{
				// Call's method.Invoke wraps the method's own exception in
				// TargetInvocationException, so the inner message is printed to show the real
				// error.
				output.WriteLine("error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message);
			}
			return true;
		}

		/// <summary>The active objects of the current screen, indented.</summary>
		public static string Show()
		{
			var text = new System.Text.StringBuilder();
			// Only active roots named SceneController are printed, though Find can still reach
			// other roots.
			foreach (GameObject root in StandIn.Engine.RootObjects.Where(o => o != null && o.activeSelf && o.name == "SceneController"))
			{
				Show(root.transform, 0, text);
			}
			return text.ToString();
		}

		/// <summary>One object, where it stands and its size, and its active children, such as a deck placed in the AR world.</summary>
		public static string Show(GameObject root)
		{
			var text = new System.Text.StringBuilder();
			text.Append("position=").Append(root.transform.position).Append(" scale=").Append(root.transform.localScale).AppendLine();
			Show(root.transform, 0, text);
			return text.ToString();
		}

		/// <summary>
		/// Recursive step that indents two spaces per depth and puts each component's details on
		/// the object's own line.
		/// </summary>
		static void Show(Transform t, int depth, System.Text.StringBuilder text)
		{
			text.Append(new string(' ', depth * 2)).Append(t.name);
			foreach (Component c in t.GetComponents<Component>())
			{
				if (c is Text)
				{
					text.Append(" text=\"").Append(((Text)c).text).Append('"');
				}
				else if (c is Image)
				{
					// An image that is disabled or has alpha 0 is marked " off", for example
					// "sprite=Frame off".
					text.Append(" sprite=").Append(((Image)c).sprite != null ? ((Image)c).sprite.name : "none").Append(((Image)c).enabled && ((Image)c).color.a > 0 ? "" : " off");
				}
				else if (c is InputField)
				{
					text.Append(" input=\"").Append(((InputField)c).text).Append('"');
				}
				else if (c is Button)
				{
					text.Append(((Button)c).interactable ? " [button]" : " [button disabled]");
				}
				else if (c is AudioSource && ((AudioSource)c).clip != null)
				{
					text.Append(" sound=").Append(((AudioSource)c).clip.name).Append(" volume=").Append(((AudioSource)c).volume.ToString(CultureInfo.InvariantCulture));
				}
			}
			text.AppendLine();
			// Only active children are followed, so a hidden panel is left out together with its
			// whole subtree.
			foreach (Transform child in t)
			{
				if (child.gameObject.activeSelf)
				{
					Show(child, depth + 1, text);
				}
			}
		}

		/// <summary>The object at a path of names from a scene root, such as SceneController/SceneRootObject/Title.</summary>
		public static GameObject Find(string path)
		{
			string[] names = path.Split('/');
			foreach (GameObject root in StandIn.Engine.RootObjects)
			{
				// Several roots may share the first name, so each one is tried until one resolves
				// the whole path.
				if (root == null || root.name != names[0])
				{
					continue;
				}
				Transform t = root.transform;
				for (int i = 1; i < names.Length && t != null; i++)
				{
					// name#n: the n-th child of that name (from 0), where several share it
					string[] nameAndNumber = names[i].Split('#');
					// For "Button#1" the number is 1, which picks the second child named Button,
					// counting inactive ones too.
					int number = nameAndNumber.Length > 1 ? int.Parse(nameAndNumber[1]) : -1;
					int seen = 0;
					Transform next = null;
					foreach (Transform child in t)
					{
						// With no number, the first match is taken and any later active match
						// replaces it: among children A (inactive), A (active), A (active), the
						// third wins. With a number, seen++ compares before it counts, so #0 is
						// the first match.
						if (child.name == nameAndNumber[0] && (number < 0 ? next == null || child.gameObject.activeSelf : seen++ == number))
						{
							next = child;
						}
					}
					// A null here ends the loop, and the search moves to the next root.
					t = next;
				}
				if (t != null)
				{
					return t.gameObject;
				}
			}
			throw new ArgumentException("no object at " + path);
		}

		// call PATH Component.Method [args]
		static void Call(string rest)
		{
			// Arguments are split on spaces, so no single argument can contain a space.
			string[] words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			GameObject target = Find(words[0]);
			string[] member = words[1].Split('.');
			// The component is matched by its simple type name, and the first match on the object
			// is used.
			Component component = target.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == member[0]);
			if (component == null)
			{
				throw new ArgumentException(words[0] + " has no " + member[0]);
			}
			string[] args = words.Skip(2).ToArray();
			// The first public instance method with this name and argument count is used; if there
			// is none, First throws and Run prints the error.
			MethodInfo method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
				.First(m => m.Name == member[1] && m.GetParameters().Length == args.Length);
			ParameterInfo[] parameters = method.GetParameters();
			object[] values = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				Type type = parameters[i].ParameterType;
				// An enum takes a member name; anything else is converted in the invariant
				// culture, so "0.5" becomes a float 0.5.
				values[i] = type.IsEnum ? Enum.Parse(type, args[i]) : Convert.ChangeType(args[i], type, CultureInfo.InvariantCulture);
			}
			method.Invoke(component, values);
		}

		// drag FROM TO
		static void Drag(string rest, TextWriter output)
		{
			string[] paths = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (!StandIn.Pointer.Drag(Find(paths[0]), Find(paths[1])))
			{
				output.WriteLine("nothing to drag at " + paths[0]);
			}
		}

		// type PATH text
		static void Type(string rest)
		{
			int space = rest.IndexOf(' ');
			string path = space < 0 ? rest : rest.Substring(0, space);
			// The whole text after the first space is kept, spaces included; a bare path gives an
			// empty string.
			string value = space < 0 ? "" : rest.Substring(space + 1);
			InputField field = Find(path).GetComponent<InputField>();
			field.text = value;
			// Setting text alone does not raise onEndEdit, so it is called here to let listeners
			// react as if editing had ended.
			field.onEndEdit.Invoke(value);
		}
	}
}

// The host's part: builds the room (Room.cs), runs frames and plays the player's commands read from standard input.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Example
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			var host = Host.Start();
			Console.WriteLine("Room ready. Commands: use NAME | hold NAME SECONDS | look NAME | key KEY | wait SECONDS | call NAME METHOD [ARG] | show NAME | quit");
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				if (line == "quit" || line == "exit") break;
				Console.WriteLine("> " + line);
				try { host.Execute(line); }
				catch (Exception e) { Console.WriteLine("! " + e.Message); }
			}
			return 0;
		}
	}

	/// <summary>Runs the game for the player: each command turns the camera, presses keys and runs frames.</summary>
	public class Host
	{
		public static Host Start()
		{
			EngineLoop.Reset();
			SceneManager.RegisterScene(1, "room", Room.Build);
			EngineLoop.LoadScene(1);
			var host = new Host();
			host.Frames(1);
			return host;
		}

		public void Frames(int count) { for (int i = 0; i < count; i++) { EngineLoop.RunFrame(); HookSubtitles(); } }

		public void Wait(float seconds) { Frames(Mathf.Max(1, Mathf.RoundToInt(seconds / Time.FrameStep))); }

		Game subtitleGame;

		void HookSubtitles()
		{
			if (Game.instance == subtitleGame || !Game.instance) return;
			subtitleGame = Game.instance;
			subtitleGame.SubtitlesChanged += (text, time) => Console.WriteLine("Subtitle: " + text);
		}

		public void Execute(string line)
		{
			var parts = line.Split(new[] { ' ' }, 2);
			var rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
			switch (parts[0])
			{
				case "use": Use(rest); break;
				case "look": Look(rest); break;
				case "hold":
					var i = rest.LastIndexOf(' ');
					Hold(rest.Substring(0, i), float.Parse(rest.Substring(i + 1), System.Globalization.CultureInfo.InvariantCulture));
					break;
				case "key": Key(rest); break;
				case "wait": Wait(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); break;
				case "call": Call(rest); break;
				case "show": Console.WriteLine(Show(rest)); break;
				default: throw new ArgumentException("unknown command: " + parts[0]);
			}
		}

		/// <summary>Finds an object of the scene by name or path (A/B), active or not.</summary>
		public static GameObject Find(string path)
		{
			var go = EngineLoop.FindInScene(path);
			if (go == null) throw new ArgumentException("no object named " + path);
			return go;
		}

		/// <summary>Turns the player's head (the camera's parent for yaw, the camera for pitch) toward the object.</summary>
		public void Look(string name)
		{
			var go = Find(name);
			var col = go.GetComponent<Collider>() ?? go.GetComponentInChildren<Collider>(true);
			var target = col != null ? col.transform.position : go.transform.position;
			var cam = Camera.main.transform;
			// Turning the head moves a camera that a shake left off its centre, so the aim is taken again from there.
			// The head's roll (the view upside down in YinYang) is kept: the camera's pitch, turned by the roll, must give
			// the aim's height, and the yaw takes up the sideways part that the roll gives it.
			var rig = cam.parent;
			var roll = rig.eulerAngles.z * Mathf.Deg2Rad;
			for (int i = 0; i < 3; i++)
			{
				var dir = (target - cam.position).normalized;
				var pitch = (float)Math.Asin(Mathf.Clamp(-dir.y / Mathf.Cos(roll), -1, 1));
				var yaw = Mathf.Atan2(dir.x, dir.z) - Mathf.Atan2(Mathf.Sin(roll) * Mathf.Sin(pitch), Mathf.Cos(pitch));
				rig.eulerAngles = new Vector3(0, yaw * Mathf.Rad2Deg, rig.eulerAngles.z);
				cam.localEulerAngles = new Vector3(pitch * Mathf.Rad2Deg, 0, 0);
			}
			Frames(1);
		}

		public void Use(string name) { Look(name); Press(KeyCode.Mouse0, 1); }

		public void Hold(string name, float seconds)
		{
			Look(name);
			Press(KeyCode.Mouse0, Mathf.Max(1, Mathf.RoundToInt(seconds / Time.FrameStep)));
		}

		public void Key(string key)
		{
			switch (key.ToLowerInvariant())
			{
				case "pause": Press(KeyCode.Escape, 1); break;
				case "cancel": Press(KeyCode.Mouse1, 1); break;
				case "reset": Press(KeyCode.R, 1); break;
				default: Press((KeyCode)Enum.Parse(typeof(KeyCode), key, true), 1); break;
			}
		}

		void Press(KeyCode key, int frames)
		{
			Input.SetKey(key, true);
			Frames(frames);
			Input.SetKey(key, false);
			Frames(1);
		}

		/// <summary>What a UI button wired in the scene does: calls a public handler of a component of the object.</summary>
		public void Call(string rest)
		{
			var words = rest.Split(' ');
			for (int n = words.Length - 1; n >= 1; n--)
			{
				// A spawned object (an ending) also answers to its prefab's name.
				var name = string.Join(" ", words.Take(n));
				var go = EngineLoop.FindInScene(name) ?? EngineLoop.FindInScene(name + "(Clone)");
				if (go == null) continue;
				var args = words.Skip(n + 1).ToArray();
				foreach (var c in go.GetComponents<Component>())
				{
					var m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public)
						.FirstOrDefault(x => x.Name == words[n] && x.GetParameters().Length == args.Length);
					if (m == null) continue;
					var values = m.GetParameters().Select((p, k) => Convert(args[k], p.ParameterType)).ToArray();
					m.Invoke(c, values);
					Frames(1);
					return;
				}
				throw new ArgumentException("no public method " + words[n] + " with " + args.Length + " argument(s) on " + go.name);
			}
			throw new ArgumentException("no object for: " + rest);
		}

		static object Convert(string value, Type type)
		{
			if (type.IsEnum) return Enum.Parse(type, value, true);
			return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>What the player would see of an object: active or not, its widget mode, its text.</summary>
		public static string Show(string name)
		{
			var go = Find(name);
			var text = go.name + ": " + (go.activeInHierarchy ? "active" : "inactive");
			foreach (var c in go.GetComponents<MonoBehaviour>())
			{
				var mode = c.GetType().GetProperty("mode", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (mode != null) text += ", " + c.GetType().Name + " mode " + mode.GetValue(c);
			}
			var animator = go.GetComponent<Animator>() ?? go.GetComponentInChildren<Animator>();
			if (animator != null)
			{
				object info = animator.GetCurrentAnimatorStateInfo(0);
				var state = info.GetType().GetField("stateName", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(info);
				if (state != null) text += ", animation " + state;
			}
			var game = go.GetComponent<Game>();
			if (game != null)
			{
				text += ", game mode " + game.state.Mode + ", red button count " + game.state.redButtonCount;
				if (game.IsPaused) text += ", paused";
				if (game.widgetsStillRestarting.Count > 0) text += ", restarting " + string.Join(" ", game.widgetsStillRestarting.Select(w => w.name));
			}
			// The counter's digits (hundreds first), the clock's hands in degrees clockwise from twelve, a word wheel's face.
			var counter = go.GetComponent<Counter>();
			if (counter != null)
				text += ", wheels " + string.Join(" ", ((Transform[])Scene.Get(counter, "wheelXforms")).Reverse().Select(w => Mathf.RoundToInt(w.localEulerAngles.z / 36) % 10));
			var clock = go.GetComponent<Clock>();
			if (clock != null)
				text += ", hands " + string.Join(" ", new[] { clock.hourHand, clock.minuteHand, clock.secondHand }
					.Select(h => h.transform.localRotation * Vector3.up).Select(up => Mathf.RoundToInt(MathEsc.WrapAngle360(Mathf.Atan2(-up.z, up.y) * Mathf.Rad2Deg)) % 360));
			var wheel = go.GetComponent<WordWheelWidget>();
			if (wheel != null) text += ", index " + wheel.index;
			var screen = go.GetComponent<ScreenController>();
			if (screen != null) text += ", screen \"" + screen.InputDisplayText + "\"";
			foreach (var t in go.GetComponentsInChildren<UnityEngine.UI.Text>(true))
				if (t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text)) text += ", text \"" + t.text + "\"";
			return text;
		}
	}
}

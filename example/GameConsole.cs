// The host's part: the play commands (wait, tap, click, toggle, type, key, screen) over a built scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using OHM.UnityToolkit.UI;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
	/// <summary>
	/// Drives a scene as a person would: frames at 60 a second of game time, a finger on the screen,
	/// the menus' buttons, toggles and fields by name, the back key, and a text picture of the screen.
	/// </summary>
	public class GameConsole
	{
		public const float Fps = 60f;

		// How long a pop-up without buttons (score, "Boss!", ...) stays on screen, in game seconds.
		public const float PopupSeconds = 2f;

		// Animator bools the game's widgets set, shown as the widget's state.
		static readonly string[] States = { "Current", "Done", "Unlocked", "On", "Ready", "Fire", "Charging", "Bonus", "AutoClose" };

		public GameScene Scene { get; private set; }

		readonly Dictionary<GameObject, float> popupSince = new Dictionary<GameObject, float>();

		/// <summary>
		/// Puts the engine back to its start (Host.Unload), builds a fresh scene and runs its first frame.
		/// </summary>
		public GameConsole() : this(FreshScene())
		{
		}

		/// <summary>
		/// Plays the given scene; runs one frame first so that Start has run on every object.
		/// </summary>
		public GameConsole(GameScene scene, bool firstFrame = true)
		{
			Scene = scene;
			if (firstFrame)
				Frame();
		}

		static GameScene FreshScene()
		{
			Host.Unload();
			return SceneBuilder.Build();
		}

		public bool Quit
		{
			get { return Host.QuitRequested; }
		}

		// ------------------------------------------------------------------ commands

		/// <summary>
		/// Runs one command line and returns what it prints (empty for none).
		/// </summary>
		public string Execute(string line)
		{
			if (line == null)
				return "";
			string text = line.Trim();
			if (text.Length == 0 || text.StartsWith("#"))
				return "";
			string[] parts = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			string cmd = parts[0].ToLowerInvariant();
			try
			{
				switch (cmd)
				{
					case "wait":
						Wait(Number(parts, 1));
						return "";
					case "tap":
						Tap(Number(parts, 1), Number(parts, 2));
						return "";
					case "press":
						Press(Number(parts, 1), Number(parts, 2));
						return "";
					case "drag":
						Drag(Number(parts, 1), Number(parts, 2));
						return "";
					case "release":
						Release();
						return "";
					case "click":
						return Click(Rest(text, 1));
					case "toggle":
						{
							if (parts.Length < 3)
								return "usage: toggle NAME on|off";
							string state = parts[parts.Length - 1].ToLowerInvariant();
							if (state != "on" && state != "off")
								return "usage: toggle NAME on|off";
							string name = text.Substring(parts[0].Length).Trim();
							name = name.Substring(0, name.Length - parts[parts.Length - 1].Length).Trim();
							return SetToggle(name, state == "on");
						}
					case "type":
						{
							if (parts.Length < 2)
								return "usage: type NAME TEXT";
							string typed = Rest(text, 2);
							return Type(parts[1], typed);
						}
					case "key":
						return Key(parts.Length > 1 ? parts[1] : "");
					case "screen":
						return Screen();
					default:
						return "unknown command '" + parts[0] + "' (wait S, tap X Y, press X Y, drag X Y, release, click NAME, toggle NAME on|off, type NAME TEXT, key escape, screen)";
				}
			}
			catch (FormatException e)
			{
				return e.Message;
			}
		}

		static float Number(string[] parts, int index)
		{
			float v;
			if (parts.Length <= index || !float.TryParse(parts[index], NumberStyles.Float, CultureInfo.InvariantCulture, out v))
				throw new FormatException("'" + parts[0] + "' needs a number as argument " + index);
			return v;
		}

		// The text after the first n words, as typed.
		static string Rest(string text, int n)
		{
			string rest = text;
			for (int i = 0; i < n; i++)
			{
				rest = rest.TrimStart();
				int sp = rest.IndexOfAny(new[] { ' ', '\t' });
				rest = sp < 0 ? "" : rest.Substring(sp + 1);
			}
			return rest.Trim();
		}

		/// <summary>
		/// One frame of 1/60 s.
		/// </summary>
		public void Frame()
		{
			Host.Frame(1f / Fps);
			TrackPopups();
		}

		/// <summary>
		/// Frames for the given game time; stops early when the game quits.
		/// </summary>
		public void Wait(float seconds)
		{
			int n = (int)Math.Round(seconds * Fps);
			for (int i = 0; i < n && !Host.QuitRequested; i++)
				Frame();
		}

		/// <summary>
		/// Press, a frame, release, a frame, at screen pixel (x, y), origin bottom left.
		/// </summary>
		public void Tap(float x, float y)
		{
			Press(x, y);
			Release();
		}

		public void Press(float x, float y)
		{
			Host.PointerDown(x, y);
			Frame();
		}

		public void Drag(float x, float y)
		{
			Host.PointerMove(x, y);
			Frame();
		}

		public void Release()
		{
			Host.PointerUp();
			Frame();
		}

		/// <summary>
		/// Invokes onClick of the active button with that name (as Buttons() names them).
		/// </summary>
		public string Click(string name)
		{
			Button b = FindButton(name);
			if (b == null)
				return "no active button named '" + name + "' (buttons: " + string.Join(", ", Buttons().Keys) + ")";
			if (!b.interactable)
				return "button '" + name + "' is not interactable";
			b.onClick.Invoke();
			return "";
		}

		public string SetToggle(string name, bool on)
		{
			Toggle t = FindToggle(name);
			if (t == null)
				return "no active toggle named '" + name + "' (toggles: " + string.Join(", ", Toggles().Keys) + ")";
			t.isOn = on;
			return "";
		}

		/// <summary>
		/// Sets an active input field's text and ends the edit (onEndEdit).
		/// </summary>
		public string Type(string name, string text)
		{
			InputField f = FindInput(name);
			if (f == null)
				return "no active input field named '" + name + "' (fields: " + string.Join(", ", Inputs().Keys) + ")";
			f.text = text;
			f.onEndEdit.Invoke(text);
			return "";
		}

		public string Key(string key)
		{
			if (key.ToLowerInvariant() != "escape" && key.ToLowerInvariant() != "back")
				return "unknown key '" + key + "' (key escape)";
			Host.KeyDown(KeyCode.Escape);
			Frame();
			return "";
		}

		// ------------------------------------------------------------------ widgets by name

		/// <summary>
		/// The active buttons by the names click takes: the object's name, or for a list item spawned
		/// from a prefab ("Skin(Clone)") the prefab's name and the item's label ("Skin:Canon_Gold");
		/// repeated names get "#2", "#3"...
		/// </summary>
		public Dictionary<string, Button> Buttons()
		{
			return Named(Object.FindObjectsOfType<Button>().Where(b => b.enabled), b => ClickName(b));
		}

		public Dictionary<string, Toggle> Toggles()
		{
			return Named(Object.FindObjectsOfType<Toggle>().Where(t => t.enabled), t => t.name);
		}

		public Dictionary<string, InputField> Inputs()
		{
			return Named(Object.FindObjectsOfType<InputField>().Where(f => f.enabled), f => f.name);
		}

		public Button FindButton(string name)
		{
			Button b;
			return Buttons().TryGetValue(name, out b) ? b : null;
		}

		public Toggle FindToggle(string name)
		{
			Toggle t;
			return Toggles().TryGetValue(name, out t) ? t : null;
		}

		public InputField FindInput(string name)
		{
			InputField f;
			return Inputs().TryGetValue(name, out f) ? f : null;
		}

		static Dictionary<string, T> Named<T>(IEnumerable<T> items, Func<T, string> name)
		{
			var res = new Dictionary<string, T>();
			foreach (T item in items)
			{
				string n = name(item), unique = n;
				for (int i = 2; res.ContainsKey(unique); i++)
					unique = n + "#" + i;
				res[unique] = item;
			}
			return res;
		}

		static string ClickName(Button b)
		{
			string name = b.name;
			if (!name.EndsWith("(Clone)"))
				return name;
			return name.Substring(0, name.Length - "(Clone)".Length) + ":" + ItemLabel(b.gameObject);
		}

		// What tells a list item from its neighbours: its skin, its group, or its first text.
		static string ItemLabel(GameObject go)
		{
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			{
				var skin = mb.GetType().GetField("skinDef");
				if (skin != null && mb is UISkinSlotBase)
				{
					Object def = skin.GetValue(mb) as Object;
					return def != null ? def.name : "Random";
				}
				UIChallengeGroupBtn group = mb as UIChallengeGroupBtn;
				if (group != null)
					return group.def != null ? group.def.name : "?";
			}
			foreach (Text t in go.GetComponentsInChildren<Text>())
				if (!string.IsNullOrEmpty(t.text))
					return t.text;
			return "?";
		}

		// ------------------------------------------------------------------ the screen

		/// <summary>
		/// What a person sees: every active menu and popup with its texts, counters, gauges, toggles
		/// and buttons (by the names click takes), then the visible objects of the 3D stage with
		/// their screen positions (pixels, origin bottom left).
		/// </summary>
		public string Screen()
		{
			var sb = new StringBuilder();
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "=== screen at {0:0.00}s ===", Time.time));
			var names = Buttons().ToDictionary(kv => kv.Value, kv => kv.Key);
			foreach (Transform layer in new[] { Scene.Ui.transform, Scene.Debug.transform.parent })
				foreach (Transform block in layer)
				{
					if (!block.gameObject.activeInHierarchy)
						continue;
					var lines = new List<string>();
					Describe(block.gameObject, 1, lines, names, true);
					if (lines.Count == 0)
						continue;
					sb.AppendLine("[" + block.name + "]");
					foreach (string l in lines)
						sb.AppendLine(l);
				}
			AppendStage(sb);
			return sb.ToString().TrimEnd();
		}

		void Describe(GameObject go, int depth, List<string> lines, Dictionary<Button, string> names, bool block = false)
		{
			string pad = new string(' ', depth * 2);
			int childDepth = depth;
			bool skipChildren = false;
			string line = null;

			// A menu nested in another shows as its own block.
			if (!block && go.GetComponent<UIMenu>() != null)
			{
				lines.Add(pad + "[" + go.name + "]");
				childDepth = depth + 1;
			}
			// A pop-up of the HUD (score, level cleared...) under its prefab's name.
			else if (Scene.Popups != null && go.transform.parent == Scene.Popups.transform)
				line = "<" + Base(go.name) + ">";
			else if (Scene.SettingsPanel != null && go == Scene.SettingsPanel.gameObject && !Scene.SettingsPanel.GetBool("visible"))
			{
				line = go.name + " (closed)";
				skipChildren = true;
			}
			else if (go.GetComponent<Button>() != null)
			{
				Button b = go.GetComponent<Button>();
				string n;
				line = "[" + (names.TryGetValue(b, out n) ? n : go.name) + "]";
			}
			else if (go.GetComponent<Toggle>() != null)
				line = "(" + (go.GetComponent<Toggle>().isOn ? "on" : "off") + ") " + go.name;
			else if (go.GetComponent<InputField>() != null)
				line = go.name + ": \"" + go.GetComponent<InputField>().text + "\"";
			else if (go.GetComponent<UIIncrementableCounter>() != null)
			{
				UIIncrementableCounter c = go.GetComponent<UIIncrementableCounter>();
				line = go.name + ": " + c.CurrentValue + (c.CurrentValue != c.TargetValue ? " -> " + c.TargetValue : "");
			}
			else if (go.GetComponent<UIIncrementableGauge>() != null)
				line = go.name + ": " + Percent(go.GetComponent<UIIncrementableGauge>().CurrentValue);
			else if (go.GetComponent<TextWrapper>() != null)
				line = Quoted(go.name, go.GetComponent<TextWrapper>().text);
			else if (go.GetComponent<Text>() != null)
			{
				// A button's or toggle's own label says what its name says; a field's text is its value.
				Transform parent = go.transform.parent;
				bool ownLabel = parent != null && ((go.name == "Label" && (parent.GetComponent<Button>() != null || parent.GetComponent<Toggle>() != null)) || parent.GetComponent<InputField>() != null);
				if (!ownLabel)
					line = Quoted(go.name, go.GetComponent<Text>().text);
			}
			else if (go.name == "Thumbnail" && go.GetComponent<Image>() != null && go.GetComponentInParent<Button>() == null)
				line = go.name + ": " + (go.GetComponent<Image>().sprite != null ? go.GetComponent<Image>().sprite.name : "none");
			else if (go.name == "New" && go.GetComponent<Image>() != null)
				line = "(new!)";
			else if (go.name.EndsWith("Gauge") || go.name == "BossLife")
			{
				Image img = go.GetComponent<Image>();
				RectTransform rt = go.GetComponent<RectTransform>();
				line = go.name + ": " + Percent(img != null ? img.fillAmount : rt != null ? rt.anchorMax.y : 0f);
			}
			else if (go.GetComponent<UISectionSlot>() != null)
				line = Base(go.name);
			else if (go.name == "Selected" || go.name == "Locked")
				line = "(" + go.name.ToLowerInvariant() + ")";

			if (line != null)
			{
				Animator anim = go.GetComponent<Animator>();
				if (anim != null && go != Scene.SettingsPanel?.gameObject)
				{
					string[] on = States.Where(st => anim.GetBool(st)).ToArray();
					if (on.Length > 0)
						line += " {" + string.Join(", ", on) + "}";
				}
				lines.Add(pad + line);
				childDepth = depth + 1;
			}
			if (skipChildren)
				return;

			foreach (Transform child in go.transform)
			{
				if (!child.gameObject.activeInHierarchy)
					continue;
				if (Scene.Popups != null && go == Scene.Popups.gameObject && !PopupVisible(child.gameObject))
					continue;
				Describe(child.gameObject, childDepth, lines, names);
			}
		}

		static string Quoted(string name, string text)
		{
			return name + ": \"" + (text ?? "").Replace("\n", "\\n") + "\"";
		}

		static string Percent(float v)
		{
			return Mathf.RoundToInt(v * 100f) + "%";
		}

		static string Base(string name)
		{
			return name.EndsWith("(Clone)") ? name.Substring(0, name.Length - "(Clone)".Length) : name;
		}

		// Pop-ups play their animation and fade: a person sees them a moment; those with buttons stay.
		bool PopupVisible(GameObject popup)
		{
			if (popup.GetComponentInChildren<Button>() != null)
				return true;
			float since;
			return !popupSince.TryGetValue(popup, out since) || Time.time - since < PopupSeconds;
		}

		void TrackPopups()
		{
			if (Scene.Popups == null)
				return;
			var now = new HashSet<GameObject>();
			foreach (Transform child in Scene.Popups)
				if (child.gameObject.activeSelf)
				{
					now.Add(child.gameObject);
					if (!popupSince.ContainsKey(child.gameObject))
						popupSince[child.gameObject] = Time.time;
				}
			foreach (GameObject go in popupSince.Keys.ToList())
				if (!now.Contains(go))
					popupSince.Remove(go);
		}

		// ------------------------------------------------------------------ the 3D stage

		/// <summary>
		/// A visible object of the stage: a target, a pickup, a ball, a coin or a chest.
		/// </summary>
		public class StageObject
		{
			public string Kind;        // "target", "pickup", "ball", "coin", "chest"
			public string Name;
			public GameObject Object;
			public Vector2 Screen;     // pixels, origin bottom left
			public string Details;

			public int X { get { return Mathf.RoundToInt(Screen.x); } }
			public int Y { get { return Mathf.RoundToInt(Screen.y); } }
		}

		/// <summary>
		/// The stage's objects in front of the camera and inside the screen, in hierarchy order.
		/// </summary>
		public List<StageObject> StageObjects()
		{
			var res = new List<StageObject>();
			Camera cam = Camera.main;
			if (cam == null || Scene.Stage == null)
				return res;
			foreach (Transform t in Scene.Stage.GetComponentsInChildren<Transform>())
			{
				GameObject go = t.gameObject;
				StageObject o = Classify(go);
				if (o == null)
					continue;
				Renderer r = go.GetComponent<Renderer>();
				if (r != null && !r.enabled)
					continue;
				Vector3 p = cam.WorldToScreenPoint(t.position);
				if (!(p.z > 0f) || p.x < 0f || p.y < 0f || p.x > UnityEngine.Screen.width || p.y > UnityEngine.Screen.height)
					continue;
				o.Object = go;
				o.Screen = new Vector2(p.x, p.y);
				res.Add(o);
			}
			return res;
		}

		static StageObject Classify(GameObject go)
		{
			HitTarget target = go.GetComponent<HitTarget>();
			if (target != null)
			{
				var details = new List<string>();
				if (target is Bomb)
					details.Add("bomb");
				else if (go.GetComponentInChildren<BrokenElem>(true) != null)
					details.Add("glass");
				if (go.GetComponentInParent<Boss>() != null || target.hitCount > 1)
					details.Add(Math.Max(0, target.RemainingHitCount) + "/" + target.hitCount + " hits left");
				Rigidbody body = go.GetComponent<Rigidbody>();
				if (target.Dead)
					details.Add("down");
				else if (body != null && !body.isKinematic && body.velocity.magnitude > 0.5f)
					details.Add("falling");
				TargetsGroup group = go.GetComponentInParent<TargetsGroup>();
				return new StageObject { Kind = "target", Name = (group != null ? group.name + "/" : "") + go.name, Details = string.Join(", ", details) };
			}
			if (go.GetComponent<BombBallPickup>() != null)
				return new StageObject { Kind = "pickup", Name = Base(go.name) };
			if (go.GetComponent<ThrowedObject>() != null)
				return new StageObject { Kind = "ball", Name = Base(go.name) };
			if (go.GetComponent<Currency>() != null)
				return new StageObject { Kind = "coin", Name = Base(go.name) };
			CurrencyChest chest = go.GetComponent<CurrencyChest>();
			if (chest != null)
			{
				Animator a = go.GetComponent<Animator>();
				return new StageObject { Kind = "chest", Name = go.name, Details = a != null && a.GetTrigger("Open") ? "open" : "closed" };
			}
			return null;
		}

		void AppendStage(StringBuilder sb)
		{
			CoreController core = Scene.Core;
			Section section = core.CurrentSection;
			string where = section != null
				? string.Format("section {0} ({1}/{2})", section.name, core.CurrentSectionIdx + 1, core.GetLevelSectionCount())
				: "no section";
			AmbianceDef amb = Scene.Ambiance.LastAmbiance;
			sb.AppendLine("[Stage] " + where + (amb != null ? ", ambiance " + amb.name : ""));
			List<StageObject> objects = StageObjects();
			if (objects.Count == 0)
				sb.AppendLine("  (nothing)");
			foreach (StageObject o in objects)
				sb.AppendLine("  " + o.Kind + " " + o.Name + " at " + o.X + " " + o.Y + (string.IsNullOrEmpty(o.Details) ? "" : " (" + o.Details + ")"));
		}
	}
}

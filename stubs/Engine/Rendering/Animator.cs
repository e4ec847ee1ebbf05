// Stand-in for the engine's Animator: stores its parameters and triggers, readable back; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine {
	public class Animator : Behaviour {
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		readonly HashSet<string> triggers = new HashSet<string>();

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
		public void SetInteger(string name, int value) { ints[name] = value; }
		public void SetTrigger(string name) { triggers.Add(name); }
		// Whether the trigger was set (test-facing).
		public bool GetTrigger(string name) { return triggers.Contains(name); }
	}
}

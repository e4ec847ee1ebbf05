// Stand-in for the toolkit's achievements: defs in an asset, progress per def kept in the save, a done event.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace OHM.UnityToolkit.Achievements {
	[Serializable]
	public class AchievementDef<TType> {
		public string id;
		public TType conditionType;
		public int targetCount;
	}

	public class AchievementsDef<TDef, TType> : ScriptableObject where TDef : AchievementDef<TType> {
		public List<TDef> achievements = new List<TDef>();
	}

	[Serializable]
	public class AchievementState {
		public string id;
		public int progress;
		public bool done;
	}

	[Serializable]
	public class AchievementsData {
		public List<AchievementState> states = new List<AchievementState>();
	}

	public abstract class AchievementsControllerBase<TDefs, TDef, TType> : MonoBehaviour
		where TDefs : AchievementsDef<TDef, TType> where TDef : AchievementDef<TType> {
		[Serializable] public class AchievementEvent : UnityEvent<TDef> { }

		[SerializeField] protected TDefs achievementsDef;
		// Fired once for each achievement, when it reaches its targetCount.
		public AchievementEvent onAchievementDone = new AchievementEvent();

		protected abstract AchievementsData GetAchievementsData();
		protected abstract void SaveAchievementsData();
		protected abstract void ListenToEvents();

		protected virtual void Start() { ListenToEvents(); }

		IEnumerable<TDef> Defs { get { return achievementsDef != null && achievementsDef.achievements != null ? achievementsDef.achievements : new List<TDef>(); } }

		public TDef GetAchievementDef(string id) {
			foreach (var d in Defs) if (d != null && d.id == id) return d;
			return null;
		}

		// Null while the achievement has no progress.
		public AchievementState GetState(TDef def) {
			var data = GetAchievementsData();
			if (def == null || data == null || data.states == null) return null;
			return data.states.Find(s => s != null && s.id == def.id);
		}

		public bool IsDone(TDef def, AchievementState state) { return state != null && state.done; }

		// Sets the progress of every def of that type (done ones keep theirs); saves when a def has that type.
		protected void SetType(TType type, int value) { ApplyProgress(type, s => value); }

		protected void IncrementType(TType type, int inc) { ApplyProgress(type, s => s.progress + inc); }

		public void UnlockAll() {
			var reached = new List<TDef>();
			foreach (var def in Defs) {
				var s = GetOrAddState(def);
				if (s.done) continue;
				s.progress = Math.Max(s.progress, def.targetCount);
				s.done = true;
				reached.Add(def);
			}
			SaveAchievementsData();
			foreach (var def in reached) onAchievementDone.Invoke(def);
		}

		void ApplyProgress(TType type, Func<AchievementState, int> progress) {
			var reached = new List<TDef>();
			bool any = false;
			foreach (var def in Defs) {
				if (def == null || !EqualityComparer<TType>.Default.Equals(def.conditionType, type)) continue;
				any = true;
				var s = GetState(def);
				if (s != null && s.done) continue;
				int p = progress(s ?? new AchievementState());
				if (s == null && p <= 0) continue;
				s = s ?? GetOrAddState(def);
				s.progress = p;
				if (p >= def.targetCount) { s.done = true; reached.Add(def); }
			}
			if (any) SaveAchievementsData();
			foreach (var def in reached) onAchievementDone.Invoke(def);
		}

		AchievementState GetOrAddState(TDef def) {
			var s = GetState(def);
			if (s != null) return s;
			var data = GetAchievementsData();
			if (data.states == null) data.states = new List<AchievementState>();
			s = new AchievementState { id = def.id };
			data.states.Add(s);
			return s;
		}
	}
}

// Stand-in for the toolkit's save controller: the save loaded from a JSON file at first use, saved on demand.
using System;
using System.IO;
using UnityEngine;

namespace OHM.UnityToolkit {
	public abstract class SavedDataController<T> : MonoBehaviour where T : class, new() {
		T data;

		// <persistentDataPath>/<T's name>.json
		public string SavePath { get { return Path.Combine(Application.persistentDataPath, typeof(T).Name + ".json"); } }

		// Loaded at first use, so other objects' Awake can read it; the same object afterwards.
		public T SavedData {
			get {
				if (data == null) Load();
				return data;
			}
		}

		public void SaveData() {
			Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
			File.WriteAllText(SavePath, JsonUtility.ToJson(SavedData));
		}

		public void ResetData() {
			data = NewData();
			SaveData();
		}

		protected abstract void FillInitialData(T initialData);

		void Load() {
			if (File.Exists(SavePath)) {
				try {
					data = JsonUtility.FromJson<T>(File.ReadAllText(SavePath));
					if (data != null) return;
				} catch (Exception e) {
					Debug.LogWarning("[SavedData] unreadable save " + SavePath + ", starting again: " + e.Message);
				}
			}
			data = NewData();
		}

		// Passed through JsonUtility so that its null nested fields get empty values, as a loaded save's do.
		T NewData() {
			var d = JsonUtility.FromJson<T>(JsonUtility.ToJson(new T()));
			FillInitialData(d);
			return d;
		}
	}
}

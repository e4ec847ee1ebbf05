// Stand-in for the toolkit's localization: texts per key and language from serialized entries.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OHM.UnityToolkit.Localization {
	[Serializable]
	public class LocalizedText {
		public SystemLanguage language;
		public string text;
	}

	[Serializable]
	public class LocalizationEntry {
		public string key;
		public List<LocalizedText> texts = new List<LocalizedText>();
	}

	public class LocalizationManager : UniqueInstance<LocalizationManager> {
		[SerializeField] List<LocalizationEntry> entries = new List<LocalizationEntry>();
		[SerializeField] SystemLanguage language = SystemLanguage.English;

		public void SetLanguage(SystemLanguage language) { this.language = language; }

		// The current language's text of key, else the key itself (never null).
		public string Localize(string key) {
			if (entries != null) foreach (var e in entries) {
				if (e == null || e.key != key || e.texts == null) continue;
				foreach (var t in e.texts) if (t != null && t.language == language && t.text != null) return t.text;
			}
			return key ?? "";
		}
	}
}

// Stand-in for the toolkit's audio manager: sound effects and music switched on or off.
using System.Collections.Generic;
using UnityEngine;

namespace OHM.UnityToolkit {
	public class AudioManager : MonoBehaviour {
		[SerializeField] List<AudioSource> sfxSources = new List<AudioSource>();
		[SerializeField] List<AudioSource> musicSources = new List<AudioSource>();
		[SerializeField] bool sfxEnabled = true;
		[SerializeField] bool musicEnabled = true;

		public bool SFXEnabled { get { return sfxEnabled; } }
		public bool MusicEnabled { get { return musicEnabled; } }

		public void SetSFXEnabled(bool enabled) { sfxEnabled = enabled; Mute(sfxSources, !enabled); }
		public void SetMusicEnabled(bool enabled) { musicEnabled = enabled; Mute(musicSources, !enabled); }

		static void Mute(List<AudioSource> sources, bool mute) {
			if (sources != null) foreach (var s in sources) if (s != null) s.mute = mute;
		}
	}
}

// Stand-in for the engine's audio: clips and sources hold state only, nothing is heard.
namespace UnityEngine {
	public sealed class AudioClip : Object {
		public float length { get; set; }
	}

	public class AudioSource : Behaviour {
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] bool m_Mute, m_Loop;
		bool playing;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = (object)m_Clip != null; }
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip) { }
	}
}

// Stand-in for the engine's audio: clips and sources hold state only, nothing is heard.
namespace UnityEngine {
	public sealed class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		[SerializeField] AudioClip m_Clip;
		[SerializeField] bool m_Mute, m_Loop;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public void Play() { }
	}
}

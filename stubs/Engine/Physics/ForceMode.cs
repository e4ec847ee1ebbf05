// Stand-in for the engine's force modes: how AddForce and AddTorque treat their vector.
namespace UnityEngine {
	public enum ForceMode {
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5,
	}
}

// Stand-in for the toolkit's animated counter: an int shown in a UI Text, counting towards a target.
using UnityEngine;
using UnityEngine.UI;

namespace OHM.UnityToolkit.UI {
	public class UIIncrementableCounter : MonoBehaviour {
		[SerializeField] Text label;             // else the Text on the object or its children
		[SerializeField] float duration = 0.5f;  // seconds to reach a new target
		[SerializeField] int currentValue;
		[SerializeField] int targetValue;
		float from, elapsed;

		public int CurrentValue { get { return currentValue; } }
		public int TargetValue { get { return targetValue; } }

		// Shows value at once.
		public void Init(int value) {
			currentValue = targetValue = value;
			Show();
		}

		// Counts from the shown value to value over the duration (in Update, while active).
		public void SetTargetValue(int value) {
			if (value == targetValue) return;
			from = currentValue;
			elapsed = 0f;
			targetValue = value;
			if (duration <= 0f) Init(value);
		}

		void Update() {
			if (currentValue == targetValue) return;
			elapsed += Time.deltaTime;
			float k = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
			currentValue = k >= 1f ? targetValue : Mathf.RoundToInt(Mathf.Lerp(from, targetValue, k));
			Show();
		}

		void Show() {
			if (label == null) label = GetComponentInChildren<Text>(true);
			if (label != null) label.text = currentValue.ToString();
		}
	}
}

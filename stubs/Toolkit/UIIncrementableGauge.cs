// Stand-in for the toolkit's animated gauge: a 0..1 fill of a UI Image, moving towards a target.
using UnityEngine;
using UnityEngine.UI;

namespace OHM.UnityToolkit.UI {
	public class UIIncrementableGauge : MonoBehaviour {
		[SerializeField] Image fill;   // else the Image on the object or its children
		[SerializeField] float currentValue;
		[SerializeField] float targetValue;
		float from, elapsed, duration;

		public float CurrentValue { get { return currentValue; } }

		// Moves the fill to value (clamped to 0..1) over duration seconds; 0 sets it at once.
		public void SetTargetValue(float value, float duration) {
			from = currentValue;
			elapsed = 0f;
			this.duration = duration;
			targetValue = Mathf.Clamp01(value);
			if (duration <= 0f) { currentValue = targetValue; Show(); }
		}

		void Update() {
			if (currentValue == targetValue) return;
			elapsed += Time.deltaTime;
			float k = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
			currentValue = k >= 1f ? targetValue : Mathf.Lerp(from, targetValue, k);
			Show();
		}

		void Show() {
			if (fill == null) fill = GetComponentInChildren<Image>(true);
			if (fill != null) fill.fillAmount = currentValue;
		}
	}
}

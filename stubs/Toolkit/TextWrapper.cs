// Stand-in for the toolkit's text wrapper: a text shown through the UI Text on the object or its children.
using UnityEngine;
using UnityEngine.UI;

namespace OHM.UnityToolkit.UI {
	public class TextWrapper : MonoBehaviour {
		[SerializeField] string value;

		public string text {
			get { var t = Target; return t != null ? t.text : value; }
			set { this.value = value; var t = Target; if (t != null) t.text = value; }
		}

		Text Target { get { return GetComponentInChildren<Text>(true); } }
	}
}

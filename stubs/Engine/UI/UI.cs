// Stand-in for the engine's UI widgets: graphics, text, buttons, toggles and input fields as plain state with their events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public abstract class Graphic : UIBehaviour {
		static Material defaultGraphic;
		[SerializeField] Material m_Material;
		[SerializeField] Color m_Color = Color.white;

		public static Material defaultGraphicMaterial { get { return defaultGraphic ?? (defaultGraphic = new Material((Shader)null) { name = "Default UI Material" }); } }
		public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		/// <summary>
		/// Get-only here, unlike Unity's Graphic.material, which can also be set.
		/// </summary>
		public virtual Material material { get { return (object)m_Material != null ? m_Material : defaultMaterial; } }
		/// <summary>
		/// Returns material as is here, while Unity first passes it through the graphic's material
		/// modifiers, such as masks.
		/// </summary>
		public virtual Material materialForRendering { get { return material; } }
	}

	public abstract class MaskableGraphic : Graphic {
	}

	public class Image : MaskableGraphic {
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class Text : MaskableGraphic {
		[SerializeField] string m_Text = "";
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Selectable : UIBehaviour {
		[SerializeField] bool m_Interactable = true;
		/// <summary>
		/// Get-only here, whereas Unity's Selectable lets interactable be set.
		/// </summary>
		public bool interactable { get { return m_Interactable; } }
	}

	public class Button : Selectable {
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } }
	}

	public class Toggle : Selectable {
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		[SerializeField] bool m_IsOn;
		public ToggleEvent onValueChanged = new ToggleEvent();
		// onValueChanged fires only when the value changes.
		public bool isOn {
			get { return m_IsOn; }
			set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
		}
	}

	public class InputField : Selectable {
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[SerializeField] string m_Text = "";
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } }
	}
}

// Stand-in for UnityEngine.UI: the UI components keep their values; nothing is laid out or drawn (Engine.Screen shows the texts).
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		static Material defaultMaterial;
		Material m_Material;
		Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }

		// The shared material: the one set, else the default UI material every graphic shares.
		public Material material
		{
			get
			{
				if (m_Material != null) return m_Material;
				if (defaultMaterial == null) defaultMaterial = new Material { name = "Default UI Material" };
				return defaultMaterial;
			}
			set { m_Material = value; }
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Text : Graphic
	{
		string m_Text = "";

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } }
	}

	public class InputField : Selectable
	{
		public string text = "";
	}

	public class Toggle : Selectable
	{
		public bool isOn;
	}

	public class Slider : Selectable
	{
		public float maxValue = 1f;
		float m_Value;

		public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, 0f, maxValue); } }
	}

	public class ScrollRect : UIBehaviour
	{
		// 0..1; vertical 1 is the top
		public float verticalNormalizedPosition = 1f, horizontalNormalizedPosition;
	}

	public class GridLayoutGroup : UIBehaviour
	{
		public Vector2 cellSize = new Vector2(100f, 100f), spacing;
	}

	public class CanvasScaler : UIBehaviour
	{
	}
}

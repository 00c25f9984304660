// Stand-in for UnityEngine's GUIText, TextAnchor, TextAlignment, GUI, QualitySettings and Gizmos: a text element
// that keeps its state; immediate-mode GUI and editor gizmos draw nothing.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum TextAlignment { Left, Center, Right }

	public sealed class GUIText : Behaviour
	{
		[SerializeField] string m_text = "";
		[SerializeField] int m_fontSize;  // 0: the font's own size
		[SerializeField] Color m_color = Color.white;
		[SerializeField] Vector2 m_pixelOffset;
		[SerializeField] TextAnchor m_anchor = TextAnchor.UpperLeft;
		[SerializeField] TextAlignment m_alignment = TextAlignment.Left;
		[SerializeField] float m_lineSpacing = 1f;

		public string text { get { return m_text; } set { m_text = value ?? ""; } }
		public int fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
		public Color color { get { return m_color; } set { m_color = value; } }
		public Vector2 pixelOffset { get { return m_pixelOffset; } set { m_pixelOffset = value; } }
		public TextAnchor anchor { get { return m_anchor; } set { m_anchor = value; } }
		public TextAlignment alignment { get { return m_alignment; } set { m_alignment = value; } }
		public float lineSpacing { get { return m_lineSpacing; } set { m_lineSpacing = value; } }
	}

	// The engine never calls OnGUI, so nothing is drawn.
	public static class GUI
	{
		public static void Box(Rect position, string text) { }
	}

	public static class QualitySettings
	{
		public static int GetQualityLevel() { return 0; }
	}

	// Editor-only drawing (OnDrawGizmos is never called here).
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}
}

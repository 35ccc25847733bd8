// Stand-in for UnityEngine.UI.Graphic, Image and Text (Unity engine), headless.
namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public Material material;
		public bool raycastTarget = true;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		float _fillAmount = 1f;
		/// <summary>
		/// fillAmount is only stored here; there is no image type or fill method.
		/// </summary>
		public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
		public bool fillClockwise = true;
	}

	public class Text : Graphic
	{
		public string text = "";
	}
}

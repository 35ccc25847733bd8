// Stand-in for UnityEngine.Canvas (Unity engine), headless.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}
}

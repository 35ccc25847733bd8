// Stand-in for the GoogleMobileAds plug-in's ad placement types (no ads are shown headless).
namespace GoogleMobileAds.Api
{
	public enum AdPosition { Bottom }

	public class AdSize
	{
		public AdSize(int width, int height) { Width = width; Height = height; }
		public int Width { get; }
		public int Height { get; }
	}
}

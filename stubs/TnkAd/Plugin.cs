// Stand-in for the TnkAd Android ad plug-in: no ads are shown here.
namespace TnkAd
{
	public class Plugin
	{
		private static Plugin s_Instance = new Plugin();
		public static Plugin Instance { get { return s_Instance; } }

		public void applicationStarted() { }
	}
}

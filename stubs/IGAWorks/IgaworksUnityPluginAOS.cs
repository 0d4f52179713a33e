// Stand-in for the IGAWorks Android plug-in (Adbrix analytics, deferred links): the Android side
// can't run here, so calls are recorded nowhere and do nothing.
using System;

namespace IgaworksUnityAOS
{
	public class IgaworksUnityPluginAOS
	{
		public static Action<string> OnReceiveDeferredLink;

		public static void InitPlugin() { }

		public static class Common
		{
			public static void startApplication() { }
			public static void setDeferredLinkListener() { }
			public static void startSession() { }
			public static void endSession() { }
		}

		public static class Adbrix
		{
			public static void firstTimeExperience(string name) { }
			public static void retention(string name) { }
			public static void buy(string name) { }
		}
	}
}

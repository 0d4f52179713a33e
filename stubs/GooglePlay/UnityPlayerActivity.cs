// Stand-in for the game's Android activity (UnityPlayer.currentActivity) with its Google plug-ins: Google sign-in
// and Google Play billing. Each call answers a frame later, as UnitySendMessage does, through the callback method
// that the game object of the plug-in's bridge names (GoogleOAuth, GoogleIAP).
// Sign-in: the device's Google account is kept in the persistent data path (GoogleAccount.txt): the first sign-in
// makes one, change account and revoke forget it. Billing answers unpaid (the user cancelled) whatever it is given;
// only a test may set s_BuyResponse otherwise. There is nothing to restore.
using System;
using System.IO;
using UnityEngine;

public class UnityPlayerActivity : AndroidJavaObject
{
	public static int s_BuyResponse = (int)EIABHELPER_ERROR.IABHELPER_USER_CANCELLED;

	public UnityPlayerActivity() : base("com.unity3d.player.UnityPlayerActivity") { }

	static string AccountFile { get { return Application.persistentDataPath + "/GoogleAccount.txt"; } }

	public override void Call(string methodName, params object[] args)
	{
		switch (methodName)
		{
			case "GoogleSignInInit":
				if (File.Exists(AccountFile) == false) File.WriteAllText(AccountFile, new System.Random().Next(100000000, 999999999).ToString());
				string Id = File.ReadAllText(AccountFile);
				UnitySendMessage("GoogleOAuth", "CallbackGoogleSignIn", "{\"resultcode\":0,\"id\":\"" + Id + "\",\"name\":\"Player " + Id + "\",\"email\":\"player" + Id + "@example.com\"}");
				break;
			case "GoogleSignOut": UnitySendMessage("GoogleOAuth", "CallbackGoogleSignOut", "0"); break;
			case "GoogleChangeAccount": File.Delete(AccountFile); UnitySendMessage("GoogleOAuth", "CallbackGoogleSignOut", "OK"); break;
			case "GoogleRevokeAccess": File.Delete(AccountFile); UnitySendMessage("GoogleOAuth", "CallbackGoogleRevokeAccess", "0"); break;
			case "IAPInit": UnitySendMessage("GoogleIAP", "CallbackIAPInit", "0"); break;
			case "IAPBuy": UnitySendMessage("GoogleIAP", "CallbackIAPBuy", "{\"Response\":" + s_BuyResponse + ",\"Sku\":\"" + args[0] + "\",\"Payload\":\"" + args[1] + "\",\"OrderId\":\"\",\"Token\":\"\"}"); break;
			case "IAPConsume": UnitySendMessage("GoogleIAP", "CallbackIAPConsume", "{\"Response\":0}"); break;
			case "IAPRestore": UnitySendMessage("GoogleIAP", "CallbackIAPRestore", ""); break;
			default: Debug.LogWarning("UnityPlayerActivity: no " + methodName); break;
		}
	}

	// Calls the method of the active object of that name at the start of the next frame.
	static void UnitySendMessage(string ObjectName, string MethodName, string Message)
	{
		new AsyncOperation(() =>
		{
			GameObject Receiver = GameObject.Find(ObjectName);
			if (Receiver != null) Receiver.SendMessage(MethodName, Message, SendMessageOptions.RequireReceiver);
		});
	}
}

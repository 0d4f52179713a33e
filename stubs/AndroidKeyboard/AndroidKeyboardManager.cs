// Stand-in for the native Android keyboard plug-in: there is no on-screen keyboard here.
public static class AndroidKeyboardManager
{
	public static void Install() { }
	public static void Close() { }
}

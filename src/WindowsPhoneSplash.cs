/*
 * Connects game code to device lock-screen functions through three static delegates that
 * InitializeOnDevice stores. Until it runs, the query returns false and both actions do nothing.
 * InitializeInGame separately loads the localized rejection message.
 */
using System;
public static class WindowsPhoneSplash
{
	private static Action _setLockScreenProvider;
	private static Action<string> _assignLockScreen;
	private static Func<bool> _isLockScreenProvider = null;

	public static string UserRejectedDescription
	{
		get;
		private set;
	}

	public static bool IsLockScreenProvider
	{
		get
		{
			if (_isLockScreenProvider != null)
			{
				return _isLockScreenProvider() == true;
			}
			else
			{
				return false;
			}
		}
	}

	public static void SetLockScreenProvider()
	{
		if (_setLockScreenProvider != null)
		{
			_setLockScreenProvider();
		}
	}

	public static void AssignLockScreen(LockImage image)
	{
		// An enum value named Night, for example, becomes "lock_night". The name is built even
		// when no delegate is set.
		var imageName = ("Lock_" + image.ToString()).ToLower();
		if (_assignLockScreen != null)
		{
			_assignLockScreen(imageName);
		}
	}

	public static void InitializeInGame()
	{
		UserRejectedDescription = GlobalSettings.Localization["user-rejected-lock-screen"];
	}

	public static void InitializeOnDevice(Func<bool> isLockScreenProvider, Action setLockScreenprovider, Action<string> assignLockScreen)
	{
		_isLockScreenProvider = isLockScreenProvider;
		_setLockScreenProvider = setLockScreenprovider;
		_assignLockScreen = assignLockScreen;
	}
}

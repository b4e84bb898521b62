using System;

/// <summary>
/// Build flavour and platform flags. This is a public release of the freemium flavour: the game
/// is free to download, the levels are a trial, and premium comes only from the "unlock" purchase
/// (GameState and IAPStoreItem set IsPremium when it is owned).
/// </summary>
public static class ApplicationState
{
	public enum PlatformID
	{
		Windows,
		Mac,
		Linux,
		iOS,
		Android,
		Web,
	}

	static bool s_premium = false;

	/// <summary>
	/// Everything is open and money comes from coin purchases; not this build.
	/// </summary>
	public static bool IsFreeToPlay { get { return false; } }

	/// <summary>
	/// Free to start, premium bought with the "unlock" item.
	/// </summary>
	public static bool IsFreemium { get { return true; } }

	/// <summary>
	/// Premium has been bought; false until a purchase sets it.
	/// </summary>
	public static bool IsPremium
	{
		get { return s_premium; }
		set { s_premium = value; }
	}

	public static bool IsDemoBuild { get { return false; } }

	public static bool IsPreRelease { get { return false; } }

	public static bool IsPublic { get { return true; } }

	/// <summary>
	/// Shown as %expires%; a public build has no expiry date.
	/// </summary>
	public static string Expires { get { return string.Empty; } }

	public static string VersionNumber { get { return "1.0"; } }

	public static string BuildNumber { get { return "1"; } }

	public static string ReleaseState { get { return "Release"; } }

	/// <summary>
	/// The desktop system the standalone player runs on.
	/// </summary>
	public static PlatformID Platform
	{
		get
		{
			if (OperatingSystem.IsWindows())
				return PlatformID.Windows;
			if (OperatingSystem.IsMacOS())
				return PlatformID.Mac;
			return PlatformID.Linux;
		}
	}
}

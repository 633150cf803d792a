/// <summary>
/// Holds build-wide settings as mutable static fields with no behaviour of their own: identity
/// strings and ids, feature and button switches, minimum resolution and a cookie path. Other
/// classes read the fields directly.
/// </summary>
public class DistributionPolicy
{
    public static int gameId = 7; // HORDES OF ORCS.
    public static string gameName = "Hordes of Orcs";
    public static string publisher = "Dralebex";
    public static bool skipZoom = false;
    public static bool skipGroundTiling = true;

    public static bool useInternalDRM = false;
    public static int affiliateID = 0;

    public static bool showTAFButton = false;
    public static bool showCreditsButton = true;
    public static bool showDownloadButton = false;
    public static bool showUpdateButton = true;
    public static bool checkForUpdates = true;
    /// <summary>
    /// BalanceEngine.NotifyServer checks this first. When it is false, no report is built or sent.
    /// </summary>
    public static bool submitBalanceData = true;
    public static bool useTutorialSlide = true;
	public static bool useExtendedWaveDisplay = true;
	public static bool allowPork=true;
	public static bool allowSanta=true;

    // Indicates absolute minimum native resolution games should attempt to honor.
    public static int minWidth = 800;
	public static int minHeight = 600;

    public static string cookiePath = "/";
	public static string secondaryCopyright = "The \"Hordes of Orcs\" name is TM (Trademarked) 2007-2008, Dralebex, Inc.  All Rights Reserved Worldwide.";

    public static byte[] randomData = new byte[34]; // placeholder for the key bytes
}

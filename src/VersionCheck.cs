/*
 * Talks to web endpoints for update checks, balance data, news and license validation, and reports
 * remaining demo time. PerformSubstitutions fills the URL templates' @TOKEN@ placeholders from
 * machine details and stored prefs. Start launches the coroutines allowed by the distribution
 * policy, the prefs and doCheck. Each coroutine waits on a WWW request, then writes its result to
 * GameConfig prefs or public fields. For licensing, callers use SubmitLicense and then poll
 * GetLicensingResponse until it is non-null.
 */
using UnityEngine;
using System;
using System.Collections;

public class VersionCheck : MonoBehaviour
{
	static protected VersionCheck s_Instance = null;
	static public VersionCheck instance
	{
		get
		{
			if (s_Instance == null)
				s_Instance = FindObjectOfType(typeof(VersionCheck)) as VersionCheck;
			return s_Instance;
		}
	}

	public bool doCheck = false;

	public string newestVersion = null;

	public string giid = null;

	public string downloadUrl = null;
	public ReminderGUI reminderGui;

	public bool debugFakeUnregistered = false;
	public bool doForceToScene0 = true;
	/// <summary>
	/// Compared against the "PT" pref in RemainingDemoTime.
	/// </summary>
	public int allowedDemoTime = 3600;


	protected string upgradeCheckUrl = @"http://www.gamestudio.example/games/check/@GAMEID@?platform=@PLATFORM@&version=@VERSION@&pt=@PT@&giid=@GIID@&pc=@PC@&res=@RESOLUTION@&env=@ENV@&quality=@QUALITY@&card=@CARDDATA@";
	protected string licenseCheckUrl = @"http://www.gamestudio.example/licenses/check/@GAMEID@?platform=@PLATFORM@&version=@VERSION@&pt=@PT@&giid=@GIID@&pc=@PC@&res=@RESOLUTION@&env=@ENV@&quality=@QUALITY@&card=@CARDDATA@";
	protected string balanceUpdateUrl = @"http://www.gamestudio.example/be/update/@GAMEID@?platform=@PLATFORM@&version=@VERSION@&pt=@PT@&giid=@GIID@&pc=@PC@&res=@RESOLUTION@&env=@ENV@&quality=@QUALITY@&card=@CARDDATA@";
	protected string _buyUrl = "https://store.gamepublisher.example/store-additemtocart.php?Quantity=1&ok_url=editcart.php&err_url=editcart.php&wpid=7019&ThePlatform=Windows";
	protected string newsUrl = @"http://www.gamestudio.example/games/news/@GAMEID@?platform=@PLATFORM@&version=@VERSION@&pt=@PT@&giid=@GIID@&pc=@PC@&res=@RESOLUTION@&env=@ENV@&quality=@QUALITY@&card=@CARDDATA@";

	public int gameId
	{
		get 
		{
			return DistributionPolicy.gameId;
		}
	}

	public string buyUrl
	{
		get 
		{
			return PerformSubstitutions(_buyUrl);
		}
	}

	public int RemainingDemoTime()
	{
		// A licensed copy always reports the full allowance, whatever time has been played.
		if (IsProperlyLicensed())
			return allowedDemoTime;
		// With 3600 allowed and a "PT" of 1000, this gives 2600; it goes negative once "PT"
		// exceeds the allowance.
		return allowedDemoTime - GameConfig.instance.GetPref("PT", 0);
	}

	void Start()
	{
		// Update checks are skipped in the web player, while balance data and news are not.
		if (DistributionPolicy.checkForUpdates && GameConfig.instance.GetPref("cu", true) && doCheck && !MachineCapabilities.isWebPlayer)
 			StartCoroutine(CheckForNewVersion());
		if (DistributionPolicy.submitBalanceData && GameConfig.instance.GetPref("be", true) && doCheck)
			StartCoroutine(GetUpdatedBalanceData());
		StartCoroutine(GetMOTD());
	}
	
	bool haveCheckedLicense = false;
	bool isLicensed = false;
	public bool IsProperlyLicensed()
	{
		if (!DistributionPolicy.useInternalDRM) return true;
		if (debugFakeUnregistered)
			return false;
		if (!haveCheckedLicense)
		{
			string email = GameConfig.instance.GetPrefAsString("LK", "");
			// The stored "CS" must equal a fresh checksum of the stored email, so editing either
			// pref alone fails the check.
			if (CalcChecksum(email, gameId) == GameConfig.instance.GetPrefAsString("CS", ""))
	           isLicensed = true;
            else
                isLicensed = false;
		}
		return isLicensed;
	}

	protected string CalcChecksum(string email, int gameId)
	{
		// Joins email, game id and a fixed suffix with "|" before hashing; CheckLicense compares
		// the server's key against this value.
		return CodingHelper.Md5Sum(email + "|" + gameId.ToString() + "|" + "Random.Range");
	}
	
	public IEnumerator GetUpdatedBalanceData()
	{
		Debug.Log("Checking for balance update...");
		string url = PerformSubstitutions(balanceUpdateUrl);
		// Read before the request, so the checksum is verified against the id that was actually
		// sent.
		string sentGiid = GameConfig.instance.GetPrefAsString("GIID", "0");
		WWW w = new WWW(url);
		yield return w;
		if (w.error == null)
		{
			// Expects "<checksum> <buildId>|<data>"; prefs are written only when the checksum
			// matches and the build id is not negative.
			string[] pieces = w.data.Split(' ');
			string cs1 = CodingHelper.Md5Sum(sentGiid + "|" + pieces[1] + "|" + "GetPrefAsString");
			if (cs1 == pieces[0])
			{
				string[] p2 = pieces[1].Split('|');
				int buildId = InputHelper.ParseInt(p2[0]);
				if (buildId > -1)
				{
                    GameConfig.instance.SetPref("bi", InputHelper.ParseInt(p2[0]));
					GameConfig.instance.SetPref("bd", p2[1]);
				}
			}
		}
		else
		{
			Debug.Log("Got an error checking for updated balance data: " + w.error);
		}
	}
	
	string PerformSubstitutions(string url)
	{
		string calcUrl = url;
		calcUrl = calcUrl.Replace("@QUALITY@", ((int)QualitySettings.currentLevel).ToString());
		// Any OS other than Windows is reported as "macos".
		calcUrl = calcUrl.Replace("@PLATFORM@", MachineCapabilities.CurrentOS != OS.Windows ? "macos" : "windows");
		calcUrl = calcUrl.Replace("@RESOLUTION@", MachineCapabilities.ResolutionDetails);
		calcUrl = calcUrl.Replace("@ENV@", MachineCapabilities.isWebPlayer ? "web" : "standalone");
		calcUrl = calcUrl.Replace("@CARDDATA@", MachineCapabilities.CardDetails);
		calcUrl = calcUrl.Replace("@GAMEID@", gameId.ToString());
		calcUrl = calcUrl.Replace("@VERSION@", Properties.instance.Get("Version"));
		calcUrl = calcUrl.Replace("@PT@", GameConfig.instance.GetPrefAsString("PT", "0"));
		calcUrl = calcUrl.Replace("@GIID@", GameConfig.instance.GetPrefAsString("GIID", "0"));
		calcUrl = calcUrl.Replace("@PC@", GameConfig.instance.GetPrefAsString("PC", "0"));
		return calcUrl;
	}
	
	public IEnumerator CheckForNewVersion()
	{
		Debug.Log("Checking for update...");
		string url = PerformSubstitutions(upgradeCheckUrl);
		WWW w = new WWW(url);
		yield return w;
		if (w.error == null)
		{
			// Expects "<version> <giid> <downloadUrl>"; the reply is accepted only if the second
			// piece parses to a positive number.
			string[] pieces = w.data.Split(' ');
			int val = InputHelper.ParseInt(pieces[1]);
			if (val > 0)
			{
				newestVersion = pieces[0];
				GameConfig.instance.SetPref("GIID", pieces[1]);
				giid = GameConfig.instance.GetPrefAsString("GIID", "0");
				downloadUrl = pieces[2];
			}
			else
			{
				Debug.Log("Got something weird from the server: '" + w.data + "'!");
			}
		}
		else
		{
			Debug.Log("Got an error checking for update: " + w.error);
		}
	}
	
	public IEnumerator GetMOTD()
	{
		Debug.Log("Checking for MOTD...");
		string url = PerformSubstitutions(newsUrl);
		WWW w = new WWW(url);
		yield return w;
		if (w.error == null)
		{
			string oldMsg = GameConfig.instance.GetPrefAsString("MOTD", "");
			if (oldMsg != w.data)
			{
				GameConfig.instance.SetPref("MOTD", w.data);
				// Only a changed message resets the seen flag, so the same news is not shown as
				// new again.
				GameConfig.instance.SetPref("MOTDSeen", "0");
			}
		}
		else
		{
			Debug.Log("Got an error checking for news: " + w.error);
		}
	}	
	
	LicenseCheckResponse lcr = null;
	public LicenseCheckResponse GetLicensingResponse()
	{
		return lcr;
	}

	public void SubmitLicense(string email)
	{
		// Null marks the check as pending for callers polling GetLicensingResponse.
		lcr = null;
		StartCoroutine(CheckLicense(email));
	}

	public IEnumerator CheckLicense(string email)
	{
		Debug.Log("Checking license key...");
		string url = licenseCheckUrl;
		url = url.Replace("@GAMEID@", gameId.ToString());
		url = url.Replace("@VERSION@", Properties.instance.Get("Version"));
		url = url.Replace("@PLATFORM@", MachineCapabilities.CurrentOS != OS.Windows ? "macos" : "windows");
		url = url.Replace("@PT@", GameConfig.instance.GetPrefAsString("PT", "0"));
		url = url.Replace("@LK@", email);
		url = url.Replace("@GIID@", GameConfig.instance.GetPrefAsString("GIID", "0"));
		url = url.Replace("@PC@", GameConfig.instance.GetPrefAsString("PC", "0"));
		WWW w = new WWW(url);
		yield return w;
		
		bool ok = false;
		string msg = "";
		if (w.error == null)
		{
			// The server answers "OK|<key>" on success, or a status and a message after "|" on
			// failure.
			string[] r = w.data.Split('|');
			string key = "";
			if (r[0] == "OK")
			{
				key = r[1];
				string calced = CalcChecksum(email, gameId);
				if (key == calced)
				{
					ok = true;
					// Cleared so IsProperlyLicensed re-evaluates against the prefs written next.
					haveCheckedLicense = false;
					GameConfig.instance.SetPref("LK", email);
					GameConfig.instance.SetPref("CS", key);
					msg = "Thank you for purchasing this game!  We hope you will enjoy playing it as much as we have enjoyed making it!";
				}
				else
				{
					ok = false;
					msg = "There was a problem validating the server's response.  Please make sure you are running the latest version of the game!";
				}
			}
			else
			{
				ok = false;
				msg = r[1];
			}
		}
		else
		{
			ok = false;
			msg = "Encountered an error contacting server:\n" + w.error;
		}
		// Set on every path, so its appearance tells a poller the check has finished.
		lcr = new LicenseCheckResponse(ok, msg);
	}
}

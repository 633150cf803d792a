/*
 * Collects balance data in static fields and sends it to a server in a web request whose reply is
 * not waited on. The data is which components the player could reach, how often each was chosen, a
 * data version, the game length and a success metric. Awake resets that state, so Player* and Set*
 * calls made before it runs are lost. PlayerCanAccess and PlayerHasSelected fill the two
 * dictionaries, and GetPSD flattens everything into one pipe-separated string. GetEnvelope
 * prefixes that string with a checksum, and NotifyServer starts a coroutine that fills this URL
 * template and issues the request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BalanceEngine : MonoBehaviour {
	private static BalanceEngine s_Instance;  // internal reference

    protected static string gameNamespace = "WhenOrcsAttack";

	protected static string balanceEngineSubmitUrl = "http://www.melvotra.example/be/submit/@GAMEID@?platform=@PLATFORM@&version=@VERSION@&pt=@PT@&gl=@GL@&isd=@ISDEMO@&lk=@LK@&giid=@GIID@&pc=@PC@&psd=@PSD@";
    
    private static int dataVersion;
    private static double successMetric;
    private static int gameLength;
    /// <summary>
    /// Every value stored here is 1 and only the keys are read, so it works as a set of reachable
    /// components.
    /// </summary>
    private static Dictionary<BEComponent,int> accessible;
    private static Dictionary<BEComponent,int> selected;

	// meant to be called automatically on app start.
    void Awake() {
        // If SetDataVersion is never called, -1 is the first field of the report.
        dataVersion = -1; // means data not set.
        accessible = new Dictionary<BEComponent, int>();
        selected = new Dictionary<BEComponent, int>();
        successMetric = 0.0;
        gameLength = 0;
    }

	public static BalanceEngine instance {
					// Class-level properties must be static
		get {
			// FindObjectOfType returns null when the scene has no BalanceEngine, so the lookup is
			// retried on each access until one exists.
			if (s_Instance == null) {
				s_Instance = (BalanceEngine)FindObjectOfType(typeof(BalanceEngine));
			}
			return s_Instance;
		}
	}

    public static void PlayerCanAccess(BEComponent c) {
        if (c != BEComponent.NotApplicable) {
            accessible[c] = 1;
        }
    }

    public static void PlayerHasSelected(BEComponent c) {
        if (c != BEComponent.NotApplicable) {
            // Selecting also marks the component accessible, so anything selected shows up in both
            // lists.
            accessible[c] = 1;
			if (selected.ContainsKey(c))
				selected[c] = selected[c] + 1;
			else
            	selected[c] = 1;
		}
    }

    public static void SetDataVersion(int v) {
        dataVersion = v;
    }

    public static void SetGameLength(int t) {
        gameLength = t;
    }

    public static void SetSuccessMetric(double d) {
        successMetric = d;
    }

    /// <summary>
    /// Example: version 3, A and B accessible, A chosen twice, metric 0.5 gives
    /// "3|&lt;gameNamespace&gt;|A,B|A:2|&lt;gameName&gt;|0.50"; key order follows dictionary
    /// enumeration.
    /// </summary>
    public static string GetPSD() {
        return (dataVersion + "|" + gameNamespace + "|" + 
            Util.Join (accessible.Keys, ",") + "|" + 
            GetSelections() + "|" +
            GameConfig.instance.gameName + "|" +
            successMetric.ToString("f2"));
    }

    public static string GetSelections() {
        string ret = "";
        foreach(BEComponent key in selected.Keys) {
            ret += "," + key + ":" + selected[key];
        }
        // Entries are built as ",A:2,B:1", so the leading comma is dropped; an empty dictionary
        // gives "".
        return ret.Length > 0 ? ret.Substring(1) : ret;
    }

    public static string GetEnvelope()
    {
        // The checksum covers the data plus a fixed suffix that is not itself sent.
        return CodingHelper.Md5Sum(GetPSD()+"|BalanceEngine.PlayerCanAccess")+"|"+GetPSD();
    }
    
    
    public void NotifyServer() {
		// The report is sent only when the distribution flag and the "be" preference (default
		// true) allow it, and never from the editor.
		if (DistributionPolicy.submitBalanceData && GameConfig.instance.GetPref("be", true) && !Application.isEditor) {
            if(Player.instance != null && Player.instance.Cheated) {
                Debug.Log("NOT reporting balance data 'cuz ya cheated.");
                return;	
            }
			// The envelope is built now, so later changes to the counters are not included in this
			// report.
			StartCoroutine(DoNotifyServer(GetEnvelope()));
		}
	}

    /// <summary>
    /// Making this a coroutine is pretty silly.
    /// Honesly, I don't know why I did it.
    /// We're firing off a fire-and-forget value on the bet that we
    /// won't actually have time to wait for the answer, provided we
    /// don't freeze the game while we do it.
    /// </summary>
    IEnumerator DoNotifyServer(string envelope) {
        
		Debug.Log("Template: "+balanceEngineSubmitUrl);
		string licenseKey = GameConfig.instance.GetPrefAsString("LK", "");
		// Any OS other than Windows is reported as "macos". The envelope is URL-escaped because it
		// contains pipes and commas.
		String URL = balanceEngineSubmitUrl.Replace("@GAMEID@",VersionCheck.instance.gameId.ToString())
			.Replace("@VERSION@", Properties.instance.Get("Version"))
			.Replace("@PLATFORM@", MachineCapabilities.CurrentOS != OS.Windows ? "macos" : "windows")
			.Replace("@PT@", GameConfig.instance.GetPrefAsString("PT", "0"))
			.Replace("@GL@", "" + gameLength)
			.Replace("@LK@", licenseKey)
			.Replace("@GIID@", GameConfig.instance.GetPrefAsString("GIID", "0"))
			.Replace("@ISDEMO@", (VersionCheck.instance.IsProperlyLicensed()) ? "1" : "0" )
			.Replace("@PC@", GameConfig.instance.GetPrefAsString("PC", "0"))
			.Replace("@PSD@", WWW.EscapeURL(envelope));
        
		// Only the logged copy has the license key masked with asterisks; the request itself
		// carries it.
		Debug.Log("Hitting URL: "+(string.IsNullOrEmpty(licenseKey) ? URL : URL.Replace(licenseKey, "***")));
		
		WWW web = new WWW(URL);
		// Yielding the WWW suspends the coroutine until the request finishes, and only then are
		// errors reported.
		yield return web;
		
		CodingHelper.ReportErrors(web);
    }
}

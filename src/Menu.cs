using UnityEngine;

public static class Menu {
	
	// This build is the demo; nothing unlocks it.
	public static readonly bool isDemo = true;
	// No shop is known: the full version's page is asked of this machine.
	public static string fullVersionUrl = "http://localhost/full-version";
	
	public static void GetFullVersion(){
		Application.OpenURL(fullVersionUrl);
	}
}

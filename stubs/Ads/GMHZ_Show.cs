// Stand-in for the GMHZ_Show interstitial ad service: no ad is shown; it counts and logs the
// requests.
using UnityEngine;

public class GMHZ_Show
{
    public static GMHZ_Show Instance { get; } = new GMHZ_Show();
    public static int ShowCount { get; set; }

    public void ShowNow()
    {
        ShowCount++;
        Debug.Log("Interstitial ad asked (" + ShowCount + ")");
    }
}

// Stand-in for AppAdvisory's rate-us prompt: nothing is shown; it counts and logs the requests.
using UnityEngine;

namespace AppAdvisory.VSRATE
{
    public static class RateUsManager
    {
        public static int ShowCount { get; set; }

        public static void ShowRateUsMessage()
        {
            ShowCount++;
            Debug.Log("Rate-us message asked (" + ShowCount + ")");
        }
    }
}

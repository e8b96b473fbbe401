// Stand-in for the MIBEVO_Show rewarded video service: no video is shown; while a video counts as
// available (set by the host, true by default), a request completes at once and raises
// IncentivizedComplited. Requests are counted and logged.
using System;
using UnityEngine;

public class MIBEVO_Show
{
    public static MIBEVO_Show Instance { get; } = new MIBEVO_Show();
    public static bool IncentivizedAvailable { get; set; } = true;
    public static int ShowCount { get; set; }
    public static event Action IncentivizedComplited;

    public void ShowIncentivized()
    {
        ShowCount++;
        Debug.Log("Rewarded video asked (" + ShowCount + "), available: " + IncentivizedAvailable);
        if (IncentivizedAvailable)
            IncentivizedComplited?.Invoke();
    }
}

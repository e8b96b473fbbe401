/*
 * A place to be filled with concrete. The pump sends Pour to it every physics step while its hose
 * sprays onto it; each Pour counts down needToFill, and at zero ACTION_DONE is broadcast once with
 * missionKey.
 */
using UnityEngine;

public class ConcreteFill : MonoBehaviour
{
    public bool isDone;
    public int needToFill = 50;
    public string missionKey = "Concrete poured";

    public void Pour()
    {
        if (isDone)
            return;

        needToFill--;

        if (needToFill <= 0)
        {
            isDone = true;
            Messenger<string, int>.Broadcast("ACTION_DONE", missionKey, 1, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }
}

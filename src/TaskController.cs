/*
 * Points the player at the target of the current mission step. Navigator removes the arrow it
 * placed for the step before, then places the floating arrow (Managers.Game.WayPoint) at the first
 * FinishReached zone among the step's objectsToActivate whose missionKey is the step's key and
 * whose isNeedShowArrow is set. Steps without such a zone get no arrow.
 */
using UnityEngine;

public class TaskController : MonoBehaviour
{
    private GameObject currentArrow;

    public void Navigator(Mission mission)
    {
        if (currentArrow != null)
        {
            Destroy(currentArrow);
            currentArrow = null;
        }

        if (mission == null || mission.objectsToActivate == null || Managers.Game.WayPoint == null)
            return;

        for (int i = 0; i < mission.objectsToActivate.Length; i++)
        {
            if (mission.objectsToActivate[i] == null)
                continue;

            // The step's objects are still inactive here, so inactive children are searched too.
            FinishReached[] zones = mission.objectsToActivate[i].GetComponentsInChildren<FinishReached>(true);
            for (int j = 0; j < zones.Length; j++)
            {
                if (zones[j].missionKey == mission.key && zones[j].isNeedShowArrow)
                {
                    currentArrow = Instantiate(Managers.Game.WayPoint, zones[j].transform.position, Managers.Game.WayPoint.transform.rotation);
                    return;
                }
            }
        }
    }
}

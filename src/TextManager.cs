/*
 * Returns the text list for the current mission, indexed by Managers.Missions.currentMission,
 * which must be a valid index into missionText; tutorial text is always null, and Initialize does
 * nothing.
 */
using UnityEngine;

public class TextManager : MonoBehaviour, IManager {
    
    [SerializeField]
    private TextList[] missionText;

    [SerializeField]
    private TextList[] tutorialText;

    public TextList GetMissionText()
    {
        return missionText[Managers.Missions.currentMission];
    }

    public TextList GetTutorialText()
    {
        return null;
    }

    public void Initialize()
    {
       
    }
}

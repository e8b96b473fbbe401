/*
 * Switches between menu panels by activating one and deactivating all the others. Initialize shows
 * the start menu, and ChooseSteering shows the steering menu in its place.
 */
using UnityEngine;

public class UIController : MonoBehaviour {

    [SerializeField]
    private GameObject startMenu;
    [SerializeField]
    private GameObject steeringMenu;
    [SerializeField]
    private GameObject missionsMenu;
    [SerializeField]
    private GameObject levelsMenu;
    [SerializeField]
    private GameObject loadingMenu;

    public void Initialize()
    {
        startMenu.SetActive(true);
        steeringMenu.SetActive(false);
        missionsMenu.SetActive(false);
        levelsMenu.SetActive(false);
        loadingMenu.SetActive(false);
    }

    /// <summary>
    /// Hides the start menu and shows the steering menu, leaving the mission, level and loading
    /// panels off.
    /// </summary>
    public void ChooseSteering()
    {
        startMenu.SetActive(false);
        steeringMenu.SetActive(true);
        missionsMenu.SetActive(false);
        levelsMenu.SetActive(false);
        loadingMenu.SetActive(false);
    }
}

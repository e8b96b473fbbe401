/*
 * Puts the gear display back to D whenever the object is enabled or disabled. The D gear object is
 * shown, with its image and button on, while the R gear object is hidden and its image and button
 * are off. Both handlers run the same steps, so the panel never reappears showing R.
 */
using UnityEngine;
using UnityEngine.UI;

public class DefaultGear : MonoBehaviour {

    [SerializeField]
    private GameObject gearD;
    [SerializeField]
    private GameObject gearR;
    [SerializeField]
    private Image gearDImage;
    [SerializeField]
    private Image gearRImage;
    [SerializeField]
    private Button gearDButton;
    [SerializeField]
    private Button gearRButton;

    private void OnEnable()
    {
        gearD.SetActive(true);
        gearDImage.enabled = true;
        gearDButton.enabled = true;
        gearR.SetActive(false);
        gearRButton.enabled = false;
        gearRImage.enabled = false;
    }

    private void OnDisable()
    {
        gearD.SetActive(true);
        gearDImage.enabled = true;
        gearDButton.enabled = true;
        gearR.SetActive(false);
        gearRButton.enabled = false;
        gearRImage.enabled = false;
    }
}

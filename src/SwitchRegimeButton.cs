/*
 * Toggles this button's Image between the drive and non-drive sprites on each click; any sprite
 * other than the drive one switches to the drive one.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchRegimeButton : MonoBehaviour {

    public Sprite driveRegime;
    public Sprite nondriveRegime;

    private Image currentImage;

    public void Start()
    {
        currentImage = GetComponent<Image>();
    }

    public void Click()
    {
             
        if (currentImage.sprite == driveRegime)
        {
            currentImage.sprite = nondriveRegime;
        }
        else
        {
            currentImage.sprite = driveRegime;
        }
	}
}

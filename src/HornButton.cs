/*
 * Sounds the horn while the button is held. Pointer down and up only set a flag; Update restarts
 * the AudioSource each time it finishes while the flag is set, and stops it once the flag clears.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HornButton : MonoBehaviour, IPointerUpHandler, IPointerDownHandler 
{
    private Button hornBtn;
    private AudioSource hornSound;
    private bool playSound;

    private void OnEnable()
    {
        playSound = false;
        hornSound = GetComponent<AudioSource>();
    }        

    public void OnPointerDown(PointerEventData eventData)
    {
        playSound = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        playSound = false;
    }

    private void Update()
    {
        if (playSound)
        {
            if (!hornSound.isPlaying)
            {
                hornSound.Play();
            }
        }
        else
        {
            hornSound.Stop();
        }
    }
}

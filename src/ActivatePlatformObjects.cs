/*
 * Enables the platform's objects one per ACTION_DONE message whose key equals keyObjects, in array
 * order. The int value is ignored, and the listener lives from Start until OnDestroy.
 */
using UnityEngine;

public class ActivatePlatformObjects : MonoBehaviour
{
    [SerializeField] private GameObject[] objects;
    [SerializeField] private string keyObjects;
    private int currentObject;

    private void Start()
    {
        currentObject = 0;
        Messenger<string, int>.AddListener("ACTION_DONE", Enable);
    }

    private void OnDestroy()
    {
        Messenger<string, int>.RemoveListener("ACTION_DONE", Enable);
    }

    public void Enable(string key, int value)
    {
        // This runs before the key check, so once every object is shown, any message, matching or
        // not, only logs.
        if (currentObject == objects.Length)
        {
            Debug.Log("No objects in platform");
            return;
        }
        if (keyObjects == key)
        {
            objects[currentObject].SetActive(true);
            currentObject++;
        }
    }
}

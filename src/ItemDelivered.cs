/*
 * Counts a delivery when an object tagged itemTag enters while this object's own collider is a
 * trigger. It advances mission progress by one, destroys the delivered object, and deactivates
 * itself if selfDectruction is set. With changeMaterial set, it also applies a ChangeMaterial
 * component if one is present.
 */
using UnityEngine;

public class ItemDelivered : MonoBehaviour {

    [SerializeField]
    private string itemTag;
    [SerializeField]
    private bool selfDectruction;
    [SerializeField]
    private bool changeMaterial;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(itemTag) && gameObject.GetComponent<Collider>().isTrigger)
        {
            Managers.Missions.ChangeMissionProgress(1);
            Destroy(other.gameObject);
            gameObject.SetActive (! selfDectruction);

            if (changeMaterial)
            {
                var changeMaterialComponent = GetComponent<ChangeMaterial>();
                if (changeMaterialComponent != null)
                {
                    changeMaterialComponent.ApllyNewMaterail ();
                }
            }
        }
    }
}

/*
 * Demo component whose Start logs which AnimalType flags the Inspector field holds. It uses
 * EnumExtensions.HasFlag, which is true only when every bit of the tested flag is set.
 */
using UnityEngine;

namespace EnumFlagsTest {
    public class EnumFlagsExample : MonoBehaviour {
        [EnumFlags] public AnimalType Animal;

        void Start () {
            if (EnumExtensions.HasFlag (Animal, AnimalType.Cat)) // Instead of the ugly '(Animal & AnimalType.Cat) != 0'
                Debug.Log ("Cat flag is set");

            if (EnumExtensions.HasFlag (Animal, AnimalType.Cat | AnimalType.Fish)) // Instead of the ugly '(Animal & (AnimalType.Cat | AnimalType.Fish)) != 0'
                Debug.Log ("Cat & Fish flags are set");
        }
    }
}

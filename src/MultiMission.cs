/*
 * Holds one level's data for MissionManager: bases with their allowed vehicle types and building
 * stage, and the ordered entries in multiMission.
 */
using UnityEngine;

public class MultiMission : MonoBehaviour
{


    [System.Serializable]
    public struct Bases
    {
        public BaseScript basePoint;

        public int idPoint;

        [EnumFlagsAttribute(EnumFlagsAttribute.EnumFlagType.vertical)]
        public VehicleType currentTypes;

        public BuildingScript building;
        public int stage;
        /// <summary>
        /// Both operators defer to the struct's Equals, so they compare field by field.
        /// </summary>
        public static bool operator ==(Bases c1, Bases c2)
        {
            return c1.Equals(c2);
        }
        public static bool operator !=(Bases c1, Bases c2)
        {
            return !(c1.Equals(c2));
        }


    }

    public Bases[] bases;
        
    public Mission[] multiMission;
}

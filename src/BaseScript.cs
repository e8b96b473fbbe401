/*
 * Describes a base with start and finish points and parked vehicles. SetState shows each
 * StaticVehicle prefab only when its type is contained in the currentTypes flags, and hides every
 * other prefab.
 */
using GameConstants;
using System;
using UnityEngine;

public class BaseScript : MonoBehaviour
{
    [Tooltip("Описание базы")]	
    [TextArea(1, 3)]
    public string discription;
    public Transform[] startPoint;
    public Transform[] finishPoint;	
    public StaticVehicle[] StaticVehicles;
    [EnumFlags("Текущая техника")]
    [HideInInspector]
    public VehicleType currentTypes;

    [Serializable]
    public struct StaticVehicle
    {
        public string name;
        public GameObject prefab;
        public VehicleType type; 
    }

    /// <summary>
    /// Stores the flag set, then applies it right away.
    /// </summary>
    public void SetState(VehicleType _currentTypes)
    {
        currentTypes = _currentTypes;
        SetState();
    }

    public void SetState()
    {
        for (int i = 0; i < StaticVehicles.Length; i++)
        {
            // Enum.HasFlag is true only when every bit of the vehicle's type is present in
            // currentTypes. Example: a set holding Truck and CraneTower shows vehicles of either
            // type.
            if (currentTypes.HasFlag(StaticVehicles[i].type))
            {
                StaticVehicles[i].prefab.SetActive(true);
            }
            else
            {
                StaticVehicles[i].prefab.SetActive(false);
            }
            
        }
    }
}

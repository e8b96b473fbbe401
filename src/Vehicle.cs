/*
 * Marks a vehicle object with its type.
 */
using UnityEngine;

public class Vehicle : MonoBehaviour
{
    public VehicleType typeOfVehicle;

    public VehicleType GetVehicleType
    {
        get { return typeOfVehicle; }
    }
}

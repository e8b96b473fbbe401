/*
 * The control panels of one vehicle type: the drive sets and the work (non-drive) sets.
 */
using UnityEngine;

public class VehicleInterface : MonoBehaviour
{
    public VehicleType vehicleType;
    public DriveInterface[] driveInterfaces;
    public NonDriveInterface[] nonDriveInterfaces;
}

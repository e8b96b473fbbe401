/*
 * Describes a cargo the crane hook can lift: its kind (which sets how it hangs on the hook), the
 * mission key that releases it, and whether it still moves with the hook.
 */
using UnityEngine;

public class CargoSettings : MonoBehaviour
{
    public enum CargoType
    {
        Pile,
        Panel,
        PanelVertical,
        Floor,
        Tube,
        TubeSmall,
        Beam,
        Road,
        RoadPerpendicular,
        BeamPerpendicular
    }

    public CargoType cargoType;
    public string key;
    public bool canMove = true;
}

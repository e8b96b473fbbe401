/*
 * Shared constants: the vehicle types as flags, and the names of the action and mechanism
 * messages (sent as their ToString()). The types stay in the global namespace; the GameConstants
 * namespace is declared for the files that import it.
 */
using System;

namespace GameConstants
{
}

[Flags]
public enum VehicleType
{
    Excavator = 1 << 0,
    Truck = 1 << 1,
    CraneAuto = 1 << 2,
    PileDriver = 1 << 3,
    CraneTower = 1 << 4,
    TruckAndTrailer = 1 << 5,
    Dozer = 1 << 6,
    OilTruck = 1 << 7,
    TruckBig = 1 << 8,
    ExcavatorQuarry = 1 << 9,
    KruppDiggingMachine = 1 << 10,
    DozerBig = 1 << 11,
    Transporter = 1 << 12,
    MixPumpTrack = 1 << 13,
    Belaz = 1 << 14
}

public enum AEventType
{
    ACTION_DONE,
    ATTACH_TRY,
    CONCRETE_BUTTON_CLICKED,
    HOSE_BUTTON_CLICKED,
    IN_SCOOP,
    RESTAR_CLICKED
}

public enum MEventType
{
    COLLISION_DETECTED,
    COLLISION_FINISHED
}

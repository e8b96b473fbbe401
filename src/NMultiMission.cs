/*
 * Holds one location's missions and sets up the scene for the mission in the static
 * currentMission. Every property and setup method reads that shared field, so it must be set
 * before any of them is used. Start and finish transforms come from bases 0 and 1. SetBuildings
 * and SetBaseVehicles apply the mission's states, and SpecialMission applies overrides and moves
 * special objects onto named points under the start base.
 */
using System.Collections.Generic;
using UnityEngine;

public class NMultiMission : MonoBehaviour {
    /// <summary>
    /// Shared by all locations. As a struct it is a copy, but its arrays and class fields refer to
    /// the same objects.
    /// </summary>
    public static NMission currentMission;
    [HideInInspector] public MultiMission[] Missions;
    public NMission[] NMissions;
    [HideInInspector] public string textMissions;

    [System.Serializable]
    public struct NMission {
        public string description;
        public NewMissionManager.MissionType missionType;
        [Header ("0 - откуда, 1 - куда, >1 остальные")]
        public Bases[] bases;
        [Header ("Состояния построек")]
        public Building[] buildings;
        [Header ("Специальная миссия")]
        public MissionSpecial specialMission;
        [Header ("Специальные списки")]
        // Объекты, которые нужно активировать по ходу миссии
        public GameObject[] objectsToActivate;
        // Объекты, которые нужно выключить перед началом миссии
        public GameObject[] objectsToDeactivate;

        public int progressToFinish;

        /// <summary>
        /// Default mission: one progress unit to finish, and every array field starts null.
        /// </summary>
        public NMission(string _description) {
            description = _description;
            missionType = NewMissionManager.MissionType.TruckTrailer;
            bases = null;
            buildings = null;
            specialMission = null;

            progressToFinish = 1;
            objectsToActivate = null;
            objectsToDeactivate = null;
        }
        /// <summary>
        /// Copies type, bases, buildings and special mission from _base, with the arrays and the
        /// MissionSpecial object shared by reference. It starts with progressToFinish 0 and no
        /// object lists.
        /// </summary>
        public NMission(string _description, NMission _base) {
            description = _description;
            missionType = _base.missionType;
            bases = _base.bases;
            buildings = _base.buildings;
            specialMission = _base.specialMission;

            progressToFinish = 0;
            objectsToActivate = null;
            objectsToDeactivate = null;
        }

    }
    [System.Serializable]
    public struct Bases {
        public BaseScript basePoint;
        public int idPoint;
        [EnumFlags ("Текущая техника")]
        public VehicleType currentTypes;

        /// <summary>
        /// Equality uses the struct's field-wise Equals, so basePoint, idPoint and currentTypes
        /// must all match.
        /// </summary>
        public static bool operator == (Bases c1, Bases c2) {
            return c1.Equals (c2);
        }
        public static bool operator != (Bases c1, Bases c2) {
            return !c1.Equals (c2);
        }
    }
    [System.Serializable]
    public class CargoSpecial {
        public SpecialCargo SpecialCargo;
        [SetProperty ("EnumCargo")][SerializeField] private EnumList enumCargo;
        /// <summary>
        /// Reading refreshes the stored value from SpecialCargo's list when one is assigned, and
        /// logs on every read.
        /// </summary>
        public EnumList EnumCargo
        {
            get
            {
                Debug.Log ("!");
                if(SpecialCargo!=null)
                    enumCargo = SpecialCargo.enumCargo;
                if(enumCargo==null)
                    Debug.Log ("enumCargo ПУСТ!");
                return enumCargo;
            }
            set
            {
                enumCargo = value;
            }
            
        }
    }
    [System.Serializable]
    public class MissionSpecial {
        public SpecialMission mission;
        [Header ("Изменение места поиска")]
        public string customListPositionName;
        /// <summary>
        /// SetCustomCountTask applies only values above 0.
        /// </summary>
        [Header ("Изменение количества объектов(только уменьшение)")]
        public int customCountTasks;
        [Header ("Переназвачаемые объекты установки")]
        public Transform customObjectPosition;
    }
    [System.Serializable]
    public struct Building {
        public BuildingScript building;
        /// <summary>
        /// Stage passed to BuildingScript.SetStage, where -1 resets the building to stage 0.
        /// </summary>
        public int stage;
    }
    public Transform startBase {
        get {
            if (currentMission.bases.Length > 0)
                return currentMission.bases[0].basePoint.gameObject.transform;
            return null;
        }
    }
    public Transform finishBase {
        get {
            if (currentMission.bases.Length > 1)
                return currentMission.bases[1].basePoint.gameObject.transform;
            return null;
        }
    }
    /// <summary>
    /// Precedence runs as follows. First comes the special mission's stored startPosition. Next is
    /// the base itself when it has no start points or the first is null. Otherwise it is
    /// startPoint[idPoint], falling back to index 0 when idPoint is out of range, so idPoint 2 with
    /// two points uses point 0. bases[0] must exist.
    /// </summary>
    public Transform positionStart {
        get {
            Bases sB = currentMission.bases[0];
            int pointIndex = 0;
            if (sB.basePoint.startPoint.Length > sB.idPoint)
                pointIndex = sB.idPoint;
            if (currentMission.specialMission.mission != null && currentMission.specialMission.mission.startPosition != null)
                return currentMission.specialMission.mission.startPosition;
            if (sB.basePoint.startPoint.Length == 0 ||
                (sB.basePoint.startPoint.Length > 0 && sB.basePoint.startPoint[0] == null))
                return sB.basePoint.transform;
            else
                return currentMission.bases[0].basePoint.startPoint[pointIndex].transform;
        }
    }
    /// <summary>
    /// Null unless there are at least two bases. It uses base 1's finishPoint list, taking idPoint
    /// when it is below that base's finishPoint count and index 0 otherwise. With no finish points,
    /// or a null first one, it returns the base transform.
    /// </summary>
    public Transform positionFinish {
        get {
            if (currentMission.bases.Length >= 2) {

            } else {
                return null;
            }
            Bases sB = currentMission.bases[1];
            int pointIndex = 0;

            if (sB.basePoint.finishPoint.Length > sB.idPoint)
                pointIndex = sB.idPoint;
            if (sB.basePoint.finishPoint.Length == 0 ||
                (sB.basePoint.finishPoint.Length > 0 && sB.basePoint.finishPoint[0] == null))
                return sB.basePoint.transform;
            else
                return currentMission.bases[1].basePoint.finishPoint[pointIndex].transform;
        }
    }
    public Transform checkpoints {
        get {
            return null;
        }
    }

    /// <summary>
    /// Stages are applied in list order, so a building listed twice ends at its later stage.
    /// </summary>
    public void SetBuildings () {
        for (int i = 0; i < currentMission.buildings.Length; i++) {
            currentMission.buildings[i].building.SetStage (currentMission.buildings[i].stage);
        }
    }
    public void SetBaseVehicles () {
        for (int i = 0; i < currentMission.bases.Length; i++) {
            currentMission.bases[i].basePoint.SetState (currentMission.bases[i].currentTypes);
        }
    }

    /// <summary>
    /// Does nothing without a special mission. On step 0, the set overrides are written onto the
    /// mission object and its start lists applied. On every step, the player start and target
    /// points are looked up under the start base's child named keyPositions. The start is stored,
    /// and positionStart then prefers it.
    /// </summary>
    public void SpecialMission (int missionIndex) {
        if (currentMission.specialMission.mission == null) return;
        if (missionIndex == 0) {
            SetCustomObjectPosition (currentMission.specialMission.customObjectPosition);
            SetCustomCountTask (currentMission.specialMission.customCountTasks);
            SetNewPoints (currentMission.specialMission.customListPositionName);
            SetObjectState (currentMission.specialMission.mission.objectsToActivateStart, true);
            SetObjectState (currentMission.specialMission.mission.objectsToDeactivateStart, false);
        }


        Transform[] listObjects = currentMission.specialMission.mission.listObjects;
        Transform[] listPoints = GetSpecialPoints (GetPointByName (startBase,
                currentMission.specialMission.mission.keyPositions),
            currentMission.specialMission.mission.keyPositions,
            currentMission.specialMission.mission.listPositionName);

        Transform startPosition = GetPointByName (GetPointByName (startBase,
                currentMission.specialMission.mission.keyPositions),
            currentMission.specialMission.mission.keyPlayerPosition);

        currentMission.specialMission.mission.startPosition = startPosition;
        int count = currentMission.specialMission.mission.listObjects.Length;
        // Objects move only when listObjects and listPositionName have the same length. Each object
        // goes to the point named at its index, so with names A and B, object 0 goes to point A and
        // object 1 to point B; a name that is empty or not found leaves its object. Position is
        // copied in world space and rotation as local rotation.
        if (currentMission.specialMission.mission.listObjects.Length == currentMission.specialMission.mission.listPositionName.Length) {

            for (int i = 0; i < count; i++) {
                Transform point = GetPointByName (listPoints, currentMission.specialMission.mission.listPositionName[i]);
                if (currentMission.specialMission.mission.listPositionName[i] != string.Empty &&
                    currentMission.specialMission.mission.listObjects[i] != null && point != null) {
                    listObjects[i].transform.position = point.position;
                    listObjects[i].transform.localRotation = point.localRotation;
                }
            }
        }
    }
    /// <summary>
    /// Each override writes onto the shared mission object and calls SetByType so the mission
    /// re-derives its setup.
    /// </summary>
    public void SetCustomObjectPosition (Transform _item) {
        if (_item != null) {
            currentMission.specialMission.mission.ObjectsPlaced = _item;
            currentMission.specialMission.mission.SetByType ();
        }
    }
    public void SetCustomCountTask (int _count) {
        if (_count > 0) {
            currentMission.specialMission.mission.customCountTasks = _count;
            currentMission.specialMission.mission.SetByType ();
        }
    }
    public void SetNewPoints (string _key) {
        if (_key != string.Empty) {
            currentMission.specialMission.mission.keyPositions = _key;
            currentMission.specialMission.mission.SetByType ();
        }
    }
    public void SetObjectState (List<GameObject> _list, bool _what) {
        if (_list != null)
            for (int i = 0; i < _list.Count; i++) {
                if (_list[i] != null)
                    _list[i].gameObject.SetActive (_what);
            }
    }
    Transform GetPointByName (Transform[] _list, string _name) {
        if (_list != null)
            for (int i = 0; i < _list.Length; i++) {
                if (_list[i] != null && _list[i].name == _name) {
                    return _list[i];
                }
            }
        return null;
    }

    /// <summary>
    /// Searches the parent's active descendants and returns the first name match, or null.
    /// GetComponentsInChildren also returns the parent, which is excluded.
    /// </summary>
    Transform GetPointByName (Transform _parent, string _name) {
        if (_parent != null) {
            var transforms = _parent.GetComponentsInChildren<Transform> ();
            for (int i = 0; i < transforms.Length; i++) {
                if (transforms[i] != _parent && transforms[i].name == _name) {
                    return transforms[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// For each key in order, appends every descendant with that name. A name found twice yields
    /// two points, and the result follows the order of _keys, not the hierarchy.
    /// </summary>
    Transform[] GetSpecialPoints (Transform _parent, string _mainKey, string[] _keys) {
        List<Transform> list = new List<Transform> (_parent.GetComponentsInChildren<Transform> ());
        List<Transform> listR = new List<Transform> ();
        if (list.Contains (_parent))
            list.Remove (_parent);
        for (int i = 0; i < _keys.Length; i++) {
            for (int j = 0; j < list.Count; j++) {
                if (list[j].name == _keys[i]) {
                    listR.Add (list[j]);
                }
            }

        }
        list = listR;
        return list.ToArray ();
    }

}

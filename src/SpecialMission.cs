#if UNITY_EDITOR
using UnityEditor;
#endif

using UnityEngine;
using System.Collections.Generic;

public class SpecialMission : MonoBehaviour {
    [Header("Точка игрока")]
    public string keyPlayerPosition = "PlayerPoint";
    public string description;
    public enum TypeMission { loading, unloading, filling, digging, copper, build };
    public TypeMission currentType;
    public Transform startPosition;
    public int customCountTasks;
    [Header("Объект с точками")]
    public string keyPositions;
    [Header("Ключи точек")]
    public string[] listPositionName;
    [Header("Объекты для перемещения")]
    public Transform[] listObjects;
    [Header("Объекты для перемещения")]
    public Transform ObjectsToMove;
    public string nameToMove;
    [Header("Объекты которые будут перемещаться")]
    public Transform ObjectsMoved;
    public string nameMoved;
    [Header("Объекты установленные")]
    public Transform ObjectsPlaced;
    public string namePlacedPoint;
    public string namePlacedObject;
    [Header("Объекты доставки")]
    public Transform ObjectsDelivery;
    public string nameDelivery;
    [Header("Коллайдер на трубе коппера")]
    public GameObject CopperTubeCollider;
    [Header("Активация объектов на старте")]
    public List<GameObject> objectsToActivateStart = new List<GameObject>();
    [Header("Деактивация объектов на старте")]
    public List<GameObject> objectsToDeactivateStart = new List<GameObject>();

    [Header("Описание")]
    public string[] descriptions;
    [Header("Ключи")]
    public string[] keys;
    public SMission[] tasks;

    Transform[] listToMove,listToMoveCargo, listMoved, listPlacedPoint,listPlacedObject,listObjectsDelivery;

    public void ParseMission_unloading()
    {
        Debug.Log("ObjectsPlaced = " + ObjectsPlaced);
        if (ObjectsPlaced)
        {
            Debug.Log(string.Format("! {0}", ObjectsPlaced.parent));
        }
        listToMove = GetByName(ObjectsToMove, nameToMove, true);
        listToMoveCargo = GetByName(ObjectsToMove, nameToMove, false);
        listMoved = GetByName(ObjectsMoved, nameMoved, false);
        listPlacedPoint = GetByName(ObjectsPlaced, namePlacedPoint, false);
        Debug.Log(string.Format("! {0}",listPlacedPoint[0].parent.name));
        listPlacedObject = GetByName(ObjectsPlaced, namePlacedObject, false);
        Debug.Log(string.Format("listToMove={0} | listToMoveCargo={1} | listMoved={2} | listPlacedPoint={3} | listPlacedObject={4}", listToMove.Length, listToMoveCargo.Length, listMoved.Length, listPlacedPoint.Length, listPlacedObject.Length));
        Set_unloading();
    }

    public void ParseMission_copper()
    {        
        listToMove = GetByName(ObjectsToMove, nameToMove, true);
        listToMoveCargo = GetByName(ObjectsToMove, nameToMove, false);
        listMoved = GetByName(ObjectsMoved, nameMoved, false);
        listPlacedPoint = GetByName(ObjectsPlaced, namePlacedPoint, false);
        listPlacedObject = GetByName(ObjectsPlaced, namePlacedObject, false);
        listObjectsDelivery = GetByName(ObjectsDelivery, nameDelivery, false);
        Debug.Log(string.Format("listToMove={0} | listToMoveCargo={1} | listMoved={2} | listPlacedPoint={3} | listPlacedObject={4} | listObjectsDelivery={5}", listToMove.Length, listToMoveCargo.Length, listMoved.Length, listPlacedPoint.Length, listPlacedObject.Length, listObjectsDelivery.Length));
        Set_copper();
    }

    public void SetByType()
    {
        switch (currentType)
        {
            case TypeMission.loading:                
                ParseMission_unloading();
                break;
            case TypeMission.unloading:
                ParseMission_unloading();
                break;
            case TypeMission.filling:
                break;
            case TypeMission.digging:
                break;
            case TypeMission.copper:
                ParseMission_copper();
                break;
            default:
                break;
        }
    }
    void Set_unloading()
    {
        int countTasks = listToMoveCargo.Length * keys.Length;
        int countIteration = keys.Length;
        tasks = new SMission[countTasks];
        int k = 0;
        for (int i = 0; i < countTasks; i++)
        {
            tasks[i] = new SMission();
        }
        int m = 0;
        for (int i = 0; i < listToMoveCargo.Length; i++)
        {
            objectsToActivateStart.Add(listToMove[i].gameObject);
            for (int j = 0; j < keys.Length; j++)
            {
                tasks[m].description = string.Format(descriptions[k], i + 1);
                tasks[m].key = string.Format(keys[k], i + 1);
                k++;
                if (k >= keys.Length)
                    k = 0;
                if (j == 0)
                {
                    tasks[m].objectsToActivate.Add(listToMoveCargo[i].gameObject);
                    tasks[m].objectsToActivateFinish.Add(listPlacedPoint[i].gameObject);
                    tasks[m].objectsToDeactivate.Add(listToMoveCargo[i].gameObject);
                    tasks[m].objectsToDeactivate.Add(listToMove[i].gameObject);
                }
                else if (j == 1)
                {
                    if (i + 1 < listToMoveCargo.Length)
                        tasks[m].objectsToActivateFinish.Add(listToMoveCargo[i + 1].gameObject);
                    tasks[m].objectsToActivateFinish.Add(listPlacedObject[i].gameObject);
                    tasks[m].objectsToDeactivate.Add(listPlacedPoint[i].gameObject);
                }
                m++;
            }
        }
    }
    void Set_copper()
    {
        int countTasks = customCountTasks == 0 ? listToMoveCargo.Length * keys.Length : customCountTasks * keys.Length;
        int countIteration = customCountTasks == 0 ? listToMoveCargo.Length : customCountTasks;
        Debug.Log(string.Format("countTasks={0} | countIteration={1}", countTasks, countIteration));
        tasks = new SMission[countTasks];
        
        int k = 0;
        for (int i = 0; i < countTasks; i++)
        {
            tasks[i] = new SMission();
        }
        int m = 0;
        for (int i = 0; i < countIteration; i++)
        {
            objectsToActivateStart.Add(listToMove[i].gameObject);
            for (int j = 0; j < keys.Length; j++, m++)
            {
                tasks[m].description = string.Format(descriptions[k], i + 1);
                tasks[m].key = string.Format(keys[k], i + 1);
                k++;
                if (k >= keys.Length)
                    k = 0;
                if (j == 0)
                {
                    tasks[m].objectsToActivate.Add(listToMoveCargo[i].gameObject);
                    tasks[m].objectsToActivateFinish.Add(listPlacedPoint[i].gameObject);
                    tasks[m].objectsToDeactivate.Add(listToMoveCargo[i].gameObject);
                    tasks[m].objectsToDeactivate.Add(listToMove[i].gameObject);

                    tasks[m].objectsToActivate.Add(listObjectsDelivery[i].gameObject);
                }
                else if (j == 1)
                {
                    tasks[m].objectsToActivateFinish.Add(listPlacedObject[i].gameObject);
                    tasks[m].objectsToDeactivate.Add(listPlacedPoint[i].gameObject);

                    tasks[m].objectsToActivate.Add(CopperTubeCollider);
                }
                else if (j == 2)
                {
                    continue;
                }
                else if (j == 3)
                {
                    if (i + 1 < listToMoveCargo.Length)
                        tasks[m].objectsToActivateFinish.Add(listToMoveCargo[i + 1].gameObject);                    
                    tasks[m].objectsToDeactivate.Add(CopperTubeCollider);
                    tasks[m].objectsToDeactivate.Add(listObjectsDelivery[i].gameObject);
                }
                
            }
        }
    }
    public void Set1()
    {
        int countIteration = keys.Length;
        int countTasks = listToMoveCargo.Length * countIteration;
        tasks = new SMission[countTasks];
        int j = 0;
        for (int i = 0; i < countTasks; i++)
        {
            tasks[i] = new SMission();
            if (i == 0)
            {
                int len = listToMove.Length;
                for (int m = 0; m < len; m++)
                {
                }
            }
            tasks[i].description = string.Format(descriptions[j], i / countIteration + 1);
            tasks[i].key = string.Format(keys[j], i / countIteration + 1);
            j++;
            if (j >= keys.Length)
                j = 0;
            int num = Mathf.RoundToInt((float)i / countIteration);
            if (num >= keys.Length)
                num -= keys.Length;
            Debug.Log(string.Format("{0} {1}", i, num));
            if (i == num)
            {
                tasks[i].objectsToActivate.Add(listToMoveCargo[i].gameObject);
                tasks[i].objectsToActivateFinish.Add(listPlacedPoint[i].gameObject);
                tasks[i].objectsToDeactivate.Add(listToMoveCargo[i].gameObject);
                tasks[i].objectsToDeactivate.Add(listToMove[i].gameObject);
            }
            else if (i == num + 1)
            {
                if (i + 1 < listToMoveCargo.Length)
                    tasks[i].objectsToActivateFinish.Add(listToMoveCargo[i+1].gameObject);
                if (i + 1 < listPlacedObject.Length)
                    tasks[i].objectsToActivateFinish.Add(listPlacedObject[i].gameObject);
                if (i + 1 < listPlacedPoint.Length)
                    tasks[i].objectsToDeactivate.Add(listPlacedPoint[i].gameObject);
            }
        }
    }
    Transform[] GetByName(Transform _parent, string _name, bool getParent = false)
    {
        Transform[] list = _parent.GetComponentsInChildren<Transform>(true);        
        List<Transform> listResult = new List<Transform>();
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i] != _parent && list[i].name.Contains(_name))
            {
                listResult.Add(getParent ? list[i].parent : list[i]);
            }
        }
        list = listResult.ToArray();
        return list;
    }
}
[System.Serializable]
public class SMission
{
    public string description;
    public string key;
    public int progressToFinish = 1;
    [Header("AT START")]
    public List<GameObject> objectsToActivate = new List<GameObject>();
    public List<GameObject> objectsToDeactivateStart = new List<GameObject>();
    [Header("AT FINISH")]
    public List<GameObject> objectsToActivateFinish = new List<GameObject>();
    public List<GameObject> objectsToDeactivate = new List<GameObject>();
}

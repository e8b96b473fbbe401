/*
 * Inspector-set list of MenuMission entries, with no behavior itself.
 */
using UnityEngine;

public class AllMenuMisssion : MonoBehaviour
{ 
    public MenuMission[] Missions;
}

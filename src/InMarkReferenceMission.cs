/*
 * Inspector-set list of possible mission ids, with no behavior itself.
 */
using UnityEngine;

public class InMarkReferenceMission : MonoBehaviour
{
    public int[] PossibleMissionIds;
}

/*
 * Moves trToMove forward along its own facing at speed units per second, starting whenever this
 * component is enabled.
 */
using DG.Tweening;
using UnityEngine;

public class MoveShip : MonoBehaviour
{
    public Transform trToMove;
    public bool isMove;
    public float speed;

    void Update()
    {
        if (isMove)
        {
            trToMove.Translate( Vector3.forward *Time.deltaTime * speed);
        }
    }
    private void OnEnable()
    {
        isMove = true;
    }
}

/*
 * Spins the object every frame about its local axes, at the given rate per axis in degrees per
 * second, scaled by frame time.
 */
using PathologicalGames;
using GameConstants;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class MyRotation : MonoBehaviour
{
    public float xRotation;
    public float yRotation;
    public float zRotation;
    private void Update()
    {
        transform.Rotate(new Vector3(xRotation * Time.deltaTime, yRotation * Time.deltaTime, zRotation * Time.deltaTime));
    }
}

/*
 * Holds texture atlas names as string constants.
 */
using UnityEngine;

public class Atlases : MonoBehaviour
{
	//to add atlas just write its constant here.
	public const string EXAMPLE="TutorialAtlas";
	public const string EXAMPLE2="Example";
}

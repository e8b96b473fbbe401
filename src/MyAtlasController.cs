/*
 * Loads the TutorialAtlasMaterial from Resources on first access and caches it; a missing or
 * non-material asset gives null and is retried on the next access.
 */
using UnityEngine;

public class MyAtlasController {
	
	private static Material _atlasMaterial=null;

	public static Material atlasMaterial {
		get {
			if(_atlasMaterial==null )
			{
				_atlasMaterial=Resources.Load("TutorialAtlasMaterial") as Material;
			}		

			return _atlasMaterial;
		}
	}
}

/*
 * Sets the material's alpha to 0.6, then half a second later pulses it endlessly between 0.6 and
 * 0.1 as a yoyo loop.
 */
using UnityEngine;
using DG.Tweening;

public class AlphaChenger : MonoBehaviour {

	public Material mat;
	public float Duration = 1f;
	private Color c;
	private Tween t;

	void OnEnable ()
	{
		Color c2 = mat.color;
		c2.a = 0.6f;
		mat.color = c2;

		c = mat.color;
		c.a = 0.1f;

		Invoke("StartLerp", 0.5f);
	}

	void StartLerp()
	{
		t.Kill();
		t = mat.DOColor(c, Duration).SetLoops(-1, LoopType.Yoyo);
	}

	void OnDestroy()
	{
		t.Kill();
	}
}

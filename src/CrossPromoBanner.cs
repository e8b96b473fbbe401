using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CrossPromoBanner : MonoBehaviour
{
	public bool showOnStart = false;
	//задержка перед загрузкой. если <= 0, то минимальная задержка
	public float delay = 0;
	//не показывать картинку с этим приложением
	public bool removeThisApp;
	//ссылка на файл со списком картинок и на ссылки магазина
	public string bannerServerURL;
	//ссылка на выбранное приложение
	protected string bannerAppURL;
	
	public UnityEngine.UI.Image uiBannerImg;

	public List<CrossGame> tempBase = new List<CrossGame> ();

	#region template
	public struct CrossGame
	{
		public string img, bundle, iosId;

		public CrossGame (string _img, string _bundle, string _iosId = "")
		{
			img = _img;
			bundle = _bundle;
			iosId = _iosId;
		}

		public string GetUrl ()
		{
			string result = string.Empty;
			result = $"market://details?id={bundle}";
			return result;
		}
	}
	#endregion

	protected Canvas CanvasBanner {
		get { return GetComponentInParent<Canvas> (); }
	}

	void Start ()
	{
		if (showOnStart) {
			Show ();
		} else {
			delay = -1;
		}
	}

	public void Show ()
	{
		StartCoroutine ("ShowBanner");
	}

	IEnumerator ShowBanner ()
	{
		string platform = "Default";
		#if UNITY_EDITOR
		platform = "android";
		#elif UNITY_IPHONE
		platform = "ios";
		#elif UNITY_ANDROID
		platform = "android";
		#endif
		
		//задержка перед загрузкой
		yield return new WaitForSeconds (delay > 0 ? delay : 0.15f);

		string url = string.Empty;
		url += string.Format (bannerServerURL, GetCompanyName (), platform);

		WWW wwwText = new WWW (url);
		yield return wwwText;
		if (wwwText.text == string.Empty)
			yield break;
		Init (wwwText.text);
		if (tempBase.Count == 0)
			yield break;

		int selectId = Random.Range (0, tempBase.Count);

		WWW www = new WWW (tempBase [selectId].img);
		yield return www;

		uiBannerImg.sprite = Sprite.Create (www.texture,
		                                    new Rect (0, 0, www.texture.width, www.texture.height),
		                                    new Vector2 (0.5f, 0.5f));

		CanvasBanner.enabled = true;

		bannerAppURL = tempBase [selectId].GetUrl ();
	}

	public void BtnBanner ()
	{
		Debug.Log ("OPEN " + bannerAppURL);
		Application.OpenURL (bannerAppURL);
		CanvasBanner.enabled = false;
	}

	void Init (string _txtFile)
	{
		tempBase = new List<CrossGame> ();

		string[] temp = _txtFile.Split (new char[] { '\r', '\n' });
		for (int i = 0; i < temp.Length; i++) {
			if (temp [i] != string.Empty) {
				string[] t = temp [i].Split (';', ',');
				tempBase.Add (new CrossGame (t [0], t [1], t.Length > 2 ? t [2] : string.Empty));
			}
		}

		RemoveThis ();
	}

	void RemoveThis ()
	{
		if (removeThisApp) {
			string app = Application.bundleIdentifier.ToLower ();
			for (int i = 0; i < tempBase.Count; i++) {
				if (tempBase [i].bundle.Equals (app)) {
					tempBase.Remove (tempBase [i]);
					break;
				}
			}
		}
	}

	public string GetCompanyName ()
	{
		return Application.bundleIdentifier.Split ('.') [1];
	}
}

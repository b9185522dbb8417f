/*
 * Starts the MagicSdk in Awake and at once requests the opening interstitial. The object survives
 * scene loads so that it can pass app pause and resume on to the SDK.
 */
using UnityEngine;

public class InitMagicSDK : MonoBehaviour {

	void Awake()
	{
		MagicSingleton<MagicSdk>.Instance.Init();
		MagicSingleton<MagicSdk>.Instance.BeginShowInterstitial();
	}
	
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(this.gameObject);
	}
	
	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			//enter background
			MagicSingleton<MagicSdk>.Instance.OnPause();
		} else {
			//enter foreground
			MagicSingleton<MagicSdk>.Instance.OnResume();
		}
	}
}

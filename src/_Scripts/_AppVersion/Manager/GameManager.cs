using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;



using DG.Tweening;

public class GameManager : MonoBehaviour {

	private Camera mainCamera;
	private Camera UIcamera;

	public static UnityAction OnStartGame;
	public static UnityAction OnPlayerUpgrade;
	public static UnityAction OnFuelOver;
	public static UnityAction OnDelayFinishStarted;
	public static UnityAction OnDelayFinishDelayStarted;
	public static UnityAction OnGameFinished;
	public static UnityAction OnSceneReset;
	public static UnityAction OnPlayerNextLevel;
	public static UnityAction OnSceneWasLoaded = null;
	

	public static bool GameStarted = false;

	public static bool GameClear = false;

	public static bool DamageTowerEnable = false;
	public static bool SpeedTowerEnable = false;

	public static bool isAndroid = false;
	


	// Use this for initialization
	void Awake ()
	{
		DontDestroyOnLoad (gameObject);

		DeviceSetting ();
#if UNITY_ANDROID
			isAndroid = true;
#endif
		OnStartGame += OnPlayerStartGame;

		

	}

	void OnDisable(){

		OnStartGame -= OnPlayerStartGame;
	}

	void OnPlayerStartGame(){

		GameClear = false;

		DamageTowerEnable = false;
		SpeedTowerEnable = false;

	}


	void DeviceSetting ()
	{
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 60;

		Input.multiTouchEnabled = false;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.backgroundLoadingPriority = ThreadPriority.Low;
	}



	public static int returnCost(int currentLevel ,int defaultCost,int invideCount,int invideAddCost,int firstPurchaseCost){

		int v =0;
		int i = 0;
		if(currentLevel > 0){
			
			v = defaultCost;
			
			
			for(int r = 0; r < currentLevel; r++){
				
				if(r != 0 && r % invideCount == 0){
					
					v += invideAddCost;
					
				}
				
				i += v;
				
				
			}
		} else{
			//첫 구매
			i = firstPurchaseCost;
			
			
		}
		
		return i;
	}

}

/*
 * Connects to the game service through the UM_GameServiceManager singleton in Awake and keeps this
 * object across scene loads. It can submit the best stage to a leaderboard and unlock one
 * achievement for each multiple of ten from 10 to 100. Both public methods call Login first if not
 * connected, then go on without waiting for the connection to finish.
 */
using System;

using UnityEngine;
using SA.Common.Pattern;

public class PlayGameServiceManager : MonoBehaviour {

	public static PlayGameServiceManager Instance;

	void Awake(){
		Instance = this;
		
		DontDestroyOnLoad (gameObject);

		Login ();
	}


	void Login(){

		Singleton<UM_GameServiceManager>.Instance.Connect();
	}

	public void CheckLeaderBoard(){

		if (!Singleton<UM_GameServiceManager>.Instance.IsConnected)
					Login ();

		bool sub = false;

		if (!sub) {
			sub = true;
			// Submits DataManager.MyBestStage to the board named by Enums.leaderboard.
			Singleton<UM_GameServiceManager> .Instance.SubmitScore (Enums.leaderboard,DataManager.MyBestStage,0);
		}
	}

	public void CheckAchive(int lev){

		// Only these exact levels unlock anything. For example, 25 gives IndexOf -1 and returns
		// before any connect attempt, while 30 unlocks achive_stage_30.
		int[] af = new int[]{10,20,30,40,50,60,70,80,90,100};

		int index = Array.IndexOf (af, lev);

		if (index == -1)
			return;

		if (!Singleton<UM_GameServiceManager>.Instance.IsConnected)
					Login ();

		switch (lev) {

		case 10:
			Singleton<UM_GameServiceManager>.Instance.UnlockAchievement (Enums.achive_stage_10);		
			break;
		case 20:
			Singleton<UM_GameServiceManager>.Instance.UnlockAchievement (Enums.achive_stage_20);		
			break;
		case 30:
			Singleton<UM_GameServiceManager>.Instance.UnlockAchievement (Enums.achive_stage_30);		
			break;
		case 40:
			Singleton<UM_GameServiceManager>.Instance.UnlockAchievement (Enums.achive_stage_40);		
			break;
		case 50:
			Singleton<UM_GameServiceManager>.Instance.UnlockAchievement (Enums.achive_stage_50);		
			break;
		case 60:
			Singleton<UM_GameServiceManager>.Instance.UnlockAchievement (Enums.achive_stage_60);		
			break;
		case 70:
			Singleton<UM_GameServiceManager>.Instance.UnlockAchievement (Enums.achive_stage_70);		
			break;
		case 80:
			Singleton<UM_GameServiceManager>.Instance.UnlockAchievement (Enums.achive_stage_80);		
			break;
		case 90:
			Singleton<UM_GameServiceManager>.Instance.UnlockAchievement (Enums.achive_stage_90);		
			break;
		case 100:
			Singleton<UM_GameServiceManager>.Instance.UnlockAchievement (Enums.achive_stage_100);				
			break;



		}
	}

}

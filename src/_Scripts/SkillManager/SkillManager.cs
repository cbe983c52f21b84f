/*
 * Runs four in-game skills that cost diamonds: knock back, freeze, blackholes and suicide
 * missiles. Each skill first calls CheckAndMinusDia, which needs enough diamonds and a started
 * game. It then takes the cost, refreshes the skill buttons and diamond displays, and starts a
 * 3-second delay. During that delay Update shows blockObject with a countdown. Blackholes are
 * tracked in spawnedBlackhole and despawned when GameManager.OnGameFinished fires. Event
 * subscriptions are added in Awake and removed in OnDisable.
 */
using UnityEngine;
using System.Collections.Generic;

using EZ_Pooling;



using UnityEngine.Events;
using System;

using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;
using Random = UnityEngine.Random;



public class SkillManager : MonoBehaviour {

	public static SkillManager Instance;

	public Image[] SkillEffectImages;

	public Image[] SkillList;

	public Button[] buttons;

	public Color NoMoneyColor;

	/// <summary>
	/// Indexed by skill: 0 knock back, 1 freeze, 2 blackhole, 3 missiles. ResetAllSkills reads
	/// Costs, buttons and SkillEffectImages for every SkillList index, so each needs at least
	/// SkillList.Length entries.
	/// </summary>
	public int[] Costs;

	/// <summary>
	/// RemoveAllBlackholes keeps despawning entry 0 until the list is empty, so it depends on
	/// SetDespawn removing that entry from this list.
	/// </summary>
	public List<Blackhole> spawnedBlackhole = new List<Blackhole>();

	public bool blackholeSpawned;

	public Transform suicideMissiles;

	public Transform blackholeObj;

	public Vector2[] blackholeSpawnPositions;

	private float maxLine;

	void Awake(){

		Instance = this;

		// World y of the top screen edge at the horizontal centre. The knock-back and freeze
		// skills only affect enemies below this line.
		maxLine = Camera.main.ViewportToWorldPoint (new Vector2 (0.5f, 1.0f)).y;

		GameManager.OnGameFinished += RemoveAllBlackholes;
		GameManager.OnStartGame += OnGameStarted;
	}

	void Start(){

		ResetAllSkills ();

		currentSkillDelay = 0;


	}

	void OnDisable(){

		GameManager.OnGameFinished -= RemoveAllBlackholes;
		GameManager.OnStartGame -= OnGameStarted;
	}


	void OnGameStarted(){
		CheckDiaImage ();
	}

	void CheckDiaImage(){

		// The diamond highlight image is only shown while the balance is above zero.
		bool has = DataManager.DIAMOND > 0;

		BlingBlingDiaImage.gameObject.SetActive (has);
	}
		

	public Transform blockObject;

	public Text CountText;

	public RectTransform BlingBlingDiaImage;

	private float currentSkillDelay = 0f;

	void Update(){

		// Recomputed from the list count every frame, so RemoveAllBlackholes sees the count as of
		// the last Update.
		blackholeSpawned = (spawnedBlackhole.Count > 0);
		
		if(currentSkillDelay > 0){
			
			currentSkillDelay -= Time.deltaTime;
			
			// "N1" shows one decimal, for example 2.46 seconds shows as "2.5".
			CountText.text = string.Format("{0}",currentSkillDelay.ToString("N1"));
			
			if(blockObject.gameObject.activeInHierarchy == false){
				
				blockObject.gameObject.SetActive(true);
				
			}
			
		}else{
			
			if(blockObject.gameObject.activeInHierarchy != false){
				
				blockObject.gameObject.SetActive(false);
				
			}
			
			
			// Sets the small negative value left after the final subtraction back to zero.
			currentSkillDelay = 0;
			
		}
	}

	void RemoveAllBlackholes(){
	
		while(blackholeSpawned){

			if(spawnedBlackhole.Count > 0){

				spawnedBlackhole[0].SetDespawn();
			}else{

				blackholeSpawned = false;
			}

		}



	}

	public void Skill_AllNuckBack(){

		if(!CheckAndMinusDia(Costs[0]))return;

		DoPlayAnimation (0);

	
		for(int i = 0; i < StageManager.enemyList.Count; i++){
			
			// Only alive enemies below maxLine are pushed back; enemies above the screen top are
			// skipped.
			if(StageManager.enemyList[i].myTransform.position.y < maxLine && StageManager.enemyList[i].isAlive){
				
				StageManager.enemyList[i].InstanceNuckBack(7.0f);
			}
			
		}
		

	}
	
public void Skill_AllFreeze(){

		if(!CheckAndMinusDia(Costs[1]))return;

		DoPlayAnimation (1);
		
		for(int i = 0; i < StageManager.enemyList.Count; i++){
			
			if(StageManager.enemyList[i].myTransform.position.y < maxLine && StageManager.enemyList[i].isAlive){
				
				StageManager.enemyList[i].InstanceFreeze(7.0f);
				
			}
			
		}
		
	}
	
	public void Skill_Blackhole(){

		// Only one batch of blackholes can exist at a time. This check comes before the diamond
		// check, so a refused cast costs nothing.
		if(spawnedBlackhole.Count != 0)return;
		if(!CheckAndMinusDia(Costs[2]))return;

		DoPlayAnimation (2);


		// Spawns one blackhole per configured position, adds each to the list, and calls
		// Init(7.0f) on it.
		for(int i = 0; i < blackholeSpawnPositions.Length; i++){
			
			Transform _blackhole_obj = EZ_PoolManager.Spawn(blackholeObj,blackholeSpawnPositions[i], Quaternion.identity);

			Blackhole _blackHole = _blackhole_obj.GetComponent<Blackhole>();

			spawnedBlackhole.Add(_blackHole);

			_blackHole.Init(7.0f);
		}
	}
	
	public void Skill_SuicideMissiles(){

		if(!CheckAndMinusDia(Costs[3]))return;

		DoPlayAnimation (3);


		// Fires one missile per grid column, from x = 0 to GridXMax - 1, all at y = 0.
		for(int i = 0; i < StageManager.Instance.GridXMax; i++){
			
			Vector2 pos = new Vector2(i,0);
			
			Transform _missile = EZ_PoolManager.Spawn(suicideMissiles,pos, Quaternion.identity);

			Missile missile = _missile.GetComponent<Missile>();
			
			
			missile.ShootDefault(10,15.0f, 10.0f);
		}
	}

	public void ResetAllSkills(){

		for (int i =0; i < SkillList.Length; i++) {

			// Skills the player cannot afford are tinted with NoMoneyColor and have their buttons
			// disabled. Every effect image is hidden again.
			var isAble = DataManager.DIAMOND >= Costs [i];

			 SkillList [i].color = isAble ? Color.white : NoMoneyColor;
			 buttons [i].enabled = isAble;
			SkillEffectImages [i].enabled = false;
		}
	}

	/// <summary>
	/// Checks that the player can afford the skill, then that the game has started. The cost is
	/// only taken if both pass. For example, DIAMOND 5 with Cost 5 passes and leaves 0, so
	/// CheckDiaImage hides the diamond image.
	/// </summary>
	bool CheckAndMinusDia(int Cost){

		var isAble = DataManager.DIAMOND >= Cost;

		if (!isAble)
			return false;

		if (!GameManager.GameStarted)
			return false;

		

		DataManager.DIAMOND = DataManager.DIAMOND - Cost;

		ResetAllSkills ();

		CheckDiaImage ();

		UIManager.Instance.SetIngameDiaText (); // 다이 에니메이션
		UIManager.Instance.DOIngameDiaTextAnimation();

		currentSkillDelay = 3.0f;

		return true;
	
	}

	void DoPlayAnimation(int index){
		
		SkillEffectImages [index].enabled = true;
		
		Animator anim =  SkillEffectImages [index].GetComponent<Animator>();
		
		// Enabling the Animator starts the effect animation. ResetAllSkills hides the image again
		// on the next cast.
		anim.enabled = true;

		
	}



}

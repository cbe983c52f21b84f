/*
 * Spawns pooled particle effects at given positions through EZ_PoolManager, always at z = 0 with
 * no rotation. A particle on/off setting is stored in ObscuredPrefs and can be toggled. Most spawn
 * methods return early when particles are off, but SpawnBreakingIce and OnPlayerDead always spawn.
 * The object survives scene loads and is reached through the static Instance.
 */
using UnityEngine;
using EZ_Pooling;
using UnityEngine.SceneManagement;

using CodeStage.AntiCheat.ObscuredTypes;

public class ParticleManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake. Because the object survives scene loads, a copy woken in a later scene would
	/// replace this reference.
	/// </summary>
	public static ParticleManager Instance;


	public bool ParticleisOn;

	public Transform[] HitParticles;
	public Transform BossDeadParticle;

	public Transform OnPlayerDeadParticle;

	public Transform DeadParticle_Normal;
	public Transform DeadParticle_AttackSpd;
	public Transform DeadParticle_Speed;
	public Transform DeadParticle_Damage;
	public Transform DeadParticle_HP;

	public Transform AttackParticle_Normal;
	public Transform AttackParticle_AttackSpd;
	public Transform AttackParticle_Speed;
	public Transform AttackParticle_Damage;
	public Transform AttackParticle_HP;

	public Transform HeightKillerParticle;
	public Transform WidthKillerParticle;

	public Transform TowerDeadParticle;

	public Transform enemyAttackParticle;

	public Transform HammerParticle;

	public Transform Ice_BreakingParticle;

	public Transform OnTurretAttachedMaxYParticle;

	[Header("towerPartice")]
	public Transform Buff_DMG_Particle;
	public Transform Buff_Speed_Particle;

	void Awake (){

		Instance = this;

		DontDestroyOnLoad(gameObject);

		// When no setting has been saved yet, particles default to on.
		ParticleisOn = ObscuredPrefs.HasKey("ParticleisOn") ? ObscuredPrefs.GetBool("ParticleisOn") : true;
	}

	public void SpawnBreakingIce(Vector2 pos,int layerIndex){

		EZ_PoolManager.Spawn (Ice_BreakingParticle, new Vector3(pos.x,pos.y,0), Quaternion.identity);

	}

	public void SetParticleOnOff(){

		// Flips the flag and saves it at once, so the choice lasts across restarts.
		ParticleisOn = ParticleisOn ? false : true;

		ObscuredPrefs.SetBool("ParticleisOn",ParticleisOn);

	}

	public void OnPlayerDead (Vector2 pos){

		EZ_PoolManager.Spawn (OnPlayerDeadParticle, new Vector3(pos.x,pos.y,0), Quaternion.identity);
	}

	public void OnTowerDead(Vector2 pos){
		
		if (!ParticleisOn)
			return;
		
		EZ_PoolManager.Spawn (TowerDeadParticle, new Vector3(pos.x,pos.y,0), Quaternion.identity);
	}
	
	public void HittedParticle (Vector2 pos, int index){

		if (!ParticleisOn)
			return;

		// index must be a valid slot in HitParticles.
		EZ_PoolManager.Spawn (HitParticles[index], new Vector3(pos.x,pos.y,0), Quaternion.identity);
	}
	

	public void OnWidthKillerAttack(float YPos){

		if (!ParticleisOn)
			return;

		// The horizontal effect always spawns at x = 4; only its height follows the attack.
		Vector3 pos = new Vector3 (4, YPos, 0);
		
		EZ_PoolManager.Spawn (WidthKillerParticle, pos, Quaternion.identity);

	}

	public void OnHeightKillerAttack(float XPos){
		
		if (!ParticleisOn)
			return;
		
		// The vertical effect always spawns at y = 0; only its column follows the attack.
		Vector3 pos = new Vector3 (XPos, 0, 0);
		
		EZ_PoolManager.Spawn (HeightKillerParticle, pos, Quaternion.identity);
		
	}

	public void OnHammerAttack(float x,float y){

		if (!ParticleisOn)
			return;

		Vector3 pos = new Vector3 (x, y, 0);

		EZ_PoolManager.Spawn (HammerParticle, pos, Quaternion.identity);

	}


	public void OnBuffDmgAttack(Vector2 pos){

		if (!ParticleisOn)
			return;

		EZ_PoolManager.Spawn (Buff_DMG_Particle, new Vector3(pos.x,pos.y,0), Quaternion.identity);
	}

	
	public void OnBuffSpeedAttack(Vector2 pos){
		
		if (!ParticleisOn)
			return;
		
		EZ_PoolManager.Spawn (Buff_Speed_Particle, new Vector3(pos.x,pos.y,0), Quaternion.identity);
	}

	public void TurretAttachedMaxY(Vector2 pos){

		if(!ParticleisOn)
			return;

		EZ_PoolManager.Spawn (OnTurretAttachedMaxYParticle, new Vector3(pos.x,pos.y,0), Quaternion.identity);

	}
}

/*
 * Plays sound effects and stores the mute settings for effects and background music, as one object
 * that survives scene loads. Awake caches two AudioSources and reads both mute flags from
 * ObscuredPrefs. Every public event method passes one clip to PlaySFX. The toggle methods flip a
 * flag and save it at once, and Update copies both flags onto the sources every frame.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SoundManager : MonoBehaviour {
  /// <summary>
  /// Set in Awake without any check for an existing instance, so it is null until the first Awake
  /// runs.
  /// </summary>
  public static SoundManager Instance;

  [HideInInspector]
  public AudioSource SFXSource;
  [HideInInspector]
  public AudioSource BGMSource;

  public bool SFXMute;
  public bool BGMMute;

  [Header ("InGame")]
  public AudioClip[] OnMonsterHittedClip;
  public AudioClip OnSplashClip;
  public AudioClip FreezeClip;
  public AudioClip CastleDestroyClip;
  public AudioClip[] skillClips;

  [Header ("UI")]
  public AudioClip OnSuccessClip;
	public AudioClip OnFailedClip;
  public AudioClip OnEquipedClip;
	public AudioClip OnButtonClip;
	public AudioClip OnUpgradeSuccessClip;
  public AudioClip OnDeniedClip;
  public AudioClip CoinRingingClip;
  public AudioClip OnCoinRewardClip;

  [Header ("Tower")]
  public AudioClip Tower_DamageSpawnedClip;
  public AudioClip Tower_SpeedSpawnedClip;
  public AudioClip Tower_SpawnedClip;
  public AudioClip Tower_DeSpawnedClip;

  void Awake () {
    Instance = this;

    // The AudioSource on this object plays effects, and the one on the first child plays music.
    // GetChild(0) throws if the object has no children.
    SFXSource = GetComponent<AudioSource>();
    BGMSource = transform.GetChild(0).GetComponent<AudioSource>();

    // A missing key means unmuted, so sound is on by default.
    SFXMute = ObscuredPrefs.HasKey ("SFXMute") ? ObscuredPrefs.GetBool ("SFXMute") : false;
    BGMMute = ObscuredPrefs.HasKey ("BGMMute") ? ObscuredPrefs.GetBool ("BGMMute") : false;

    DontDestroyOnLoad(gameObject);
  }

  public void OnPlayerCastleDestrory () {
    PlaySFX (CastleDestroyClip);
  }

  public void OnUpgradeSuccess () {
    PlaySFX(OnUpgradeSuccessClip);
  }

  public void OnDenided () {
    PlaySFX(OnDeniedClip);
  }

  public void OnUsedSkill (int index) {
    // The index is not range-checked. An index outside skillClips throws IndexOutOfRangeException.
    PlaySFX(skillClips[index]);
  }

  public void OnMonsterHitted () {
    // The integer Random.Range excludes its upper bound, so with 3 clips it picks 0, 1 or 2. An
    // empty array gives Range(0,0) = 0, which then throws.
    PlaySFX (OnMonsterHittedClip[Random.Range (0, OnMonsterHittedClip.Length)]);
  }

  public void OnSplash () {
    PlaySFX (OnSplashClip);
  }

  public void OnTowerSpawned () {
    PlaySFX (Tower_SpawnedClip);
  }

  public void OnTowerDeSpawned () {
    PlaySFX (Tower_DeSpawnedClip);
  }

  public void OnFreeze () {
    PlaySFX (FreezeClip);
  }

  public void OnCoinRinging () {
    PlaySFX(CoinRingingClip);
  }

  void Update () {
    // Reapplied every frame, so a change made by SetSFXMute or SetBGMMute reaches the sources
    // within one frame.
    SFXSource.mute = (SFXMute ? true : false);
    BGMSource.mute = (BGMMute ? true : false);
  }

  public void SetBGMMute () {
    // Flips the flag and saves it right away, so the choice holds on the next launch.
    BGMMute = (BGMMute ? false : true);

    ObscuredPrefs.SetBool("BGMMute", BGMMute);
  }

  public void SetSFXMute () {
    SFXMute = (SFXMute ? false : true);

    ObscuredPrefs.SetBool("SFXMute", SFXMute);
  }

  public void OnRewardedCoin () {
    PlaySFX(OnCoinRewardClip);
  }

  public void OnButtonClicked () {
    PlaySFX (OnButtonClip);
  }

  public void OnSuccess () {
    PlaySFX (OnSuccessClip);
  }

  public void OnFailed () {
    PlaySFX (OnFailedClip);
  }

  public void OnEquiped () {
    PlaySFX (OnEquipedClip);
  }

  public void OnDamageTowerSpawned () {
    PlaySFX(Tower_DamageSpawnedClip);
  }

  public void OnSpeedTowerSpawned () {
    PlaySFX(Tower_SpeedSpawnedClip);
  }

  void PlaySFX (AudioClip clip) {
    // Skips clip slots left empty in the inspector, so they play nothing instead of failing.
    if (clip == null) return;;

    // PlayOneShot layers clips on the one source, so quick repeated hits overlap rather than cut
    // each other off.
    SFXSource.PlayOneShot (clip, 1);
  }
}

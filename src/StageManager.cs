/*
 * Runs one stage of play: it spawns a boss or a wave of enemies for the current level, tracks
 * castle HP and mana, and detects a win or a loss. StartGame needs at least one equipped deck,
 * then loads and fires GameManager.OnStartGame, which reaches OnPlayerStartGame to reset the
 * popups, spawn mobs and enable play. A clear, found by Update polling the static enemyList or
 * currentBoss, or castle HP falling below 1 starts delayFinished. That coroutine fires the
 * finish-started, delay-started and finished events over four seconds, and startFinishGame keeps
 * it from starting twice. The damage text and coin popups are fixed arrays reused in a ring.
 */
using UnityEngine;
using EZ_Pooling;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

public class StageManager : MonoBehaviour {
  public static StageManager Instance;

  public SetAttackRangeGrid attackRangeGrid;

  public Transform GridParent;
  public Player_Grid[] gridList;

  public Player_Deck[] deckList;

  public Vector2[] TutorialStartPositions;
  public Vector2[] TutorialEndPositions;

  public int GridXMax;
  public int GridYMax;

  [Header("-********-**-**-*-*-")]

  public static Transform[,] TowerGrid;


  public Transform[] enemyObject;
  public Transform[] Speical_SpeedEnemy;
  public Transform[] Speical_HPEnemy;
  public Transform[] Speical_DamageEnemy;
  public Transform[] Speical_AtkSpeedEnemy;

  public Transform[] enemyBOSSObject;

  /// <summary>
  /// A static list shared with other classes. On non-boss stages, an empty list means the stage is
  /// cleared.
  /// </summary>
  public static List<Enemy> enemyList = new List<Enemy>();
  public static Enemy currentBoss = null;

  public int maxMobCount;

  public static bool GameClear;

  // Player Castle Settings
  public float CURRENT_MANA;
  public float MAX_MANA;

  public float CURRENT_HP;
  public float MAX_HP;

  public Transform playerCastleObj;
  public Transform castleCenterPos;

  /// <summary>
  /// Mana gained per second. It is recalculated from the upgrade level at each game start.
  /// </summary>
  float currentManaRecovery;

  private Vector2 BossMobSpawnPosition;

  public static bool isBossStage;

  public Transform projectile;
  public BossShooter bossShooterObj;
  public BossMissile bossMissile;

  public SpriteRenderer GridOnSelectedObj;

  public SpriteRenderer CastleWallRender;
  public Sprite[] CastleSpriteImages;

  int mobCoinImageIndex;
  int playerTowerImageIndex;
  int mobDamageTextIndex;

  public MobCoinimage[] MobCoinImages;
  public MobDamageText[] MobDamageTexts;
  public PlayerTowerDamageText[] playerTowerDamageTexts;

  /// <summary>
  /// Set when delayFinished begins and cleared on the next start. It stops Update and later hits
  /// from starting a second finish sequence.
  /// </summary>
  bool startFinishGame;
  /// <summary>
  /// The HP limits for the cracked castle-wall sprites, set to 70% and 40% of max HP.
  /// </summary>
  int invide1, invide2;

  /// <summary>
  /// Cycles 0 to 3 to pick the special enemy type, and resets to 0 on each SpawnMob.
  /// </summary>
  int specialMobindex;

  /// <summary>
  /// The share of spawn positions that get normal enemies. The rest get special enemies.
  /// </summary>
  float normalMobPow = 0.6f;
  int maxSpecialMobCount = 4;

  void Awake () {
    Instance = this;

    // These subscriptions are removed in OnDisable.
    GameManager.OnStartGame += OnPlayerStartGame;
    GameManager.OnSceneReset += OnPlayerSceneReset;
    GameManager.OnPlayerNextLevel += OnPlayerNextLevel;

    GameManager.OnGameFinished += OnGameFinished;

    GameManager.OnDelayFinishStarted += OnDelayFinishStart;
    GameManager.OnDelayFinishDelayStarted += OnDelayFinishDelayStart;
  }

  void Start () {
    // Viewport (0.5, 1) is the top centre of the screen, so bosses spawn there. This needs a main
    // camera when Start runs.
    BossMobSpawnPosition = Camera.main.ViewportToWorldPoint(new Vector2 (0.5f, 1f));
  }

  public void StartGame () {
    // Counts equipped inventory slots. With none equipped, the player gets the denied sound and a
    // message, and nothing starts.
    int checkEquipedCount = 0;
    for (int i = 0; i < InventoryManager.Instance.deckList.Length; i++) {
      checkEquipedCount += (InventoryManager.Instance.deckList[i].isEquiped ? 1 : 0);
    }

    if (checkEquipedCount == 0) {
      SoundManager.Instance.OnDenided();
      UIManager.Instance.SetYouGotNoTurretImage(true);
      return;
    }

    for (int i = 0; i < deckList.Length; i++) {
      deckList[i].InitOnStart();
    }

    SoundManager.Instance.OnButtonClicked();
    // OnTitleLoadedEnd runs when loading ends and is what actually fires the start event.
    UIManager.Instance.loadingPanel.SetLoading (OnTitleLoadedEnd);
  }

  /// <summary>
  /// Sorts ascending by ManaUse, so a deck costing 3 comes before one costing 5.
  /// </summary>
  int SortByManaUse(Player_Deck c1, Player_Deck c2) {
    if (c1.ManaUse > c2.ManaUse) return 1;
    if (c1.ManaUse < c2.ManaUse) return -1;
    return 0;
  }

  void OnTitleLoadedEnd () {
    GameManager.OnStartGame();

    UIManager.Instance.panels[0].DoDeactive();
  }

  public void PlayNextLevel () {
    // Fires reset before start, so listeners clear the old stage before the next one spawns.
    GameManager.OnSceneReset();
    GameManager.OnStartGame();
    UIManager.Instance.panels[0].DoDeactive();
  }

  void OnDisable () {
    GameManager.OnStartGame -= OnPlayerStartGame;
    GameManager.OnSceneReset -= OnPlayerSceneReset;
    GameManager.OnPlayerNextLevel -= OnPlayerNextLevel;

    GameManager.OnGameFinished -= OnGameFinished;

    GameManager.OnDelayFinishStarted -= OnDelayFinishStart;
    GameManager.OnDelayFinishDelayStarted -= OnDelayFinishDelayStart;
  }

  public void SetGridOnSelected (float x, float y, bool isEquiped) {
    GridOnSelectedObj.enabled = true;

    GridOnSelectedObj.gameObject.transform.position = new Vector2 (x, y);

    // Uses red when isEquiped is true, and otherwise the selection colour from TowerSpawnManager.
    if (isEquiped) GridOnSelectedObj.color = Color.red;
    else GridOnSelectedObj.color = TowerSpawnManager.Instance.gridSelectedColor;
  }

  public void SetOffGrid () {
    GridOnSelectedObj.enabled = false;
  }

  public void OnPlayerHitted (float dmg) {
    // Hits are ignored once GameStarted is false, and OnDelayFinishStart clears it when the finish
    // sequence begins.
    if (!GameManager.GameStarted) return;

    CURRENT_HP -= dmg;
    if (CURRENT_HP < 0) CURRENT_HP = 0;

    UIManager.Instance.DurationHPText(dmg);
    UIManager.Instance.OnShakeValueChanged();

    // Kills any running castle tween so a new shake does not stack on an old one.
    playerCastleObj.DOKill();
    SetCastleWallByHP(CURRENT_HP);

    // Anything below 1 counts as destroyed, so a castle left with 0.5 HP loses.
    if (CURRENT_HP < 1) {
      playerCastleObj.DOShakePosition (1f, 1f, 10, 90, false, true).OnComplete(()=> {
        ParticleManager.Instance.OnPlayerDead(castleCenterPos.position);
      });
      if (!startFinishGame)
          StartCoroutine (delayFinished());
    }
  }

  public void ChargingMana () {
    // The upgrade values are truncated to int. For example, an upgrade of 2.9 adds 2 to the
    // default.
    MAX_MANA = Enums.DEFAULT_MANA + (int)DataManager.Instance.UpgradeItemsList[Enums.MANA_MAX_INDEX];
    CURRENT_MANA = Enums.DEFAULT_START_MANA + (int)DataManager.Instance.UpgradeItemsList[Enums.MANA_START_INDEX];
    // Start mana is capped so upgrades can never begin a round above the maximum.
    if (CURRENT_MANA > MAX_MANA) CURRENT_MANA = MAX_MANA;

    MAX_HP = Enums.DEFAULT_HP + (int)DataManager.Instance.UpgradeItemsList[Enums.HP_INDEX];
    CURRENT_HP = MAX_HP;
  }

  public void ResetGrid () {
    for (int i = 0; i < gridList.Length; i++) {
      if (gridList[i].IsSelecting) gridList[i].IsSelecting = false;
    }
  }

  public void SetAttackRange (int x, int y, MIXED_TOWER_TYPE type) {
    attackRangeGrid.SetOn(x, y, type);
  }

  public void SetOffAttackRangeGrid () {
    attackRangeGrid.SetOff();
  }

  void Update () {
    if (!GameManager.GameStarted) return;

    if (startFinishGame) return;

    if (isBossStage) {
      // Assumes SpawnBoss has set currentBoss, since on boss stages the clear depends only on the
      // boss.
      GameClear = !currentBoss.isAlive;
    }
    else {
      GameClear = enemyList.Count < 1;
    }

    if (GameClear && !startFinishGame) StartCoroutine(delayFinished());

    // Mana grows by recovery × deltaTime and snaps to the maximum once reached. At 2 per second
    // and a 0.016 s frame, it adds 0.032.
    if (CURRENT_MANA < MAX_MANA) CURRENT_MANA += Time.deltaTime * currentManaRecovery;
    else CURRENT_MANA = MAX_MANA;

    if (Player_Deck.itemBeingDragged != null) {
      UIManager.Instance.SetIngameCursorPosition (Input.mousePosition, Player_Deck.itemBeingDragged.mixedTowerType);
    }
    else {
      UIManager.Instance.SetOffIngameCursorPos();
    }
  }

  void OnDelayFinishStart () {
    SetOffAttackRangeGrid ();
    ResetGrid ();
    SetOffGrid ();

    // Drops any tower still being dragged so nothing can be placed after the round ends.
    if (Player_Deck.itemBeingDragged != null) Player_Deck.itemBeingDragged = null;
    UIManager.Instance.SetOffIngameCursorPos();

    GameManager.GameStarted = false;
  }

  void OnDelayFinishDelayStart () {
    // Started by name so that OnGameFinished can stop it with StopCoroutine using the same string.
    if (GameClear) StartCoroutine("DeleteAllEnemysOnClear");
  }

  void GetCastleWallInvideHP (float maxhp) {
    // With max HP 100, the limits are 70 and 40.
    invide1 = Mathf.RoundToInt(maxhp * 0.7f);
    invide2 = Mathf.RoundToInt(maxhp * 0.4f);

    CastleWallRender.sprite = CastleSpriteImages[0];
  }

  void SetCastleWallByHP (float currentHP) {
    // At or above invide1 the wall shows sprite 0, between the two limits sprite 1, and below
    // invide2 sprite 2. With 100 max HP, 55 HP shows sprite 1.
    if (currentHP >= invide1) {
      CastleWallRender.sprite = CastleSpriteImages[0];
    }
    else if (currentHP <= invide1 && currentHP >= invide2) {
      CastleWallRender.sprite = CastleSpriteImages[1];
    }
    else if (currentHP <= invide2) {
      CastleWallRender.sprite = CastleSpriteImages[2];
    }
  }

  /// <summary>
  /// The timeline runs: at 0 s the finish-started event fires; at 1 s, on a loss, the destroy sound
  /// plays and sprite 3 shows; at 2 s the delay event fires; at 4 s the game finishes.
  /// </summary>
  IEnumerator delayFinished () {
    startFinishGame = true;

    GameManager.OnDelayFinishStarted();

    yield return new WaitForSeconds (1f);

    if (!GameClear) {
      SoundManager.Instance.OnPlayerCastleDestrory();
      CastleWallRender.sprite = CastleSpriteImages[3];
    }

    yield return new WaitForSeconds (1f);

    GameManager.OnDelayFinishDelayStarted();

    yield return new WaitForSeconds (2f);

    GameManager.OnGameFinished();
  }

  void OnGameFinished () {
    if (isBossStage) isBossStage = false;

    StopCoroutine("DeleteAllEnemysOnClear");

    if (GameClear) {
      // The best stage rises only when the cleared stage is at or beyond it. With best 3, clearing
      // 3 makes it 4, but clearing 1 leaves it at 3.
      if (DataManager.MyBestStage <= DataManager.CurrentStageLevelIndex) DataManager.MyBestStage++;
      PlayGameServiceManager.Instance.CheckAchive (DataManager.MyBestStage);

      DataManager.CurrentStageLevelIndex++;
      SoundManager.Instance.OnSuccess();
    }
    else {
      // On a loss, the remaining enemies are removed at once, with no per-frame delay.
      InstanceDeleteAllEnemys();
      SoundManager.Instance.OnFailed();
    }

    PlayGameServiceManager.Instance.CheckLeaderBoard();
    DataManager.Instance.OnClearSave();
    UIManager.Instance.SetUIStats(2);

    ADManager.Instance.CheckAndShowInterstitialAd();
  }

  void OnPlayerSceneReset () {
  }

  void OnPlayerStartGame () {
    // Resets every popup in each pool and puts the ring indexes back at 0.
    for (int i = 0; i < MobCoinImages.Length; i++) MobCoinImages[i].InitThis();
    for (int i = 0; i < MobDamageTexts.Length; i++) MobDamageTexts[i].InitThis();
    for (int i = 0; i < playerTowerDamageTexts.Length; i++) playerTowerDamageTexts[i].InitThis();

    mobCoinImageIndex = 0;
    playerTowerImageIndex = 0;
    mobDamageTextIndex = 0;

    SetOffGrid();
    SpawnMob();
    SetOffAttackRangeGrid ();
    // Uses MAX_HP as it stands, so the wall limits follow whatever ChargingMana last set.
    GetCastleWallInvideHP(MAX_HP);

    startFinishGame = false;

    // Records the gold at the start of the round.
    DataManager.Instance.StartGold = DataManager.GOLD;

    int index = (int)DataManager.Instance.UpgradeItemsList[Enums.MANA_RECOVERY_INDEX];
    currentManaRecovery = Enums.DEFAULT_MANA_RECOVERY + DataManager.Instance.returnManaRecovery(index);

    Player_Deck.itemBeingDragged = null;
    GameManager.GameStarted = true;
  }

  void OnPlayerNextLevel () {

  }

  IEnumerator DeleteAllEnemysOnClear () {
    if (enemyList.Count < 0) yield break;

    // Sorted by ascending y, so the lowest enemies die first, one per frame.
    enemyList.Sort(SortByYPos);

    // The loop ends only if InstanceDie removes the enemy from enemyList.
    while (enemyList.Count > 0) {
      enemyList[0].InstanceDie (true);
      yield return null;
    }

    enemyList.Clear();
  }

  void InstanceDeleteAllEnemys () {
    if (enemyList.Count < 0) return;

    // Like the loop above, this ends only if InstanceDie takes the enemy out of the list, and it
    // runs within one frame.
    while (enemyList.Count > 0) {
      enemyList[0].InstanceDie (false);
    }

    enemyList.Clear();
  }

  int SortByYPos(Enemy c1, Enemy c2) {
    float c1Pos = c1.myTransform.position.y;
    float c2Pos = c2.myTransform.position.y;

    if (c1Pos > c2Pos) return 1;
    if (c1Pos < c2Pos) return -1;
    return 0;
  }

  public void SpawnMob () {
    // Levels count from 1, so index 9 is level 10.
    int level = (int)DataManager.CurrentStageLevelIndex + 1;

    specialMobindex = 0;

    // Every tenth level (10, 20, …) is a boss stage.
    bool chck = level % 10 == 0;
    isBossStage = chck;

    if (chck) {
      SpawnBoss(level);
    }
    else {
      SpawnWaveMobs(level);
    }

    UIManager.Instance.SetBossProgressUI(chck);
    UIManager.Instance.SetEnemyText();
  }

  void SpawnBoss (int level) {
    // At level 20, hp is 60 and cointype is RoundToInt(4) = 4, so Init receives (2, 60, 4).
    int hp = 3 * level;
    int cointype = Mathf.RoundToInt(level * 0.2f);

    int index = UnityEngine.Random.Range (0, enemyBOSSObject.Length);
    Transform obj = EZ_PoolManager.Spawn (enemyBOSSObject[index], BossMobSpawnPosition, Quaternion.identity);

    Enemy target = obj.GetComponent<Enemy>();
    target.Init (level / 10, hp, cointype);

    currentBoss = target;
  }

  void SpawnWaveMobs (int level) {
    // Uses integer division. Level 23 gives (2 + 1) × 50 = 150.
    int hp = Mathf.RoundToInt((level / 10) + 1) * 50;

    // Starts at twice the level with a minimum of 5. Level 1 gives 5, and level 7 gives 14.
    int haveToSpawn = level * 2;
    if (haveToSpawn < 5) haveToSpawn = 5;
    int coinType = haveToSpawn;

    DataManager.Instance.mobSpawnDataBox.CurrentMaxYPosition = Enums.DefaultSpawnYPosition;

    int invideIndex = DataManager.returnInvideIndex(level, 10);
    Enemy objTarget = null;

    if (invideIndex > 9) invideIndex = 9;

    Vector2[] targetArray = null;

    // Levels 1 to 4 use their own fixed layouts. Level 5 and above use a layout picked by
    // invideIndex, capped at 9.
    if (level < 5) {
      targetArray = DataManager.Instance.mobSpawnDataBox.LEVEL_1_List[level - 1];
    }
    else {
      targetArray = DataManager.Instance.mobSpawnDataBox.returnCorrectArray (invideIndex);
    }

    int spawnedMob = 0;
    int r = targetArray.Length;

    // With 12 positions, RoundToInt(7.2) gives 7 normal and 5 special enemies. The specials take
    // the first shuffled slots, so their places are random.
    int normalMobsCount = Mathf.RoundToInt (r * normalMobPow);
    int SpecialMobsCount = r - normalMobsCount;

    Shuffle (targetArray);

    int startingSpecialMobsCount = SpecialMobsCount;

    for (int i = 0; i < targetArray.Length; i++) {
      Vector2 sp = new Vector2 (targetArray[i].x, targetArray[i].y + DataManager.Instance.mobSpawnDataBox.CurrentMaxYPosition);

      if (startingSpecialMobsCount > 0) {
        objTarget = returnSpeicalEnemyObj (sp, level);
        startingSpecialMobsCount--;
      }
      else {
        objTarget = returnEnemyObj (sp, level);
      }

      objTarget.Init (level, coinType, hp);

      spawnedMob++;
    }

    // Moves the next group's y offset up by invideIndex + 4, so the second group spawns above the
    // first.
    DataManager.Instance.mobSpawnDataBox.CurrentMaxYPosition = DataManager.Instance.mobSpawnDataBox.CurrentMaxYPosition + invideIndex + 4;

    // From the second layout band on, a second group is added from the layout one band lower.
    if (invideIndex > 0) {
      Vector2[] targetArray2 = DataManager.Instance.mobSpawnDataBox.returnCorrectArray (invideIndex - 1);

      int r2 = targetArray2.Length;

      int normalMobsCount2 = Mathf.RoundToInt(r2 * normalMobPow);
      int SpecialMobsCount2 = r2 - normalMobsCount2;

      Shuffle(targetArray2);

      for (int i = 0; i < targetArray2.Length; i++) {
        Vector2 sp = new Vector2 (targetArray2[i].x, targetArray2[i].y + DataManager.Instance.mobSpawnDataBox.CurrentMaxYPosition);


        if (SpecialMobsCount2 > 0) {
          objTarget = returnSpeicalEnemyObj (sp, level);
          SpecialMobsCount2--;
        }
        else {
          objTarget = returnEnemyObj (sp, level);
        }

        objTarget.Init (level, coinType, hp);

        spawnedMob++;
      }
    }

    // The total across both groups.
    maxMobCount = spawnedMob;
  }

  void Shuffle (Vector2[] a) {
    // An in-place Fisher–Yates shuffle. Range(0, i + 1) can return i, so an element may stay where
    // it is. It reorders the arrays held by mobSpawnDataBox.
    for (int i = a.Length - 1; i > 0; i--) {
      int rnd = UnityEngine.Random.Range (0, i + 1);
      Vector2 temp = a [i];

      a [i] = a [rnd];
      a [rnd] = temp;
    }
  }

  Enemy returnSpeicalEnemyObj (Vector2 spawnPos, int lev) {
    Transform obj;

    obj = EZ_PoolManager.Spawn (SpecialMobTypeByRandom(specialMobindex), spawnPos, Quaternion.identity);

    Enemy target = obj.GetComponent<Enemy> ();

    // Cycles through the speed, HP, damage and attack-speed types in turn, wrapping after 4.
    specialMobindex++;

    if (specialMobindex >= maxSpecialMobCount) specialMobindex = 0;

    return target;

  }

  Transform SpecialMobTypeByRandom (int index) {
    Transform tr = null;

    // Any index outside 0 to 3 returns null.
    switch (index) {
      case 0: tr = Speical_SpeedEnemy [UnityEngine.Random.Range (0, Speical_SpeedEnemy.Length)];
        break;
      case 1: tr = Speical_HPEnemy [UnityEngine.Random.Range (0, Speical_HPEnemy.Length)];
        break;
      case 2: tr = Speical_DamageEnemy[UnityEngine.Random.Range (0, Speical_DamageEnemy.Length)];
        break;
      case 3: tr = Speical_AtkSpeedEnemy [UnityEngine.Random.Range (0, Speical_AtkSpeedEnemy.Length)];
        break;
    }

    return tr;
  }

  Enemy returnEnemyObj (Vector2 spawnPos, int lev) {
    Transform obj;

    int r = UnityEngine.Random.Range (0, enemyObject.Length);

    obj = EZ_PoolManager.Spawn (enemyObject[r], spawnPos, Quaternion.identity);

    Enemy target = obj.GetComponent<Enemy> ();

    return target;
  }

  public void SpawnBossMiniMobs (Vector2 spawnPos, int hp, int lev) {
    Transform obj;

    int r = UnityEngine.Random.Range (0, enemyObject.Length);

    obj = EZ_PoolManager.Spawn (enemyObject[r], spawnPos, Quaternion.identity);

    Enemy target = obj.GetComponent<Enemy> ();
    // The last argument is the stage index × 5, so mini mobs at stage index 12 get 60.
    target.Init (lev, hp, (int)DataManager.CurrentStageLevelIndex * 5);
  }

  public void SpawnProjectile (Vector2 pos) {
    EZ_PoolManager.Spawn (projectile, pos, Quaternion.identity);
  }

  public void AddStageLevel (bool tru) {
    SoundManager.Instance.OnButtonClicked();

    if (tru) {
      // Moving up stops at MyBestStage, and moving down stops at 0.
      int currentLevel = (int)DataManager.CurrentStageLevelIndex;

      if (currentLevel < (int)DataManager.MyBestStage) {
        DataManager.CurrentStageLevelIndex += 1;
        UIManager.Instance.SetTitleStageText();
      }
      else {
        Debug.Log("add max");
      }
    }
    else {
      int currentLevel = (int)DataManager.CurrentStageLevelIndex;

      if (currentLevel > 0) {
        DataManager.CurrentStageLevelIndex -= 1;
        UIManager.Instance.SetTitleStageText();
      }
      else {
        Debug.Log("minus max");
      }
    }
  }

  public void SpawnPlayerTowerDamageText (Vector3 pos) {
    // Reuses popups in a ring. With 10 texts, the index goes from 9 back to 0.
    PlayerTowerDamageText target = playerTowerDamageTexts[playerTowerImageIndex];
    playerTowerImageIndex++;

    if (playerTowerImageIndex > playerTowerDamageTexts.Length - 1) playerTowerImageIndex = 0;

    // Converts the world point to a viewport point, then scales it to canvas pixels, lifted by 2%
    // of the canvas height.
    Vector2 changePos = Camera.main.WorldToViewportPoint (pos);
    Vector2 newPos = new Vector2 (changePos.x * UIManager.canvasWidth,
                                  (changePos.y + 0.02f) * UIManager.canvasHeight);

    target.SpawnDamageText (newPos);
  }

  public void SpawnMobCoin (Vector3 pos) {
    MobCoinimage target = MobCoinImages[mobCoinImageIndex];
    mobCoinImageIndex++;

    if (mobCoinImageIndex > MobCoinImages.Length - 1) {
      mobCoinImageIndex = 0;
    }

    Vector2 changePos = Camera.main.WorldToViewportPoint (pos);
    Vector2 newPos = new Vector2 (changePos.x * UIManager.canvasWidth,
                                 (changePos.y + 0.02f) * UIManager.canvasHeight);

    target.SpawnMobCoinImage(newPos);
  }

  public void SpawnMobDamageText (float dmg, Vector3 pos) {
    MobDamageText target = MobDamageTexts[mobDamageTextIndex];
    mobDamageTextIndex++;

    if (mobDamageTextIndex > MobDamageTexts.Length - 1) mobDamageTextIndex = 0;

    Vector2 changePos = Camera.main.WorldToViewportPoint (pos);
    Vector2 newPos = new Vector2 (changePos.x * UIManager.canvasWidth,
                               (changePos.y + 0.02f) * UIManager.canvasHeight);

    target.SpawnMobDamageText (dmg, newPos);
  }

  public void SetPauseToHome () {
    DataManager.Instance.SaveMoney ();

    UIManager.Instance.SetPause(false);
    UIManager.Instance.SetIngameTutoObject(0, false);

    SoundManager.Instance.OnButtonClicked();
    // Leaving to home counts as a loss, so delayFinished plays the destroy sound and
    // OnGameFinished takes the failure branch.
    GameClear = false;

    playerCastleObj.DOShakePosition (1f, 1f, 10, 90, false, true).OnComplete(()=> {
      ParticleManager.Instance.OnPlayerDead(castleCenterPos.position);
    });
    if (!startFinishGame)
        StartCoroutine (delayFinished());
  }
}

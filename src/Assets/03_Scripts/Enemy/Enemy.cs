/*
 * Drives one pooled enemy from spawn to despawn: the pool's spawn callback caches components and
 * registers the enemy in StageManager.enemyList, then Init scales health, picks boss or regular
 * stats and plays a grow-in tween that starts movement. Each FixedUpdate counts the attack
 * cooldown, moves the enemy by its Enemy_Movement_Flow state and, for bosses, patrols sideways
 * while shooting and spawning through BossShooter. Trigger callbacks turn missiles, tower contact,
 * blackholes and the end line into damage, attacks, pulls or a castle hit. Death pays gold or
 * diamonds; a castle hit or despawn unregisters the enemy and resets its look for reuse.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using EZ_Pooling;

public class Enemy : LivingEntity {



    /// <summary>
    /// Picks the boss path in Init; isBoss is copied from it there, so the two only agree after
    /// Init has run.
    /// </summary>
    public EnemyType myEnemyType;
    public Enemy_Movement_Flow CurrentMovementStats;
    /// <summary>
    /// Last hit's kind; OnHitDuration casts it to an int to choose the hit particle.
    /// </summary>
    public DamageType lastedHittedDamageType;
    /// <summary>
    /// Chooses one stat boost (×2 castle damage, or ×1.5 speed, HP or attack rate) plus the
    /// matching attack and dead particles.
    /// </summary>
    public Monster_Special_Type MonsterSpecialType;
    [HideInInspector]
    public Transform myTransform;
    private SpriteRenderer myBody;
    private Rigidbody2D myRig;
    private CircleCollider2D myCollider;
    /// <summary>
    /// Its x scale is set by SetMyHPText and grows as health falls.
    /// </summary>
    public Transform HPProgressBar;
    [HideInInspector]
    public int myLevel;

    private Color defaultColor;

    //////////////////////////////
    ///Skill Values  
    [Header("skill values")]
    [HideInInspector] public float freezeTimeMax = 3;
    private float currentFreezeTime;
    private Transform freezeImage;
    /// <summary>
    /// Knockback distance in world units, overwritten by each knockback missile's skillValue.
    /// </summary>
    [HideInInspector] public float nuckBackValue = 3;
    private bool isFreezing;
    //////////////////////////////
    /// COMMON
    [Header("default Stats")]
    private float default_CastleDamage = 1;
    /// <summary>
    /// Fixed damage each tower swing deals; it is not scaled by level or special type, unlike
    /// currentDamage.
    /// </summary>
    private float default_TowerDamage  = 2;
    private float default_Speed = 0.4f;
    private float default_AttackSpeed = 1;
    ////////////////////////////////
    ////Attack
    private bool isAttacking;
    private bool attackAble;
    /////////////////////


    /////////////////////
    ///Bosssss
    [Header("Bosssss")]
    private Animator myAni;
    /// <summary>
    /// Builds the animator state name, e.g. index 2 gives "Boss2_Attack".
    /// </summary>
    public int myBossIndex;
    private bool isAnimating;
    private string attackAniName = string.Empty;
    private bool isBoss;
    public string BossName;
    public EnemyBossPattern bossPattern;
    public EnemyBossShootType bossShootType;
    private BossShooter bossShooter;
    private bool bossStartMove;
    /// <summary>
    /// Set by SetBossStats to the patrol speed in units per second.
    /// </summary>
    private float bossMoveSpeed = 1;
    private float currentAttackCooltime;
    private float currentSpawnCooltime;
    /// <summary>
    /// Half-width of the window around whole x values where a boss may fire, e.g. 0.2 allows x from
    /// 2.8 to 3.2 around 3.
    /// </summary>
    private float attackGridOffset = 0.2f;
    /// <summary>
    /// Seconds between boss minion spawns, reset by SetBossStats from the level.
    /// </summary>
    private float MAXSpawnCooltime = 5;

    [HideInInspector] public int GoldCost;

    private Vector2 hittedPos;

    private PlayerTower targetTower;
    private float currentDamage;
    private float currentSpeed;
    private float currentAttackSpeed;

    /// <summary>
    /// Multiplier for the SPEED, HP and ATTACKSPD special types.
    /// </summary>
    private float specialPow = 1.5f;

    /// <summary>
    /// Speed and attack-interval limits applied before the special multiplier, so a SPEED enemy can
    /// reach 0.9 × 1.5 = 1.35.
    /// </summary>
    private float speedMax = 0.9f;
    private float atkSpeedMin = 0.3f;

    /// <summary>
    /// Spawn x rounded in Init; it offsets the sorting order so enemies at the same height in
    /// different columns don't tie.
    /// </summary>
    int myLineX = 0;

    private Transform myDeadParticle;
    private Transform myAttackParticle;

    ////// boss
    private bool taggedLeft;



    /// <summary>
    /// Pool spawn callback; it caches the transform, rigidbody and "Body" sprite that Init uses, so
    /// it must run before Init.
    /// </summary>
    private void OnSpawned()
    {
        if (myTransform == null)
        {
            myTransform = GetComponent<Transform>();
        }
        if (myRig == null)
        { myRig = GetComponent<Rigidbody2D>(); }

        if (myBody == null)
        {
            myBody = myTransform.FindChild("Body").GetComponent<SpriteRenderer>();
        }

        defaultColor = Color.white;

        if (myCollider != null)
            myCollider.enabled = true;


        StageManager.enemyList.Add(this);
    }

    /// <summary>
    /// Pool despawn callback; it unregisters the enemy, restores color and scale, and unhooks any
    /// blackhole event so a reused instance starts clean.
    /// </summary>
    private void OnDespawned()
    {
        if (StageManager.enemyList.Contains(this))
        { StageManager.enemyList.Remove(this); }


        myBody.color = Color.white;
        myTransform.localScale = Vector2.one;
        isAnimating = false;
        isAlive = false;
        if (colledBlackholeObj != null)
            colledBlackholeObj.OnBlackholeRealease -= OnBlackholeRealease;
        colledBlackholeObj = null;

        // Runs after removal from enemyList, so the text is built from the updated list.
        UIManager.Instance.SetEnemyText();
    }

    /// <summary>
    /// Example: if returnInvideIndex gives 2, speed is 0.4 + 0.1 = 0.5 and the attack interval is 1
    /// - 0.1 = 0.9. A SPEED enemy then moves at 0.75, and an ATTACKSPD enemy attacks every 0.6
    /// seconds.
    /// </summary>
    public void SetMonsterStats(int lev)
    {
        float _damage = default_CastleDamage;
        var _speed = default_Speed + returnSpeed(lev);

        if (_speed >= speedMax)
            _speed = speedMax;

        var _atkSpeed = default_AttackSpeed - returnAtkSpeed(lev);
        if (_atkSpeed < atkSpeedMin)
            _atkSpeed = atkSpeedMin;


        // Each value is clamped before its special multiplier is applied, so the caps bind only
        // unboosted values.
        currentDamage     = MonsterSpecialType == Monster_Special_Type.DAMAGE ? _damage * 2      : _damage;
        currentSpeed      = MonsterSpecialType == Monster_Special_Type.SPEED ? _speed * specialPow  : _speed;
        currentAttackSpeed = MonsterSpecialType == Monster_Special_Type.ATTACKSPD ? _atkSpeed / specialPow : _atkSpeed;
    }
    /// <summary>
    /// Just Speed Control
    /// </summary>
    public void SetBossStats(int lev)
    {
       
        // Example at level 5: attack interval 3 - 1 = 2 and spawn interval 5 - 1 = 4. At level 10
        // the attack interval reaches the floor of 1, while the spawn interval (3) has no floor.
        var _speed = default_Speed + returnSpeed(lev);
        
        var _atkSpeed = 3 - returnBossAtkSpeed(lev);

        var _spawnCool = 5 - returnBossAtkSpeed(lev);

       

        if (_speed >= speedMax)
            _speed = speedMax;


        if (_atkSpeed <= 1)
            _atkSpeed = 1;

       
        bossMoveSpeed = _speed;
        currentAttackSpeed = _atkSpeed;
        MAXSpawnCooltime = _spawnCool;
    }

    private float returnDamage(int lev)
    { return DataManager.returnInvideIndex(lev, 5); }

    private float returnSpeed(int lev)
    { return 0.05f * DataManager.returnInvideIndex(lev, 5); }

    private float returnAtkSpeed(int lev)
    { return 0.05f * DataManager.returnInvideIndex(lev, 5); }

    private float returnBossAtkSpeed(int lev)
    { return 0.2f * lev; }


    /// <summary>
    /// HP specials round health up by 1.5, e.g. hp 10 becomes 15, before the base class stores it
    /// as both starting and current health.
    /// </summary>
    public override void Init( int mobLevel, int hp, int MobGoldCost)
    {
        int _health = MonsterSpecialType == Monster_Special_Type.HP ? Mathf.RoundToInt(hp * specialPow) : hp;

        base.Init(mobLevel, _health, MobGoldCost);
        myLevel = mobLevel;
        GoldCost = MobGoldCost;

        if (myEnemyType == EnemyType.BOSS)
        {
            SetBossStats(myLevel);
            myAni = myBody.GetComponent<Animator>();
            attackAniName = "Boss" + myBossIndex + "_Attack";
        }
        else
        {
            if (freezeImage == null)
            {
                freezeImage = myTransform.FindChild("FreezeImage");
            }
            freezeImage.gameObject.SetActive(false);
            isFreezing = false;
            SetMonsterStats(myLevel);
        }
        // Taken from the spawn position before the spawn tween starts, so it stays fixed for this
        // life.
        myLineX = Mathf.RoundToInt(myTransform.position.x);
        isBoss = myEnemyType == EnemyType.BOSS;
        lastedHittedDamageType = DamageType.NORMAL;
        SetMyHPText();

        CurrentMovementStats = Enemy_Movement_Flow.IDLE;
        myBody.sortingLayerName = Enums.LAYER_ENEMY_SORTING_LAYER_NAME;
        myTransform.localScale = Vector3.one;

        if (myCollider == null)
            myCollider = GetComponent<CircleCollider2D>();

        if(myCollider != null)
            myCollider.enabled = true;


        isAttacking = false;
        bossStartMove = false;
        targetTower = null;

        if(isBoss)
        {
            bossShooter = myTransform.FindChild("BossShooter").GetComponent<BossShooter>();
            bossShooter.Init(this);
            bossStartMove = true;
        }

        // Starting at zero makes a fresh enemy wait one full attack interval before it can attack.
        currentAttackCooltime = 0;


        // Particles are looked up once and kept across reuse; isBoss is already set above, so the
        // lookup matches this type.
        if(myDeadParticle == null)
            myDeadParticle = getDeadParticle();

        if (myAttackParticle == null)
            myAttackParticle = getAttackParticle();


        AnimatingOnSpawn();
    }

    /// <summary>
    /// Grows the enemy from zero over one second. On completion it starts WALKING, or BOSS for a
    /// boss, only if nothing has changed the state from IDLE in the meantime, such as a freeze.
    /// </summary>
    private void AnimatingOnSpawn()
    {
        isAnimating = true;
        myTransform.localScale = Vector3.zero;

        myTransform.DOScale(Vector3.one, 1).SetEase(Ease.OutBack).OnComplete(() =>
        {
            isAnimating = false;
            if (CurrentMovementStats == Enemy_Movement_Flow.IDLE)
                CurrentMovementStats = isBoss ? Enemy_Movement_Flow.BOSS : Enemy_Movement_Flow.WALKING;
        });
    }

    /// <summary>
    /// this is Damage Take type edited By Type
    /// </summary>
    /// <param name="type"></param>
    private void TakeHitByType(Missile type)
    {
        float currentDamage = type.damage;

        
        

        if (type.myType != BulletType.LIGHTNING)
        {
            base.TakeDamage(currentDamage);
        }

        switch (type.myType)
        {
            case BulletType.SUICIDE:
                lastedHittedDamageType = DamageType.SUICIDE;
                if (!isBoss)
                { Die(); }
                break;
            case BulletType.FREEZING:
                lastedHittedDamageType = DamageType.ICE;
                // skillValue is taken as the freeze duration in seconds.
                freezeTimeMax = type.skillValue;

                if (!isBoss)
                    SetFreeze(true);

                break;
            case BulletType.NUCKBACK:
                lastedHittedDamageType = DamageType.NUCKBACK;
                nuckBackValue = type.skillValue;
                if (!isBoss && !isFreezing)
                {
                    // Passing isAnimating completes a running spawn tween first, so the scale
                    // lands at one before the push starts.
                    myTransform.DOKill(isAnimating);
                    // Enemies walk toward negative y, so adding nuckBackValue pushes them back up
                    // at 10 units per second.
                    myTransform.DOMoveY(myTransform.position.y + nuckBackValue, 10).SetSpeedBased().SetEase(Ease.OutSine);
                }
                break;
            default:
                lastedHittedDamageType = DamageType.NORMAL;
                break;
        }

        OnHitDuration(currentDamage);
         
    }

    /// <summary>
    /// Skill Freezing
    /// </summary>
    /// <param name="time"></param>
    public void InstanceFreeze(float time)
    {
        if (myEnemyType == EnemyType.BOSS)
            return;

        lastedHittedDamageType = DamageType.ICE;
        freezeTimeMax = time;
        SetFreeze(true);
    }
    /// <summary>
    /// Skill NuckBack
    /// </summary>
    /// <param name="offset"></param>
    public void InstanceNuckBack(float offset)
    {
        // Like missile knockback, but slower (7 units per second) and without damage or hit
        // effects.
        if (isBoss || isFreezing)
            return;
        
           lastedHittedDamageType = DamageType.NUCKBACK;
            myTransform.DOKill(isAnimating);
            myTransform.DOMoveY(myTransform.position.y + offset, 7).SetSpeedBased().SetEase(Ease.OutSine);
    }

    /// <summary>
    /// Skill Damage
    /// </summary>
    /// <param name="damage"></param>
    public void InstanceDamage(float damage)
    {
        base.TakeDamage(damage);
        SetMyHPText();
    }


    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);
        OnHitDuration(damage);
    }

    /// <summary>
    /// Spawns a coin first. Non-bosses pay GoldCost in gold at once. A boss drops its collider,
    /// stops patrolling and shakes for one second; only then does it pay out and despawn.
    /// </summary>
    public override void Die()
    {
        StageManager.Instance.SpawnMobCoin(myTransform.position);

        if (isBoss)
        {
            myBody.DOKill();
            myCollider.enabled = false;
            bossStartMove = false;
            myBody.transform.DOShakePosition(1, 0.3f, 20, 90).OnComplete(()=> {


                if (DataManager.Instance.HasClear())
                {
                    // Example: stage index 3 gives 300 gold.
                    int _plusGold =DataManager.CurrentStageLevelIndex * 100;
                    DataManager.GOLD += _plusGold;
                    DataManager.Instance.GetOnStageGold += _plusGold;
                    UIManager.Instance.SetDiaImage = false;
                }
                else
                { 
                    // Before the stage is cleared, a boss pays GoldCost as diamonds instead of
                    // gold.
                    DataManager.DIAMOND += (GoldCost);
                    UIManager.Instance.SetDiaImage = true;
                }


                if (isBoss)
                {
                    UIManager.Instance.SetIngameDiaText();
                }
                else
                { UIManager.Instance.SetIngameGoldText(); }

                SpawnDeadParticle();

                base.Die();
            });
        }
        else
        {

            DataManager.GOLD += GoldCost;
            DataManager.Instance.GetOnStageGold += GoldCost;
            if (isBoss)
            { UIManager.Instance.SetIngameDiaText(); }
            else
            { UIManager.Instance.SetIngameGoldText(); }



            SpawnDeadParticle();

            base.Die();
        }
    }

    /// <summary>
    /// spawn particle which user wants or not
    /// </summary>
    /// <param name="spawnParticle"></param>
    public void InstanceDie(bool spawnParticle)
    {
        // Despawns without coin, gold or sound, for removal outside combat.
        if(spawnParticle)
        SpawnDeadParticle();

        base.Die();
    }

    /// <summary>
    /// Bosses get no attack particle; each special type maps to its own ParticleManager prefab.
    /// </summary>
    private Transform getAttackParticle()
    {


        Transform _trans = null;

        if (isBoss)
        {
            _trans = null;
           
        }
        else
        {
            switch (MonsterSpecialType)
            {
                case Monster_Special_Type.NORMAL:
                    _trans = ParticleManager.Instance.AttackParticle_Normal;
                    break;
                case Monster_Special_Type.ATTACKSPD:
                    _trans = ParticleManager.Instance.AttackParticle_AttackSpd;
                    break;
                case Monster_Special_Type.SPEED:
                    _trans = ParticleManager.Instance.AttackParticle_Speed;
                    break;
                case Monster_Special_Type.HP:
                    _trans = ParticleManager.Instance.AttackParticle_HP;
                    break;
                case Monster_Special_Type.DAMAGE:
                    _trans = ParticleManager.Instance.AttackParticle_Damage;
                    break;
            }
        }

        return _trans;
    }


    private Transform getDeadParticle()
    {

        Transform _trans = null;

        if (isBoss)
        {
            _trans =  ParticleManager.Instance.BossDeadParticle;
         
        }
        else
        {
            switch (MonsterSpecialType)
            {
                case Monster_Special_Type.NORMAL:
                    _trans =  ParticleManager.Instance.DeadParticle_Normal;
                    break;
                case Monster_Special_Type.ATTACKSPD:
                    _trans = ParticleManager.Instance.DeadParticle_AttackSpd;
                    break;
                case Monster_Special_Type.SPEED:
                    _trans = ParticleManager.Instance.DeadParticle_Speed;
                    break;
                case Monster_Special_Type.HP:
                    _trans = ParticleManager.Instance.DeadParticle_HP;
                    break;
                case Monster_Special_Type.DAMAGE:
                    _trans = ParticleManager.Instance.DeadParticle_Damage;
                    break;
            }
        }

        return _trans;
    }

    /// <summary>
    /// Both spawn helpers do nothing while particles are switched off.
    /// </summary>
    private void SpawnAttackParticle()
    {
        if (!ParticleManager.Instance.ParticleisOn)
            return;

        EZ_PoolManager.Spawn(myAttackParticle, myTransform.position, Quaternion.identity);
    }
    private void SpawnDeadParticle()
    {

        if (!ParticleManager.Instance.ParticleisOn)
            return;

        EZ_PoolManager.Spawn(myDeadParticle , myTransform.position, Quaternion.identity);
    }

    /// <summary>
    /// Shared hit feedback. The red flash fades back at color speed 5, except while frozen, so the
    /// cyan tint stays. The hit particle uses hittedPos and lastedHittedDamageType from the last
    /// trigger or SetHittedPosAndType.
    /// </summary>
    private void OnHitDuration( float damage)
    {

        if (!isFreezing)
        {
            myBody.color = Color.red;
            myBody.DOKill();
            myBody.DOColor(defaultColor, 5).SetSpeedBased();
        }

        SoundManager.Instance.OnMonsterHitted();

        StageManager.Instance.SpawnMobDamageText( damage, myTransform.position);

        SetMyHPText();
        ParticleManager.Instance.HittedParticle(hittedPos, ( int)lastedHittedDamageType);
    }

    /// <summary>
    /// Set Monster to Freeze or not 
    /// </summary>
    /// <param name="tru"></param>
    private void SetFreeze(bool tru)
    {
        freezeImage.gameObject.SetActive(tru);
        freezeImage.GetComponent<SpriteRenderer>().sortingOrder = myBody.sortingOrder + 1;
        myBody.color = tru ? Color.cyan : Color.white;
        isFreezing = tru;
        CurrentMovementStats = tru ? Enemy_Movement_Flow.FREEZING : Enemy_Movement_Flow.WALKING;

        if (tru)
        {
            // Resetting the timer makes a new freeze during an existing one restart the full
            // duration.
            currentFreezeTime = 0;
            SoundManager.Instance.OnFreeze();
        }
        else
        {
            ParticleManager.Instance.SpawnBreakingIce(myTransform.position, myBody.sortingOrder + 1);
        }
    }

    /// <summary>
    ///////// move walking Enemy
    /// </summary>
    void FixedUpdate()
    {

        if (!GameManager.GameStarted)
            return;


        if (isAttacking)
            return;

        // Lower enemies draw in front. Example: y = 3.45 in column 2 gives -34 - 2 = -36.
        myBody.sortingOrder = -(int)(myTransform.position.y * 10) - myLineX;


        if (isAlive)
        {
            /// ATTACK COOLDOWN COUNTER
            attackAble = currentAttackCooltime >= currentAttackSpeed ? true : false;

            if (!attackAble)
                currentAttackCooltime += Time.deltaTime;
            else
            {
                if (isBoss)
                {
                    // C#'s % keeps the sign of x, hence the symmetric check. Example: x = 2.15
                    // leaves 0.15 and fires; x = 2.5 waits.
                    var remainderOfX =  myTransform.position.x % 1;
                    if (remainderOfX <= attackGridOffset && remainderOfX >= -attackGridOffset)
                    {
                        BossAttack();
                        currentAttackCooltime = 0;
                        attackAble = false;
                    }
                }
            }

                if (isBoss)
                {
                    if (bossStartMove)
                    {
                        // Counts seconds to MAXSpawnCooltime, then spawns minions and restarts the
                        // count.
                        if (currentSpawnCooltime <= MAXSpawnCooltime)
                            currentSpawnCooltime += Time.deltaTime;
                        else
                        {
                            BossSpawn();
                            currentSpawnCooltime = 0;
                        }

                        if (taggedLeft)
                        {
                            myTransform.Translate(myTransform.right * bossMoveSpeed * Time.deltaTime, Space.World);

                            // The boss patrols between x = 0 and GridXMax - 1, reversing direction
                            // at each edge.
                            if(myTransform.position.x >= StageManager.Instance.GridXMax -1)
                            {
                                taggedLeft = false;
                            }
                        }
                        else
                        {
                            myTransform.Translate(-myTransform.right * bossMoveSpeed * Time.deltaTime, Space.World);

                            if (myTransform.position.x <= 0)
                            {
                                taggedLeft = true;
                            }
                        }
                    }
                }
                else
                {
                    // After its tower is destroyed, a regular enemy resumes walking instead of
                    // staying in ATTACKING.
                    if (targetTower != null)
                    { if (!targetTower.isAlive)
                        { CurrentMovementStats = Enemy_Movement_Flow.WALKING; }
                    }
                }



            bool boss_not_animate = isBoss ? isAnimating : true;

            if (CurrentMovementStats == Enemy_Movement_Flow.WALKING && boss_not_animate)
            {
                // Walks toward negative y at currentSpeed units per second.
                myTransform.Translate(-myTransform.up * currentSpeed * Time.deltaTime, Space.World);
            }
            else if (CurrentMovementStats == Enemy_Movement_Flow.FREEZING)
            {
                if (currentFreezeTime < freezeTimeMax)
                { currentFreezeTime += Time.deltaTime; }
                else
                { SetFreeze(false); }
            }
            else if (CurrentMovementStats == Enemy_Movement_Flow.BLACKHOLE)
            {
               //For blackhole
                myTransform.position = Vector2.Lerp(myTransform.position, colledBlackholeObj.transform.position, Time.deltaTime * 7);


            }
        }
    }

    private void BossAttack()
    {
        myAni.Play(attackAniName);

        bossShooter.Shoot();
    }

    private void BossSpawn()
    {
        bossShooter.RandomSpawn();
    }
    /// <summary>
    /// The end line starts the castle hit. A missile records its hit position, gets its own
    /// OnHittedEnemy call and then applies its damage and effect.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D coll)
    {

        if (!GameManager.GameStarted)
            return;
        if (!isAlive)
            return;
        if (isAttacking)
            return;

        int collider_layer = coll.gameObject.layer;

        if (collider_layer.Equals(Enums.LAYER_ENDLINE))
            SetCastleHitMode();
        else if (collider_layer.Equals(Enums.LAYER_PLAYERMISSILE))
        {
            Missile bullet = coll.GetComponent<Missile>();

            hittedPos = bullet.gameObject.transform.position;

            bullet.OnHittedEnemy(this);

            TakeHitByType(bullet);

        }
    }

 
    /// <summary>
    /// Runs every physics step while overlapping. Tower contact holds the enemy in ATTACKING, and
    /// it swings whenever FixedUpdate has marked the cooldown done; frozen or pulled enemies don't
    /// attack.
    /// </summary>
    private void OnTriggerStay2D(Collider2D coll)
    {


        if (!GameManager.GameStarted)
            return;
        if (!isAlive)
            return;
        if (isAttacking)
            return;

        int collider_layer = coll.gameObject.layer;

        if (collider_layer.Equals(Enums.LAYER_PLAYERTOWER))
        {
            if (CurrentMovementStats == Enemy_Movement_Flow.BLACKHOLE || isFreezing)
                return;

            CurrentMovementStats = Enemy_Movement_Flow.ATTACKING;
            if (attackAble)
            {
                PlayerTower Tower = coll.GetComponent<PlayerTower>();
                DoAttackAnimation(Tower);
            }
        }
        else if(collider_layer.Equals(Enums.LAYER_BLACKHOLE))
        {
            if (isBoss)
                return;

            // Only the first blackhole captures an enemy; its release event frees it.
            if (colledBlackholeObj != null)
                return;

            CurrentMovementStats = Enemy_Movement_Flow.BLACKHOLE;

            colledBlackholeObj = coll.gameObject.GetComponent<Blackhole>();

            colledBlackholeObj.OnBlackholeRealease += OnBlackholeRealease;

        }

    }

    [HideInInspector]
    public Blackhole colledBlackholeObj;

    /// <summary>
    /// Frees a living enemy from the pull. Dead ones are unhooked in OnDespawned instead.
    /// </summary>
    private void OnBlackholeRealease()
    {
        if (isAlive)
        {
            CurrentMovementStats = Enemy_Movement_Flow.WALKING;
            colledBlackholeObj = null;
        }
    }

    /// <summary>
    /// Restarts the cooldown, damages the tower at once, then shrinks back from 1.5× over half a
    /// second. It returns to WALKING, and continued overlap sets ATTACKING again on the next stay.
    /// </summary>
    private void DoAttackAnimation(PlayerTower tower)
    {
            attackAble = false;
            currentAttackCooltime = 0;
            targetTower = tower;
            myTransform.localScale = Vector3.one * 1.5f;

            tower.TakeHit(default_TowerDamage);
            myTransform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutSine).OnComplete(() =>
            {
                myTransform.localScale = Vector3.one;
                CurrentMovementStats = Enemy_Movement_Flow.WALKING;
            });
    }

    /// <summary>
    /// Blocks all updates and triggers, grows for half a second, deals currentDamage to the player,
    /// then despawns without Die, so no reward is paid.
    /// </summary>
    private void SetCastleHitMode()
    {
        isAttacking = true;
        myTransform.DOScale(Vector3.one * 1.5f, 0.5f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            StageManager.Instance.OnPlayerHitted(currentDamage);
            SpawnAttackParticle();
            EZ_Pooling.EZ_PoolManager.Despawn(myTransform);
        });
    }

    /// <summary>
    /// SET MY HP PROGRESSBAR
    /// </summary>
    private void SetMyHPText()
    {

        // Full health gives width 0 and zero health gives 4.26. Example: 30 of 40 health gives
        // 4.26 × 0.25 ≈ 1.07.
        var _maxWidth = 4.26f;
        float _currentHealth = health;
        float _maxHealth = startingHealth;

        if (isBoss)
            UIManager.Instance.SetBossHP(_currentHealth, _maxHealth);
        else
        {
            var _convertWidth = _maxWidth *(1- (_currentHealth / _maxHealth));
            HPProgressBar.transform.localScale = new Vector3( _convertWidth ,HPProgressBar.transform.localScale.y, 1);
        }
    }

    //////////////////////
    /// returns gameobject position
    /// ////////////////////
    public Vector2 ReturnMyVector()
    {
        // The conversion to Vector2 drops z.
        return myTransform.position;
    }

    public Vector3 ReturnMyVector3()
    {
        return myTransform.position;
    }

    /// <summary>
    /// Lets skills set what OnHitDuration reads for the hit particle before calling TakeDamage.
    /// </summary>
    public void SetHittedPosAndType(DamageType type, Vector2 hitPos)
    {
        lastedHittedDamageType = type;
        hittedPos = hitPos;
    }

}

/*
 * Runs one tower placed on a grid cell, using its life value as both health and timer. Init copies
 * the deck stats, resets pooled state and builds the fire angles. FixedUpdate then drains life,
 * fires whenever the cooldown fills, and plays the despawn animation when life runs out; hits
 * subtract from the same value. Buff tower types poll TowerSpawnManager.currentSpawnedTower and
 * set speed or damage flags on nearby towers, which the cooldown, DefaultShoot and CloseAttack
 * read. OnSpawned and OnDespawned start and stop the coroutines and set or clear the matching
 * GameManager flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using EZ_Pooling;

public class PlayerTower : MonoBehaviour
{
	[HideInInspector]
    public Transform myTransform;    
    /// <summary>
    /// Width of the hp bar at zero life. SetMyHPProgressBar scales it by the fraction of life
    /// already lost, so the bar grows as the tower wears out.
    /// </summary>
    private float maxWidth = 4.26f;
    public Transform hpBarProgress;
    /// <summary>
    /// Seconds between shots. Init overwrites it with the AttackSpeed stat.
    /// </summary>
    private float MaxCoolTime = 0.1f;
    private float Damage = 1f;
    private float BulletSpeed = 25f;
    private float LifeTimeMax = 5f;

    /// <summary>
    /// Created once in Awake and reused, so StartCoroutine and StopCoroutine always act on the same
    /// enumerator across pool reuse.
    /// </summary>
    IEnumerator hpCoroutine;
    private float currentCoolTime;
    private float skillValue;
    private float currentLifeTime;
    public TowerType myTowerType;
    public Missile myMissile;
    private SpriteRenderer myBody;
    private SpriteRenderer myTurretHead;
    private Player_Grid myParentGrid;
    /// <summary>
    /// Fire rotations built once in Init for THREE, SPRINKLER and PLUS towers, so ShootMissile does
    /// not rebuild them on every shot.
    /// </summary>
    private Quaternion[] CashingRot;
    private Enemy targetEnemy;
    private Transform TurretHead;
    /// <summary>
    /// Recoil distance. The turret head is pushed down by this much on each shot and eased back in
    /// FixedUpdate.
    /// </summary>
    private float turretHeadYOffset = 0.15f;

    [HideInInspector]
    public LineRenderer lineRender;
    public AnimationCurve ac;
    
    private int ShootCount;

    /// <summary>
    /// While true, FixedUpdate returns at once, so the tower neither loses life nor fires during
    /// the spawn and despawn tweens.
    /// </summary>
    private bool isAnimating;
    private float aniDurationTime = 0.75f;
    private float aniDurationOnDespawn = 0.35f;

    IEnumerator spawnAnimation;
    IEnumerator checkBuffCoroutine;

    /// <summary>
    /// Set for SUICIDE missiles: the tower fires once and then despawns.
    /// </summary>
    private bool oneShotTower;

    /// <summary>
    /// Towers whose flag this buff tower set. Kept so the flags can be cleared when this tower
    /// despawns.
    /// </summary>
    private List<PlayerTower> buffedTower = new List<PlayerTower>();

    public bool isAlive;

    /// <summary>
    /// Set by a nearby speed buff tower. It doubles the rate at which currentCoolTime fills.
    /// </summary>
    private bool attachedDoubleSpeed;

    /// <summary>
    /// Set by a nearby damage buff tower. It doubles damage in DefaultShoot and CloseAttack.
    /// </summary>
    private bool attachedDoubleDamage;

    void Update()
    {
        if (isAlive) {
            // Sorting follows the y position, truncated to an int. For example, y = 3.7 gives
            // order 3 to the body and 4 to the head, so the head always draws over its own body.
            myBody.sortingOrder = (int)myTransform.position.y;
            myTurretHead.sortingOrder = (int)myTransform.position.y + 1;
        }
    }

    private void Awake()
    {
        if (myTransform == null)
        {
            myTransform = GetComponent<Transform>();
        }

        if (myBody == null)
        {
            myBody = myTransform.FindChild("Body").GetComponent<SpriteRenderer>();
        }

        if (TurretHead == null)
        {
            TurretHead = myTransform.FindChild("TurretHead");
        }
        myTurretHead = TurretHead.GetComponent<SpriteRenderer>();

        hpCoroutine = SetMyHPProgressBar();
    }

    /// <summary>
    /// Must run on every spawn before the tower acts, because pooled instances keep values from
    /// their last use. Fields not reset here carry over.
    /// </summary>
    public void Init(Player_Grid parentGrid, PlayerDeckStats datas)
    {        
        Damage = datas.currentStats.Damage;
        LifeTimeMax = datas.currentStats.LifeTime;
        MaxCoolTime = datas.currentStats.AttackSpeed;
        skillValue = datas.currentStats.SkillDamage;
        // The despawn tween scales the tower to zero, so scale has to be restored before reuse.
        this.myTransform.localScale = Vector3.one;
        this.myParentGrid = parentGrid;
        // Starting the cooldown full makes the first shot fire on the first tick that passes the
        // FixedUpdate checks.
        this.currentCoolTime = this.MaxCoolTime;
        this.currentLifeTime = this.LifeTimeMax;
        this.isAlive = true;
        myTurretHead.color = Color.white;
        myBody.color = Color.white;

        oneShotTower = myMissile.myType == BulletType.SUICIDE;

        attachedDoubleSpeed = false;
        attachedDoubleDamage = false;

        // THREE spreads shots 10° apart around straight ahead. ShootCount / 2.5f = 1.2, which
        // rounds to 1, so start = -10 and the angles are -10, 0 and 10.
        if (myTowerType == TowerType.THREE)
        {
            float dis = 10.0f;
            ShootCount = 3;
            this.CashingRot = new Quaternion[ShootCount];
            float start = -dis * Mathf.RoundToInt(ShootCount / 2.5f);

            for (int i = 0; i < this.CashingRot.Length; i++)
            {
                float z = start + i * dis;
                this.CashingRot[i] = Quaternion.Euler(0, 0, z);
            }
        }
        else if (myTowerType == TowerType.SPRINKLER)
        {
            // Twelve angles 30° apart cover the full circle, from 0 to 330.
            ShootCount = 12;
            this.CashingRot = new Quaternion[ShootCount];

            for (int i = 0; i < this.CashingRot.Length; i++)
            {
                float z = 30 * i;
                this.CashingRot[i] = Quaternion.Euler(0, 0, z);
            }
        }
        else if (myTowerType == TowerType.PLUS)
        {
            // Four shots at 0, 90, 180 and 270 degrees.
            ShootCount = 4;
            this.CashingRot = new Quaternion[ShootCount];

            for (int i = 0; i < this.CashingRot.Length; i++)
            {
                float z = 90 * i;
                this.CashingRot[i] = Quaternion.Euler(0, 0, z);
            }
        }

        // Only prefabs that carry a LineRenderer get one assigned.
        if (GetComponent<LineRenderer>() != null)
        {
            lineRender = GetComponent<LineRenderer>();
        }

        AnimatingOnSpawn();
    }

    /// <summary>
    /// Plays the same particle as despawn, then spins the turret from 180° back to 0° with a bounce
    /// over 0.75 s. isAnimating stays true until the tween finishes.
    /// </summary>
    private void AnimatingOnSpawn()
    {
        ParticleManager.Instance.OnTowerDead(myTransform.position);
        isAnimating = true;

        TurretHead.rotation = Quaternion.Euler(0, 0, 180);
        TurretHead.DORotateQuaternion(Quaternion.Euler(0, 0, 0), aniDurationTime).SetEase(Ease.OutBounce).OnComplete(() =>
        {
            this.isAnimating = false;
        });
    }

    /// <summary>
    /// Clearing isAlive stops Update from restoring the sorting order, so the negative orders keep
    /// the dying tower behind others. Two chained 0.35 s tweens run, a turret spin and then a
    /// shrink to zero. Only after both does the parent cell become free and the object return to
    /// the pool.
    /// </summary>
    private void AnimatingOnDespawn()
    {
        SoundManager.Instance.OnTowerDeSpawned();
        isAnimating = true;
        isAlive = false;
        myBody.sortingOrder = -10;
        myTurretHead.sortingOrder = -9;
        ParticleManager.Instance.OnTowerDead(myTransform.position);
        TurretHead.rotation = Quaternion.Euler(0, 0, 0);

        TurretHead.DORotateQuaternion(Quaternion.Euler(0, 0, 180), aniDurationOnDespawn).SetEase(Ease.Linear).OnComplete(() =>
        {
            this.myTransform.DOScale(Vector3.zero, aniDurationOnDespawn).SetEase(Ease.InBack).OnComplete(() =>
            {
                this.isAnimating = false;
                this.myParentGrid.SetNoneEquipTower();
                EZ_PoolManager.Despawn(myTransform);
            });
        });
    }

    /// <summary>
    /// Every 0.1 s, flags each listed tower inside a square of half-width 2.6 around this tower.
    /// For a tower at (2,3), x must be in [-0.6, 4.6] and y in [0.4, 5.6]. The bounds are read
    /// once, so they follow the position at the time the coroutine started. A tower already
    /// flagged, by this or another buff tower, is skipped, so each tower enters buffedTower at most
    /// once. Leaving the range does not remove a flag.
    /// </summary>
    IEnumerator CheckBuff(bool isSpeed)
    {
        float rangeOffset = 1f * 2.6f;

        WaitForSeconds delay = new WaitForSeconds(0.1f);

        float minX = myTransform.position.x - rangeOffset;
        float maxX = myTransform.position.x + rangeOffset;
        float maxY = myTransform.position.y+ rangeOffset; ;
        float minY = myTransform.position.y - rangeOffset;

        while (true)
        {
            foreach (var item in TowerSpawnManager.currentSpawnedTower)
            {
                bool isInRanageX = (item.myTransform.position.x >= minX) && (item.myTransform.position.x <= maxX);
                bool isInRanageY = (item.myTransform.position.y >= minY) && (item.myTransform.position.y <= maxY);

                if (isInRanageX && isInRanageY)
                {
                    if (isSpeed)
                    {
                        if (!item.attachedDoubleSpeed)
                        {
                            this.buffedTower.Add(item);
                            item.attachedDoubleSpeed = true;
                        }
                    }
                    else
                    {
                        if (!item.attachedDoubleDamage)
                        {
                            this.buffedTower.Add(item);
                            item.attachedDoubleDamage = true;
                        }
                    }
                }
            }
            yield return delay;
        }
    }

    /// <summary>
    /// Only towers still alive are unflagged here. Dead ones already cleared both flags in their
    /// own OnDespawned, unless they were buff towers.
    /// </summary>
    private void OnRealeaseBuffTower(bool isSpeed)
    {
        Debug.Log("called");
        for (int i = 0; i < this.buffedTower.Count; i++)
        {
            if (this.buffedTower[i].isAlive)
            {
                Debug.Log("called");
                if (isSpeed)
                {
                    this.buffedTower[i].attachedDoubleSpeed = false;
                }
                else
                {
                    this.buffedTower[i].attachedDoubleDamage = false;
                }
            }
        }
        this.buffedTower.Clear();
    }

    public void SetDelayDespawn()
    {
        AnimatingOnDespawn();
    }

    /// <summary>
    /// The GameManager flags are what Player_Deck checks to block placing a second buff tower of
    /// the same kind while this one is up.
    /// </summary>
    private void OnSpawned()
    {
        if (myTowerType == TowerType.BUFF_ATTACKSPD)
        {
            GameManager.SpeedTowerEnable = true;
            checkBuffCoroutine = CheckBuff(true);
            StartCoroutine(checkBuffCoroutine);
            SoundManager.Instance.OnSpeedTowerSpawned();
        }
        else if (myTowerType == TowerType.BUFF_DAMAGE)
        {
            GameManager.DamageTowerEnable = true;
            checkBuffCoroutine = CheckBuff(false);
            StartCoroutine(checkBuffCoroutine);
            SoundManager.Instance.OnDamageTowerSpawned();
        }
        else
        {
            SoundManager.Instance.OnTowerSpawned();
        }

        StartCoroutine(hpCoroutine);
    }

	/// <summary>
	/// Undoes OnSpawned. It stops the buff scan, releases the buffed towers and drops this tower
	/// from the shared spawned list.
	/// </summary>
	private void OnDespawned()
	{        
		targetEnemy = null;

        if (myTowerType == TowerType.BUFF_ATTACKSPD)
        {
            GameManager.SpeedTowerEnable = false;
            StopCoroutine(checkBuffCoroutine);
            OnRealeaseBuffTower(true);
        }
        else if (myTowerType == TowerType.BUFF_DAMAGE)
        {
            GameManager.DamageTowerEnable = false;
            StopCoroutine(checkBuffCoroutine);
            OnRealeaseBuffTower(false);
        }
        else
        {
            attachedDoubleDamage = false;
            attachedDoubleSpeed = false;
        }

        if (TowerSpawnManager.currentSpawnedTower.Contains(this))
        {
            TowerSpawnManager.currentSpawnedTower.Remove(this);
        }

        // The hp enumerator is only paused, so on the next spawn StartCoroutine resumes its loop.
        StopCoroutine(hpCoroutine);
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime is the fixed step, so life falls by one per second and
    /// the LifeTime stat works as seconds of life.
    /// </summary>
    void FixedUpdate()
	{
        if (!GameManager.GameStarted) return;
		
        if (isAnimating) return;
        
        currentLifeTime -= Time.deltaTime;
        // The life check comes before the WALL return, so walls still expire.
        if (currentLifeTime <= 0)
        {
            AnimatingOnDespawn();
            return;
        }

        if (myTowerType == TowerType.WALL) return;

        // With AttackSpeed 1, an unbuffed tower fires every 1 s and a speed-buffed one every 0.5
        // s.
        currentCoolTime += Time.deltaTime * ((attachedDoubleSpeed) ? 2 : 1);

        if (currentCoolTime >= MaxCoolTime)
        {
            ShootMissile();
        }

        // A one-shot tower has a full cooldown from Init, so it fires on its first active tick and
        // starts despawning in the same tick.
        if (oneShotTower)
        {
            AnimatingOnDespawn();
        }

        if (myTowerType != TowerType.BUFF_ATTACKSPD && myTowerType != TowerType.BUFF_DAMAGE)
        {
            if (TurretHead.localPosition.y != 0)
            {
                // Eases the recoiled turret head back to rest, using the curve sampled at 12 × the
                // step as the lerp factor. PLUS towers are never offset, so they skip this.
                TurretHead.localPosition = Vector2.Lerp(TurretHead.localPosition, Vector2.zero, ac.Evaluate(12 * Time.deltaTime));
            }
        }
    }

    /// <summary>
    /// Hits take away remaining life rather than a separate health value. Life is clamped at zero,
    /// and the next FixedUpdate tick then despawns the tower.
    /// </summary>
    public void TakeHit(float Damage)
    {
        DurationOnHitted();
        
        currentLifeTime -= Damage;
        if (currentLifeTime < 0)
        {
            currentLifeTime = 0;
        }
    }

    /// <summary>
    /// DOKill cancels any fade still running, so repeated hits restart from full red. SetSpeedBased
    /// makes 5 a fade speed rather than a duration.
    /// </summary>
    private void DurationOnHitted()
    {
        StageManager.Instance.SpawnPlayerTowerDamageText(myTransform.position);

        myBody.color = Color.red;
        myTurretHead.color = Color.red;
        myBody.DOKill();
        myTurretHead.DOKill();
        myBody.DOColor(Color.white, 5).SetSpeedBased();
        myTurretHead.DOColor(Color.white, 5).SetSpeedBased();
    }

    IEnumerator SetMyHPProgressBar()
    {
        WaitForSeconds delay = new WaitForSeconds(0.1f);

        while (true)
        {
            // Full life gives 0 and zero life gives 4.26. With LifeTimeMax 5 and 2.5 left, the
            // width is 2.13.
            float currentlyLeftOf_HP = maxWidth * (1 - (currentLifeTime / LifeTimeMax));

            hpBarProgress.transform.localScale = new Vector3(currentlyLeftOf_HP,
                                                             hpBarProgress.transform.localScale.y, 1);

            yield return delay;
        }
    }

	public void ShootMissile()
	{        
        // Buff towers get no projectile effect or recoil, but the cooldown still resets and their
        // own particle plays below.
        if (myTowerType != TowerType.BUFF_ATTACKSPD && myTowerType != TowerType.BUFF_DAMAGE)
        {
            StageManager.Instance.SpawnProjectile(myTransform.position);
            if (myTowerType != TowerType.PLUS)
            {
                TurretHead.localPosition = new Vector2(0, -turretHeadYOffset);
            }
        }

        currentCoolTime = 0;

        if (myTowerType == TowerType.LINE)
        {
            DefaultShoot(Quaternion.identity);
        }
        else if (myTowerType == TowerType.THREE)
        {
            for (int i = 0; i < ShootCount; i++)
            {
                DefaultShoot(CashingRot[i]);
            }
        }
        else if (myTowerType == TowerType.GUIDE)
        {
            // GUIDE keeps its target until that enemy is gone or dead, then picks again from the
            // enemy list.
            if ((targetEnemy == null) || (targetEnemy != null && targetEnemy.isAlive == false))
            {
                TargetingEnemy(StageManager.enemyList);
            }

            SetTurretLooking();
            DefaultShoot(TurretHead.localRotation);
        }
        else if (myTowerType == TowerType.SPRINKLER)
        {
            // Sprinkler shots leave 0.05 s apart, the last about 0.55 s after the first. With a
            // shorter cooldown, bursts overlap.
            StartCoroutine(ShootSplinker(CashingRot));
        }
        else if (myTowerType == TowerType.PLUS)
        {
            for (int i = 0; i < ShootCount; i++)
            {
                DefaultShoot(CashingRot[i]);
            }
        }
        else if (myTowerType == TowerType.BACK)
        {
            DefaultShoot(Quaternion.Euler(0, 0, 180));
        }
        else if (myTowerType == TowerType.CLOSE_3X3)
        {
            CloseAttack(0);
        }
        else if (myTowerType == TowerType.CLOSE_1X10)
        {
            CloseAttack(1);
        }
        else if (myTowerType == TowerType.CLOSE_10X1)
        {
            CloseAttack(2);
        }
        else if (myTowerType == TowerType.BUFF_ATTACKSPD)
        {
            ParticleManager.Instance.OnBuffSpeedAttack(myTransform.position);
        }
        else if (myTowerType == TowerType.BUFF_DAMAGE)
        {
            ParticleManager.Instance.OnBuffDmgAttack(myTransform.position);
        }
    }

    /// <summary>
    /// Damage is doubled by the damage buff, and the area depends on index. Case 0 hits enemies
    /// with x strictly within ±1.5 and y strictly between the tower's y and y + 3, so only above
    /// the tower. A tower at (2,1) hits x in (0.5, 3.5) and y in (1, 4). Case 1 hits any enemy with
    /// x within ±0.4, and case 2 any with y within ±0.7. Other indices do nothing.
    /// </summary>
    public void CloseAttack(int index)
    {
        float _DamageResult = (attachedDoubleDamage) ? (Damage * 2) : (Damage);

        float _myPosX = myTransform.position.x;
        float _myPosY = myTransform.position.y;

        switch (index)
        {
            // 3x3
            case 0:
                for (int i = 0; i < StageManager.enemyList.Count; i++)
                {
                    float _eX = (StageManager.enemyList[i].myTransform.position.x);
                    float _eY = (StageManager.enemyList[i].myTransform.position.y);

                    bool inRange = (_eX < _myPosX + 1.5f) && (_eX > _myPosX - 1.5f) &&
                                   (_eY > _myPosY) && (_eY < _myPosY + 3);

                    if (inRange)
                    {
                        StageManager.enemyList[i].TakeDamage(_DamageResult);
                    }
                }

                ParticleManager.Instance.OnHammerAttack(_myPosX, _myPosY + 1);

                break;
            // 세로 전체
            case 1:
                for (int i = 0; i < StageManager.enemyList.Count; i++)
                {
                    float _eX = (StageManager.enemyList[i].myTransform.position.x);

                    bool inRange = (_eX <= _myPosX + 0.4f) && (_eX >= _myPosX - 0.4f);

                    if (inRange)
                    {
                        StageManager.enemyList[i].TakeDamage(_DamageResult);
                    }
                }

                ParticleManager.Instance.OnHeightKillerAttack(_myPosX);

                break;
            // 가로 전체
            case 2:
                for (int i = 0; i < StageManager.enemyList.Count; i++)
                {
                    float _eY = (StageManager.enemyList[i].myTransform.position.y);

                    bool inRange = (_eY <= _myPosY + 0.7f) && (_eY >= _myPosY - 0.7f);

                    if (inRange)
                    {
                        StageManager.enemyList[i].TakeDamage(_DamageResult);
                    }
                }

                ParticleManager.Instance.OnWidthKillerAttack(_myPosY);

                break;
            default:
                break;
        }
    }
    
    /// <summary>
    /// Chooses the Missile launch method by this tower's missile type. The laser is told whether
    /// the tower is PLUS, and the lightning bullet receives this tower.
    /// </summary>
    private void DefaultShoot(Quaternion ShootRot)
    {        
        float _DamageResult = (attachedDoubleDamage) ? (Damage * 2) : (Damage);

        if (myMissile.myType == BulletType.LIGHTNING)
        {
            returnMissile(ShootRot).ShootLightningBullet(this, _DamageResult, BulletSpeed, skillValue);
        }
        else if (myMissile.myType == BulletType.LASER_DOT)
        {
            returnMissile(ShootRot).ShootLaser(_DamageResult, myTowerType == TowerType.PLUS);
        }
        else
        {
            returnMissile(ShootRot).ShootDefault(_DamageResult, BulletSpeed, skillValue) ;
        }
    }

    IEnumerator ShootSplinker(Quaternion[] rots)
    {
        int i = 0;
        while (i < rots.Length)
        {
            DefaultShoot(rots[i]);            
            yield return new WaitForSeconds(0.05f);
            i++;
        }
    }

    private Missile returnMissile(Quaternion ShootRot)
    {
        // Spawns a pooled copy of the missile prefab at the tower's position, facing ShootRot.
        return EZ_PoolManager.Spawn(this.myMissile.transform, myTransform.position, ShootRot).GetComponent<Missile>();
    }

    /// <summary>
    /// Sorts StageManager.enemyList in place by ascending y, which reorders it for every other
    /// reader, and targets the lowest enemy. With no enemies, targetEnemy is left as it was.
    /// </summary>
    private void TargetingEnemy(List<Enemy> myList)
    {
        List<Enemy> monsters = StageManager.enemyList;

        if (monsters.Count > 0)
        {
            monsters.Sort(CompareClass);
            targetEnemy = monsters[0];
        }
        else
        {
            return;
        }

    }

    private void SetTurretLooking()
    {
        if (targetEnemy == null) return;

        Vector3 relative = targetEnemy.myTransform.position - myTransform.position;
        // Atan2 measures from +x. Subtracting 90 maps an enemy straight above (90°) to rotation 0,
        // the turret's rest angle. An enemy straight to the right gives -90.
        float tagAngle = Mathf.Atan2(relative.y, relative.x) * Mathf.Rad2Deg;
        TurretHead.rotation = Quaternion.AngleAxis(tagAngle - 90, Vector3.forward);
    }

    /// <summary>
    /// Orders enemies by ascending y position. Equal y values count as ties.
    /// </summary>
    private int CompareClass(Enemy c1, Enemy c2)
    {
        float thisValue = c1.myTransform.position.y;
        float compareValue = c2.myTransform.position.y;

        if (thisValue > compareValue)
        {
            return 1;
        }
        else if (thisValue < compareValue)
        {
            return -1;
        }
        else
            return 0;
    }
}

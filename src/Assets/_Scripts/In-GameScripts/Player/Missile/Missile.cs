/*
 * Player projectile whose behavior is chosen by myType. Spawning caches components and records the
 * start position and a max height; ShootDefault, ShootLightningBullet or ShootLaser then set
 * damage, speed and skillValue. Projectile types move along their up axis in FixedUpdate until
 * they pass the range, hit a bullet wall or are reported by OnHittedEnemy, which dispatches to
 * splash area damage, a chained lightning strike or a plain despawn. Despawning returns the object
 * to EZ_PoolManager, mostly through SetDie's delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EZ_Pooling;

public class Missile : MonoBehaviour
{

    public BulletType myType;

    private SpriteRenderer myBody;

    private Transform myTransform;
    private CircleCollider2D myCollider;
    public float damage;
    [HideInInspector]
    public float skillValue;

    /// <summary>
    /// True while the splash image shows; FixedUpdate stops moving the missile then.
    /// </summary>
    private bool isSplashFlashing;

    //스플래시용 이미지 뷰
    private SpriteRenderer SplashImage;

    //라이트닝 용 라인 렌더러
    private LineRenderer lineRender;

    //라이트닝용 거리체크 리스트
    private List<Enemy> savedEnemyList = new List<Enemy>();

    //투사체나 라이트닝 타입일때만 증가
    private bool shootingProjectile;
    //라이트닝 일때, 사용될 라이트닝 히트 지점
    private Vector3[] savedSkillsPositions;

    //레이저 포인트
    public bool hasMaxY;
    /// <summary>
    /// Spawn position, used as the laser's start point.
    /// </summary>
    private float myX;
    private float myY;
    private bool isFade;
    private float maxY;

    private float speed = 5;
    private Vector2 projectileEndPos;

    /// <summary>
    /// Extra height added to the laser start when isPlus is false.
    /// </summary>
    private float offset = 0.55f;

    //플레이어 미사일 스폰 초기화
    private void OnSpawned()
    {
        //중력 0이나 캐치
        //Missile이 스폰되면서 투사체가 되는 타입 ->body
        shootingProjectile =
        (myType == BulletType.ARROW) ||
            (myType == BulletType.LIGHTNING) ||
            (myType == BulletType.SPLASH) ||
            (myType == BulletType.FREEZING) ||
            (myType == BulletType.NUCKBACK) ||
            (myType == BulletType.SUICIDE);

        // Lookups are cached because pooled instances are spawned many times.
        if (myTransform == null)
        {
            myTransform = GetComponent<Transform>();
        }
        if (myCollider == null)
        {
            myCollider = GetComponent<CircleCollider2D>();
        }
        if (myBody == null)
            myBody = transform.FindChild("MissileBody").GetComponent<SpriteRenderer>();

        // The splash image is hidden at spawn and only shown on a hit.
        if (myType == BulletType.SPLASH)
        {
            if (SplashImage == null)
                SplashImage = transform.FindChild("SplashImage").GetComponent<SpriteRenderer>();
            if (SplashImage.enabled)
                SplashImage.enabled = false;
        }

        myX = myTransform.position.x;
        myY = myTransform.position.y;
        // Range limit, e.g. spawning at y = -3 gives maxY 3.75.
        maxY = myTransform.position.y + Enums.DefaultMissileMaxY;
        isFade = false;
        // Hits disable body and collider, so a reused instance must turn them back on.
        if (!myBody.enabled)
            myBody.enabled = true;
        if (!myCollider.enabled)
        {
            myCollider.enabled = true;
        }
    }

    //외부 호출 코루틴 넣기

    private void SetDie(float time)
    {
        StartCoroutine(DelayDie(time));
    }

    private IEnumerator DelayDie(float delay)
    {
        yield return new WaitForSeconds(delay);
        EZ_PoolManager.Despawn(this.myTransform);
    }

    //화살처럼 날아갈 때 쓰이는 Default 수치
    private void GetDefaultValue(float dmg, float spd, float skillvalue)
    {
        // SUICIDE always flies at speed 1 whatever spd is passed.
        if(myType == BulletType.SUICIDE)
            speed = 1;
        else
            speed = spd;

        damage = dmg;
        skillValue = skillvalue;
    }

    private void FixedUpdate()
    {
        //체크된 미사일 타입(매쉬 미사일이 아니거나 스플래시 이미지 호출 상태 아니면.)
        //디폴트 미사일 이동
        if ((myType == BulletType.SPLASH) && (isSplashFlashing))
            return;

        //만약 투사체로. 그러니까-> 라이트닝이나 스플래시가 아닌 일명 투사체면,
        if (shootingProjectile)
        {
            // Moves speed units per second along the missile's facing, in world space.
            myTransform.Translate(transform.up * speed * Time.deltaTime, Space.World);
            // SUICIDE missiles have no range limit.
            if ((hasMaxY) && (myType != BulletType.SUICIDE))
            {
                //최대 y사거리보다 클 경우
                if ((myTransform.position.y > maxY) && (!isFade))
                {
                    SetDie(0);
                    ParticleManager.Instance.TurretAttachedMaxY(myTransform.position);
                    myCollider.enabled = false;
                    isFade = true;
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.layer.Equals(Enums.LAYER_BULLET_WALL))
        {
            EZ_PoolManager.Despawn(this.myTransform);
        }
    }

    // Missile이 적과 페턴별 닿았다구 전달해줌.
    public void OnHittedEnemy(Enemy enemy)
    {
        // Collider goes off first so one missile resolves only one hit.
        myCollider.enabled = false;
        CallBackByType(enemy);
    }

    //닿은 후 CallBack
    public void CallBackByType(Enemy enemyObj)
    {
        switch (myType)
        {
            case BulletType.SPLASH:
                // Splash shows its area image and deals damage in the same frame.
                StartCoroutine(SplashImageFade());    //해당 이미지를 전체범위로 키운다. 그러고 죽인다.
                CheckMySplashTargetObject();
                break;

            case BulletType.LIGHTNING:
                StartCoroutine(LightningFindAndHit(enemyObj));
                // Lightning hides its body and stops moving while the chain resolves.
                myBody.enabled = false;
                shootingProjectile = false;
                break;

            default:
                SetDie(0);
                break;
        }
    }

    public void ShootDefault(float dmg, float spd, float skillvalue)
    {
        GetDefaultValue(dmg, spd, skillvalue);
    }


    //스플래쉬가 인스펙터에서 지정해준 라디안 내에 있는 몬스터들 도출
    private void CheckMySplashTargetObject()
    {

        // Damages every live enemy within skillValue world units, e.g. skillValue 2 hits an enemy
        // 1.5 away and misses one 2.5 away.
        for (int i = 0; i < StageManager.enemyList.Count; i++)
        {

            if (StageManager.enemyList[i] != null)
            {
                Enemy spasheObj = StageManager.enemyList[i];
                float distance = Vector2.Distance(myTransform.position, spasheObj.myTransform.position);
                if ((distance <= skillValue) && (spasheObj.isAlive))
                {
                    spasheObj.SetHittedPosAndType(DamageType.SPLASH, myTransform.position);
                    spasheObj.TakeDamage(damage);
                }
            }
        }
    }

    private IEnumerator SplashImageFade()
    {
        myCollider.enabled = false;
        isSplashFlashing = true;
        //기존 미사일 비주얼 끄기
        myBody.enabled = false;
        // 스플래시용 이미지를 나타낸다 활성화. 그리고 스케일 늘리기
        SplashImage.enabled = true;
        // Image scale equals the splash radius value and stays visible for 0.7 seconds.
        SplashImage.transform.localScale = new Vector2(skillValue, skillValue);

        SoundManager.Instance.OnSplash();
        yield return new WaitForSeconds(0.7f);

        SetDie(0);
        isSplashFlashing = false;
    }

    /// <summary>
    /// 라이트닝 미사일
    /// </summary>
    public void ShootLightningBullet(PlayerTower myParentTower, float dmg, float spd, float skillvalue)
    {
        // Borrows the firing tower's line renderer to draw the chain.
        lineRender = myParentTower.lineRender;
        lineRender.useWorldSpace = true;

        GetDefaultValue(dmg, spd, skillvalue);
    }


    //라이트닝 타입 미사일의 경우,
    private IEnumerator LightningFindAndHit(Enemy hittedFirstEnemy)
    {
        savedSkillsPositions = null;
        Enemy centerEnemy = hittedFirstEnemy;
        // Chain length is skillValue rounded and clamped to the enemy count, e.g. 3.6 gives 4, or
        // 2 if only two enemies exist.
        int Count = Mathf.RoundToInt(skillValue);

        int enemylistCount = StageManager.enemyList.Count;
        Count = (Count > enemylistCount) ? enemylistCount : Count;

        //적이 없는 경우에는 본인 사망
        if (Count == 0)
        {
            SetDie(0);
            yield break;
        }

        savedSkillsPositions = new Vector3[Count];
        // The first point is always the enemy that was hit.
        savedSkillsPositions[0] = centerEnemy.ReturnMyVector3();
        savedEnemyList.Add(centerEnemy);

        // Each step jumps from the current center to its nearest unchained live enemy and writes
        // that position at index i.
        for (int i = 1; i < Count; i++)
        {
            if ((!savedEnemyList.Contains(centerEnemy)) && (centerEnemy.isAlive))
            {
                savedSkillsPositions[i] = centerEnemy.ReturnMyVector3();
                savedEnemyList.Add(centerEnemy);
            }
            FindAndAddCloseEnemy(i, ref centerEnemy);
        }

        //스킬 전달 ->Damage
        for (int i = 0; i < savedEnemyList.Count; i++)
        {
            // Every chained enemy takes LIGHTNING damage marked at its stored chain point.
            savedEnemyList[i].SetHittedPosAndType(DamageType.LIGHTNING, savedSkillsPositions[i]);
            savedEnemyList[i].TakeDamage(damage);
        }

        // The chain is drawn through Count points for 0.1 seconds, then cleared.
        lineRender.numPositions = Count;
        // Cleared so the next lightning shot starts with an empty chain.
        savedEnemyList.Clear();
        lineRender.SetPositions(savedSkillsPositions);

        yield return new WaitForSeconds(0.1f);
        lineRender.numPositions = 0;
        SetDie(0);
    }

    public void ShootLaser(float damage, bool isPlus)
    {
        //레이저를 쏨
        if (lineRender == null)
        {
            // Uses its own LineRenderer, drawn on the Enemy sorting layer.
            lineRender = GetComponent<LineRenderer>();
            lineRender.sortingLayerName = Enums.LAYER_ENEMY_SORTING_LAYER_NAME;
            lineRender.sortingOrder = 0;
        }

        Ray2D ray = new Ray2D(myTransform.position, myTransform.up);
        // The raycast only sees the Enemy and BossMissile layers.
        LayerMask mask = 1 << LayerMask.NameToLayer("Enemy");
        mask |= 1 << LayerMask.NameToLayer("BossMissile");

        // Collects every hit within 15 units, not just the first.
        RaycastHit2D[] hit = Physics2D.RaycastAll(ray.origin, ray.direction, 15, mask);
        if (hit.Length != 0)
        {
            for (int i = 0; i < hit.Length; i++)
            {
                int layer = hit[i].transform.gameObject.layer;
                if (layer.Equals(Enums.LAYER_ENEMY))
                {
                    Enemy enemy = hit[i].collider.GetComponent<Enemy>();
                    enemy.SetHittedPosAndType(DamageType.LASER, hit[i].point);
                    enemy.TakeDamage(damage);
                    SetDie(0.1f);
                }
                else if (layer.Equals(Enums.LAYER_BOSSMISSLE))
                {
                    var missile = hit[i].collider.GetComponent<BossMissile>();
                    // Boss missiles in the beam are despawned without damage.
                    missile.SetDespawn();
                }
            }
        }
        lineRender.numPositions = 2;
        // With isPlus false the beam starts offset higher, e.g. myY -4 gives -3.45.
        Vector3 basePos = new Vector3(myX, isPlus ? myY : myY + offset, 0);
        lineRender.SetPosition(0, basePos);
        // The beam is always drawn its full 15 units, whatever it hit.
        lineRender.SetPosition(1, ray.GetPoint(15));
        SetDie(0.1f);
    }

    private void FindAndAddCloseEnemy(int index, ref Enemy centerEnemy)
    {
        // If no candidate remains, center stays the same and its position is repeated at this
        // index.
        Enemy closest = GetClosestEnemy(centerEnemy.myTransform, StageManager.enemyList);
        if (closest != null)
        {
            centerEnemy = closest;
            savedEnemyList.Add(centerEnemy);
        }
        savedSkillsPositions[index] = centerEnemy.ReturnMyVector3();
    }

    /// <summary>
    /// Linear scan for the nearest live enemy not yet chained and not the center itself; returns
    /// null when none qualifies.
    /// </summary>
    private Enemy GetClosestEnemy(Transform centerTransform, List<Enemy> enemies)
    {
        Enemy closest = null;
        float closestDistance = Mathf.Infinity;

        foreach (Enemy enemy in enemies)
        {
            if ((!savedEnemyList.Contains(enemy)) && (enemy.isAlive))
            {
                float distance = Vector2.Distance(enemy.ReturnMyVector(), centerTransform.position);
                if ((centerTransform != enemy.myTransform) && (distance < closestDistance))
                {
                    closest = enemy;
                    closestDistance = distance;
                }
            }
        }
        return closest;
    }

}

/*
 * Pooled black hole that scales its body in on spawn, spins every physics step and counts down
 * LifeTime. When time runs out it shrinks away, invokes OnBlackholeRealease, then despawns through
 * EZ_PoolManager, and on despawn it removes itself from SkillManager's spawnedBlackhole list. Init
 * sets the lifetime and drops handlers left from the instance's previous use.
 */
using UnityEngine;
using DG.Tweening;
using EZ_Pooling;
using System;

public class Blackhole : MonoBehaviour
{
    public float LifeTime;
    private SpriteRenderer myBody;

    private bool isDespawning;

    public event Action OnBlackholeRealease;

    private void OnSpawned()
    {
        if (myBody == null)
        {
            myBody = transform.FindChild("Body").GetComponent<SpriteRenderer>();
        }

        isDespawning = false;

        myBody.transform.localScale = Vector2.one * 0.1f;
        myBody.transform.DOScale(Vector2.one, 0.5f).SetEase(Ease.OutBack);
    }

    private void OnDespawned()
    {
        if (SkillManager.Instance.spawnedBlackhole.Contains(this))
        {
            SkillManager.Instance.spawnedBlackhole.Remove(this);
        }
    }

    private void FixedUpdate()
    {
        // Spin continues during the shrink, before the despawning check.
        myBody.transform.Rotate(Vector3.forward * 3, Space.Self);


        // Once SetDead starts the countdown stops, so the shrink and release run only once.
        if (isDespawning)
        {
            return;
        }

        if (LifeTime > 0)
        {
            LifeTime -= Time.deltaTime;
        }
        else
            SetDead();
    }

    public void Init(float lifeTime)
    {
        LifeTime = lifeTime;
        OnBlackholeRealease = null;
    }

    private void SetDead()
    {
        isDespawning = true;
        // Kills the spawn scale tween so it cannot fight the shrink.
        myBody.transform.DOKill();
        myBody.transform.DOScale(Vector2.zero, 0.7f).SetEase(Ease.InBack).OnComplete(() =>
        {
            if (OnBlackholeRealease != null)
            {
                OnBlackholeRealease();
            }
            SetDespawn();
        }
        );
    }

    public void SetDespawn()
    {
        EZ_PoolManager.Despawn(transform);
    }
}

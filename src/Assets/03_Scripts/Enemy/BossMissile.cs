/*
 * Moves a pooled boss missile along its own up direction each physics step and returns it to the
 * pool when it leaves the field or hits a tower.
 */
using UnityEngine;
using EZ_Pooling;

public class BossMissile : MonoBehaviour
{
    public float speed = 4f;
    public float damage = 2f;

    private Transform myTransform;

    void FixedUpdate()
    {
        if (myTransform == null)
        {
            myTransform = GetComponent<Transform>();
        }

        myTransform.Translate(myTransform.up * speed * Time.deltaTime, Space.World);

        Vector3 pos = myTransform.position;
        // The field runs from -1 to the grid's last column index plus one across, and from -1 to
        // the spawn line up.
        if (pos.y < -1 || pos.y > Enums.DefaultSpawnYPosition || pos.x < -1 || pos.x > StageManager.Instance.GridXMax)
        {
            SetDespawn();
        }
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.layer != Enums.LAYER_PLAYERTOWER) return;

        PlayerTower tower = coll.GetComponent<PlayerTower>();
        if (tower != null)
        {
            tower.TakeHit(damage);
        }

        SetDespawn();
    }

    public void SetDespawn()
    {
        // Guards against a second despawn when a hit and leaving the field both occur.
        if (!gameObject.activeSelf) return;

        EZ_PoolManager.Despawn(transform);
    }
}

/*
 * Fills the stage, tower-spawn and skill managers' fields in one pass, making each object with
 * Build and then setting its layer, collider size and values. Order matters in a few places: the
 * missile prefabs come before the towers, which point at them, and the boss is first made by
 * Monster and then changed. The helpers Wall, MissilePrefab and Monster give every object of a
 * kind the same layer, collider and child sprites, so a new wall, bullet type or monster takes one
 * call.
 */
using UnityEngine;

// The stage's half of the "Game" scene, in the game camera's world: the 9 x 5 grid at integer cells, the end
// line below row 0, the bullet wall around the screen, the castle, and the prefabs the stage spawns.
static partial class GameScene
{
    static void Stage(StageManager stage, TowerSpawnManager towers, SkillManager skills)
    {
        stage.GridXMax = 9;
        stage.GridYMax = 5;
        stage.GridParent = Build.Obj("Grid", null).transform;
        // One Player_Grid per cell, row by row: index i is column i % 9 and row i / 9, so i = 10
        // is cell (1, 1) at local position (1, 1). One hidden range marker is also made per cell,
        // because SetAttackRangeGrid shows at most one marker per reached cell.
        stage.gridList = new Player_Grid[stage.GridXMax * stage.GridYMax];
        var markers = new SpriteRenderer[stage.gridList.Length];
        for (int i = 0; i < stage.gridList.Length; i++)
        {
            int x = i % stage.GridXMax, y = i / stage.GridXMax;
            GameObject cell = Build.Obj("Cell" + x + "_" + y, stage.GridParent, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Player_Grid));
            cell.layer = Enums.LAYER_GRID;
            cell.transform.localPosition = new Vector3(x, y, 0);
            stage.gridList[i] = cell.GetComponent<Player_Grid>();
            markers[i] = Build.Add<SpriteRenderer>("RangeMarker" + i, stage.GridParent);
            markers[i].enabled = false;
        }
        stage.attackRangeGrid = Build.Add<SetAttackRangeGrid>("AttackRangeGrid", stage.GridParent);
        stage.attackRangeGrid.markers = markers;
        stage.GridOnSelectedObj = Build.Add<SpriteRenderer>("GridSelected", stage.GridParent);
        towers.gridSelectedColor = new Color(0, 1, 0, 0.5f);

        // The end line lies one row under row 0 and is 12 wide, spanning the nine columns. The
        // four bullet-wall boxes frame the stage from y = -5 to 12 and from x = -1.5 to 9.5, just
        // outside columns 0 to 8.
        Wall("EndLine", null, Enums.LAYER_ENDLINE, new Vector2(4, -1), new Vector2(12, 0.2f));
        Transform wall = Build.Obj("BulletWall", null).transform;
        Wall("Top", wall, Enums.LAYER_BULLET_WALL, new Vector2(4, 12), new Vector2(14, 0.5f));
        Wall("Bottom", wall, Enums.LAYER_BULLET_WALL, new Vector2(4, -5), new Vector2(14, 0.5f));
        Wall("Left", wall, Enums.LAYER_BULLET_WALL, new Vector2(-1.5f, 3.5f), new Vector2(0.5f, 20));
        Wall("Right", wall, Enums.LAYER_BULLET_WALL, new Vector2(9.5f, 3.5f), new Vector2(0.5f, 20));

        stage.playerCastleObj = Build.Obj("Castle", null).transform;
        stage.playerCastleObj.position = new Vector3(4, -2.5f, 0);
        stage.castleCenterPos = Build.Obj("CastleCenter", stage.playerCastleObj).transform;
        stage.CastleWallRender = Build.Add<SpriteRenderer>("CastleWall", stage.playerCastleObj);
        stage.CastleSpriteImages = Build.Sprites("CastleWall", 4);
        var sorting = Build.Obj("CastleFront", stage.playerCastleObj, typeof(MeshRenderer), typeof(CustomSortingLayer)).GetComponent<CustomSortingLayer>();
        sorting.SortingLayerName = "Default";
        sorting.SortingLayerInt = 10;

        // prefabs: kept inactive, cloned by the pool
        Transform prefabs = Build.Obj("Prefabs", null).transform;
        // One missile prefab per BulletType, indexed by the enum's value, so the 7 entries follow
        // the 7 members of BulletType in order. Towers and the skill manager share these prefabs
        // and do not get their own copies.
        var missiles = new Missile[7];
        for (int i = 0; i < missiles.Length; i++) missiles[i] = MissilePrefab((BulletType)i, prefabs);
        // Twenty tower prefabs, one per MIXED_TOWER_TYPE value and named after it. TowerTypes and
        // BulletTypes are read at the same index, so they have to list the towers in that enum's
        // order.
        towers.towerObjects = new PlayerTower[20];
        for (int t = 0; t < towers.towerObjects.Length; t++)
        {
            GameObject go = Build.Prefab(((MIXED_TOWER_TYPE)t).ToString(), prefabs, typeof(BoxCollider2D), typeof(PlayerTower));
            go.layer = Enums.LAYER_PLAYERTOWER;
            go.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
            // Lightning towers carry the LineRenderer on the tower itself. Laser-dot missiles get
            // their own in MissilePrefab.
            if (BulletTypes[t] == BulletType.LIGHTNING) go.AddComponent<LineRenderer>();
            var tower = go.GetComponent<PlayerTower>();
            tower.myTowerType = TowerTypes[t];
            tower.myMissile = missiles[(int)BulletTypes[t]];
            tower.ac = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            Build.Add<SpriteRenderer>("Body", go.transform);
            Build.Add<SpriteRenderer>("TurretHead", go.transform);
            tower.hpBarProgress = Build.Obj("HPBar", go.transform).transform;
            towers.towerObjects[t] = tower;
        }

        stage.enemyObject = new[] { Monster("Monster0", prefabs, Monster_Special_Type.NORMAL), Monster("Monster1", prefabs, Monster_Special_Type.NORMAL) };
        stage.Speical_SpeedEnemy = new[] { Monster("SpeedMonster", prefabs, Monster_Special_Type.SPEED) };
        stage.Speical_HPEnemy = new[] { Monster("HPMonster", prefabs, Monster_Special_Type.HP) };
        stage.Speical_DamageEnemy = new[] { Monster("DamageMonster", prefabs, Monster_Special_Type.DAMAGE) };
        stage.Speical_AtkSpeedEnemy = new[] { Monster("AtkSpeedMonster", prefabs, Monster_Special_Type.ATTACKSPD) };
        // The boss starts as a normal monster and is then changed: it gets the BOSS type, a
        // collider radius of 2.5 instead of 0.4, an Animator on the Body child that Monster made,
        // and a BossShooter child.
        Transform boss = Monster("Boss", prefabs, Monster_Special_Type.NORMAL);
        var bossEnemy = boss.GetComponent<Enemy>();
        bossEnemy.myEnemyType = EnemyType.BOSS;
        bossEnemy.BossName = "SLIME KING";
        boss.GetComponent<CircleCollider2D>().radius = 2.5f;
        boss.Find("Body").gameObject.AddComponent<Animator>();
        Build.Add<BossShooter>("BossShooter", boss);
        stage.enemyBOSSObject = new[] { boss };

        stage.projectile = Build.Prefab("Projectile", prefabs).transform;
        GameObject bossMissile = Build.Prefab("BossMissile", prefabs, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(BossMissile));
        bossMissile.layer = Enums.LAYER_BOSSMISSLE;
        bossMissile.GetComponent<CircleCollider2D>().radius = 0.2f;
        stage.bossMissile = bossMissile.GetComponent<BossMissile>();

        GameObject blackhole = Build.Prefab("Blackhole", prefabs, typeof(CircleCollider2D), typeof(Blackhole));
        blackhole.layer = Enums.LAYER_BLACKHOLE;
        blackhole.GetComponent<CircleCollider2D>().radius = 1.5f;
        Build.Add<SpriteRenderer>("Body", blackhole.transform);
        skills.blackholeObj = blackhole.transform;
        // The suicide skill reuses the suicide missile prefab made for the towers.
        skills.suicideMissiles = missiles[(int)BulletType.SUICIDE].transform;
    }

    static void Wall(string name, Transform parent, int layer, Vector2 position, Vector2 size)
    {
        var wall = Build.Add<BoxCollider2D>(name, parent);
        wall.gameObject.layer = layer;
        // The position is set in world space, so walls under BulletWall keep the given coordinates
        // whatever that parent's position is.
        wall.transform.position = position;
        wall.size = size;
    }

    static Missile MissilePrefab(BulletType type, Transform prefabs)
    {
        // Named after the enum value, for example ARROWMissile. Only LASER_DOT gets a
        // LineRenderer, and only SPLASH gets a hidden SplashImage child.
        GameObject go = Build.Prefab(type + "Missile", prefabs, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Missile));
        go.layer = Enums.LAYER_PLAYERMISSILE;
        go.GetComponent<CircleCollider2D>().radius = 0.15f;
        if (type == BulletType.LASER_DOT) go.AddComponent<LineRenderer>();
        var missile = go.GetComponent<Missile>();
        missile.myType = type;
        missile.hasMaxY = true;
        Build.Add<SpriteRenderer>("MissileBody", go.transform);
        if (type == BulletType.SPLASH) Build.Add<SpriteRenderer>("SplashImage", go.transform).enabled = false;
        return missile;
    }

    static Transform Monster(string name, Transform prefabs, Monster_Special_Type special)
    {
        // Every monster, the boss included, starts with the same layer, a 0.4 collider and Body,
        // FreezeImage and HPBar children; only the special type differs.
        GameObject go = Build.Prefab(name, prefabs, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Enemy));
        go.layer = Enums.LAYER_ENEMY;
        go.GetComponent<CircleCollider2D>().radius = 0.4f;
        var enemy = go.GetComponent<Enemy>();
        enemy.MonsterSpecialType = special;
        Build.Add<SpriteRenderer>("Body", go.transform);
        Build.Add<SpriteRenderer>("FreezeImage", go.transform);
        enemy.HPProgressBar = Build.Obj("HPBar", go.transform).transform;
        return go.transform;
    }
}

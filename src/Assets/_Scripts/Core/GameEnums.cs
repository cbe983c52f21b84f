/// <summary>
/// Enumerations that the game code stores and switches on. Several are used as array indexes
/// through their numeric values, so the order of their members matters. Scene building makes one
/// missile prefab per BulletType and one tower prefab per MIXED_TOWER_TYPE, both in declaration
/// order.
/// </summary>
public enum TowerType
{
    LINE,
    THREE,
    SPRINKLER,
    PLUS,
    GUIDE,
    BACK,
    CLOSE_3X3,
    CLOSE_1X10,
    CLOSE_10X1,
    BUFF_ATTACKSPD,
    BUFF_DAMAGE,
    WALL
}

/// <summary>
/// Its 20 members line up with the 20 mana costs and the 20 tower prefabs.
/// </summary>
public enum MIXED_TOWER_TYPE
{
    LINE_NORMAL,
    LINE_SPLASH,
    LINE_SUICIDE,
    LINE_CHAINLIGHTNING,
    LINE_LASERDOT,
    LINE_ICE,
    GUIDE_NORMAL,
    BACK_TOWER,
    PLUS_DOTLASER,
    TRIANGLE_LASERDOT,
    GUIDE_SUICIDE,
    TRIANGLE_NUCKBACK,
    TRIANGLE_ICE,
    SPRINKLER_SPLASH,
    WALL_1x1,
    CLOSE_3X3,
    CLOSE_1X10,
    CLOSE_10X1,
    BUFF_DAMAGE,
    BUFF_ATTACKSPD
}

public enum BulletType
{
    ARROW,
    SPLASH,
    LIGHTNING,
    LASER_DOT,
    FREEZING,
    NUCKBACK,
    SUICIDE
}

public enum DamageType
{
    NORMAL,
    SPLASH,
    LIGHTNING,
    LASER,
    ICE,
    NUCKBACK,
    SUICIDE
}

public enum EnemyType
{
    NORMAL,
    BOSS
}

public enum Monster_Special_Type
{
    NORMAL,
    SPEED,
    HP,
    DAMAGE,
    ATTACKSPD
}

public enum Enemy_Movement_Flow
{
    IDLE,
    WALKING,
    ATTACKING,
    FREEZING,
    BLACKHOLE,
    BOSS
}

public enum EnemyBossShootType
{
    NORMAL,
    THREE,
    SPRINKLER,
    PLUS
}

public enum EnemyBossPattern
{
}

public enum InventoryItemType
{
    TURRET,
    HP,
    MANA_RECOVERY,
    MANA_START,
    MANA_MAX
}

public enum CurrentSceneStats
{
    TITLE,
    INGAME,
    ENDING
}

/*
 * Seeds DataManager with empty deck stats, mana costs and enemy formations, then makes the sound,
 * particle and other managers, with the loading-scene manager last. Particle prefabs are made
 * inactive under ParticleManager.
 */
using System.Collections.Generic;
using UnityEngine;

// The "Loading" scene: the managers that live through every scene, then the loader of the title.
static class LoadingScene
{
    public static void Make()
    {
        var data = Build.Obj("DataManager", null, typeof(DataManager)).GetComponent<DataManager>();
        data.PlayerDeckStats = new PlayerDeckStats[Enums.PLAYER_SLOT_MAX];
        for (int i = 0; i < data.PlayerDeckStats.Length; i++) data.PlayerDeckStats[i] = new PlayerDeckStats();
        data.SkillDeckStats = new PlayerDeckStats[0];
        // Twenty mana costs, as many as MIXED_TOWER_TYPE has members.
        data.ManaUseData = new[] { 10, 20, 15, 25, 30, 20, 20, 15, 35, 35, 20, 25, 25, 40, 10, 30, 35, 35, 30, 30 };
        data.mobSpawnDataBox = new MonsterSpawnDataBox();
        // Stages 1 to 4 get formations of 5 to 8 cells. The ten later formations grow by two cells
        // each, from 9 up to 27.
        for (int stage = 1; stage <= 4; stage++) data.mobSpawnDataBox.LEVEL_1_List.Add(Formation(4 + stage));
        for (int tens = 0; tens < 10; tens++) data.mobSpawnDataBox.LEVEL_List.Add(Formation(9 + 2 * tens));

        GameObject sound = Build.Obj("SoundManager", null, typeof(AudioSource), typeof(SoundManager));
        Build.Obj("BGM", sound.transform, typeof(AudioSource));
        var soundManager = Build.Fill(sound.GetComponent<SoundManager>());
        soundManager.OnMonsterHittedClip = Build.Clips("OnMonsterHittedClip", 3);
        soundManager.skillClips = Build.Clips("skillClip", 4);

        var particles = Build.Obj("ParticleManager", null, typeof(ParticleManager)).GetComponent<ParticleManager>();
        particles.HitParticles = new Transform[7];
        for (int i = 0; i < particles.HitParticles.Length; i++)
        {
            particles.HitParticles[i] = Build.Prefab("HitParticle" + i, particles.transform).transform;
        }
        // Every public Transform field of ParticleManager gets an inactive child prefab named
        // after the field. HitParticles is a Transform[], so this loop skips it.
        foreach (var field in typeof(ParticleManager).GetFields())
        {
            if (field.FieldType == typeof(Transform)) field.SetValue(particles, Build.Prefab(field.Name, particles.transform).transform);
        }

        Build.Obj("GameManager", null, typeof(GameManager));
        Build.Obj("PlayGameServiceManager", null, typeof(PlayGameServiceManager));
        Build.Obj("ADManager", null, typeof(ADManager));
        Build.Obj("FPSDisplay", null, typeof(FPSDisplay), typeof(DonDestroy));
        Build.Obj("LoadingSceneManager", null, typeof(LoadingSceneManager));
    }

    // cells (column, rows above the spawn line), spread over the nine columns
    static Vector2[] Formation(int count)
    {
        var cells = new List<Vector2>();
        // Stepping 4 columns modulo 9 visits all nine columns before repeating, because 4 and 9
        // share no factor. Cells 0 to 8 land in columns 0, 4, 8, 3, 7, 2, 6, 1, 5 of row 0, and
        // cell 9 starts row 1 at column 0.
        for (int i = 0; i < count; i++) cells.Add(new Vector2(i * 4 % 9, i / 9));
        return cells.ToArray();
    }
}

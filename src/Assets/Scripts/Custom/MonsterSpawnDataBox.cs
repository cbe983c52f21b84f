using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MonsterSpawnDataBox
{
    //스폰 라인의 y값
    public int CurrentMaxYPosition;

    //스테이지 1 ~ 4 의 배치 (칸: x열, 스폰 라인 위 y줄)
    public List<Vector2[]> LEVEL_1_List = new List<Vector2[]>();

    //스테이지 / 10 (0 ~ 9) 의 배치
    public List<Vector2[]> LEVEL_List = new List<Vector2[]>();

    public Vector2[] returnCorrectArray(int index)
    {
        return LEVEL_List[index];
    }
}

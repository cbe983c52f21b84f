/*
 * A serializable RectTransform paired with two Vector2 positions, before and after.
 */
using System;
using UnityEngine;

[Serializable]
public class UIStats
{
    public RectTransform rectPos;
    public Vector2 BeforePos;
    public Vector2 AfterPos;
}

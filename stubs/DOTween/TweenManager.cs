// Stand-in for DOTween (Demigiant), written for this project: the list of running tweens.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        // Takes the start value at once; a tween of no duration sets its end value at once.
        internal static T Add<T>(T tween) where T : Tween
        {
            tween.distance = tween.Begin();
            tween.started = true;
            if (tween.duration <= 0f)
            {
                tween.Apply(1f);
                tween.finished = true;
            }
            tweens.Add(tween);
            return tween;
        }

        // Called by the engine once a frame with the scaled delta time.
        internal static void Update(float deltaTime)
        {
            // tweens made during this pass start on the next frame
            int count = tweens.Count;
            for (int i = 0; i < count; i++)
            {
                Tween tween = tweens[i];
                try
                {
                    tween.Step(deltaTime);
                }
                catch (Exception e)
                {
                    tween.killed = true;
                    Debug.Log("DOTween: a tween failed: " + e);
                }
            }
            tweens.RemoveAll(IsKilled);
        }

        static bool IsKilled(Tween tween)
        {
            return tween.killed;
        }

        internal static int Kill(UnityEngine.Object target, bool complete)
        {
            int killed = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.killed && ReferenceEquals(tween.target, target))
                {
                    tween.killed = true;
                    killed++;
                    if (complete)
                    {
                        tween.Apply(1f);
                        if (tween.onComplete != null)
                        {
                            tween.onComplete();
                        }
                    }
                }
            }
            return killed;
        }
    }
}

// Stands in for Ultimate Mobile's game services: connects at once and prints what it is given.
using UnityEngine;
using SA.Common.Pattern;

public class UM_GameServiceManager : Singleton<UM_GameServiceManager>
{
    public bool IsConnected;

    public void Connect()
    {
        IsConnected = true;
    }

    public void SubmitScore(string leaderboardId, long score, int variantId)
    {
        Debug.Log("Game services: score " + score + " to leaderboard " + leaderboardId + " (variant " + variantId + ")");
    }

    public void UnlockAchievement(string achievementId)
    {
        Debug.Log("Game services: achievement " + achievementId + " unlocked");
    }

    public void ShowLeaderBoardUI(string leaderboardId)
    {
        Debug.Log("Game services: leaderboard " + leaderboardId + " shown");
    }

    public void ShowAchievementsUI()
    {
        Debug.Log("Game services: achievements shown");
    }
}

using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// The Unity player's part: the scenes, the first scene, then typed input drives the player loop.
static class Program
{
    static void Main()
    {
        SceneManager.RegisterScene("Loading", LoadingScene.Make);
        SceneManager.RegisterScene("Title", TitleScene.Make);
        SceneManager.RegisterScene("Game", GameScene.Make);
        SceneManager.LoadFirstScene("Loading");
        Device.Run(Console.In);
    }
}

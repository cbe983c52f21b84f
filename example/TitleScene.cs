/*
 * Builds the title manager's UI under one RectTransform: the hidden loading panel, two monster
 * images with start and end positions, speech bubbles and the buttons. Fill creates every
 * reference still empty before the buttons are wired, and the panel is moved to the end so it
 * covers the rest.
 */
using UnityEngine;
using UnityEngine.UI;

// The "Title" scene: the title manager with its loading panel and buttons.
static class TitleScene
{
    public static void Make()
    {
        var title = Build.Obj("TitleManager", null, typeof(RectTransform), typeof(TitleManager)).GetComponent<TitleManager>();
        title.loadingPanel = LoadingPanel(title.transform);
        // Each UIStats rect is placed at its before position; the after position is 650 units
        // higher.
        title.MonsterImage = new UIStats { rectPos = Build.Rect("MonsterImage", title.transform, 0, -900), BeforePos = new Vector2(0, -900), AfterPos = new Vector2(0, -250) };
        title.MonsterLeg = new UIStats { rectPos = Build.Rect("MonsterLeg", title.transform, 0, -1000), BeforePos = new Vector2(0, -1000), AfterPos = new Vector2(0, -350) };
        string[] bubbles = { "Help!", "They are coming!", "Defend the castle!" };
        title.SpeechBubbles = new RectTransform[bubbles.Length];
        for (int i = 0; i < bubbles.Length; i++)
        {
            Text bubble = Build.Add<Text>("SpeechBubble" + i, title.transform);
            bubble.text = bubbles[i];
            title.SpeechBubbles[i] = bubble.rectTransform;
        }
        // Fill has to run before the Button calls, because it creates the still-empty button
        // fields those calls read.
        Build.Fill(title);
        Build.Button(title.StartButton, title.StartGame);
        Build.Button(title.NoADSButton, title.PurchaseNOADS);
        Build.Button(title.RestoreButton, title.SetRestore);
        Build.Button(title.FacebookButton, title.OpenFB);
        Build.Button(title.YoutubeButton, title.OpenYoutube);
        Build.Button(title.MoreGamesButton, title.OpenReview);
        title.NoADSButton.anchoredPosition = new Vector2(-300, 0);
        title.RestoreButton.anchoredPosition = new Vector2(300, 0);
        // Moved to the last sibling so the panel draws over the children that Fill added after it.
        title.loadingPanel.transform.SetAsLastSibling();
    }

    // A loading panel: its image, panel, "Text" child, warning image and the mobs it shows.
    public static LoadingPanel LoadingPanel(Transform parent)
    {
        GameObject go = Build.Obj("LoadingPanel", parent, typeof(Image), typeof(UIPanels), typeof(LoadingPanel));
        ((RectTransform)go.transform).sizeDelta = new Vector2(1080, 1920);
        go.SetActive(false);
        Build.Add<Text>("Text", go.transform);
        var panel = Build.Fill(go.GetComponent<LoadingPanel>());
        panel.SimulateMobs = new LoadingSimuMob[3];
        for (int i = 0; i < panel.SimulateMobs.Length; i++)
        {
            // Each mob is filled on its own, so its empty references become its children and not
            // the panel's.
            panel.SimulateMobs[i] = Build.Fill(Build.Add<LoadingSimuMob>("SimulateMob" + i, go.transform));
            panel.SimulateMobs[i].myScale = Vector3.one;
        }
        return panel;
    }
}

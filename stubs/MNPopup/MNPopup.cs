// Stands in for Mobile Native Popups' MNPopup: prints its title and message and puts up one button per action,
// on an object named by the action's title under a root named "MNPopup"; pressing one closes the popup.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MNPopup
{
    private string title;
    private string message;
    private List<string> actionTitles = new List<string>();
    private List<Action> actions = new List<Action>();
    private Action dismissListener;

    public MNPopup(string title, string message)
    {
        this.title = title;
        this.message = message;
    }

    public void AddAction(string title, Action action)
    {
        actionTitles.Add(title);
        actions.Add(action);
    }

    public void AddDismissListener(Action listener)
    {
        dismissListener = listener;
    }

    public void Show()
    {
        Debug.Log(title);
        Debug.Log(message);

        GameObject root = new GameObject("MNPopup");
        for (int i = 0; i < actions.Count; i++)
        {
            Action action = actions[i];
            GameObject buttonObject = new GameObject(actionTitles[i]);
            buttonObject.transform.SetParent(root.transform);
            Button button = buttonObject.AddComponent<Button>();
            button.onClick.AddListener(() =>
            {
                UnityEngine.Object.Destroy(root);
                action();
            });
        }
    }
}

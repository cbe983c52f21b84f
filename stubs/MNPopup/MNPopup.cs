// Stands in for Mobile Native Popups' MNPopup: prints its title and message and puts up one button per action,
// on an object named by the action's title under a root named "MNPopup"; pressing one closes the popup.
// It is modal, as the native dialog is: while it is up the device stand-in touches only its buttons and gives
// it the back key, which closes it and calls its dismiss listener.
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
    private GameObject root;

    // the popup that is up, if any
    internal static MNPopup shown;
    internal Transform Root { get { return root.transform; } }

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

        root = new GameObject("MNPopup");
        UnityEngine.Object.DontDestroyOnLoad(root);
        shown = this;
        for (int i = 0; i < actions.Count; i++)
        {
            Action action = actions[i];
            GameObject buttonObject = new GameObject(actionTitles[i]);
            buttonObject.transform.SetParent(root.transform);
            Button button = buttonObject.AddComponent<Button>();
            button.onClick.AddListener(() =>
            {
                Close();
                action();
            });
        }
    }

    // the back key
    internal void Dismiss()
    {
        Close();
        if (dismissListener != null) dismissListener();
    }

    private void Close()
    {
        UnityEngine.Object.Destroy(root);
        shown = null;
    }
}

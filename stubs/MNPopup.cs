// Stand-in for the native popup plug-in (MNPopup), written from its callers in the game code.
using System.Collections.Generic;
using UnityEngine;

public class MNPopup
{
    public delegate void MNPopupAction();

    // Popups shown and not yet answered, oldest first.
    public static readonly List<MNPopup> shown = new List<MNPopup>();

    readonly List<string> actionTitles = new List<string>();
    readonly List<MNPopupAction> actions = new List<MNPopupAction>();
    readonly List<MNPopupAction> dismissListeners = new List<MNPopupAction>();

    public MNPopup(string title, string message)
    {
        Title = title;
        Message = message;
    }

    public string Title { get; private set; }

    public string Message { get; private set; }

    public IReadOnlyList<string> ActionTitles
    {
        get { return actionTitles; }
    }

    public void AddAction(string title, MNPopupAction action)
    {
        actionTitles.Add(title);
        actions.Add(action);
    }

    public void AddDismissListener(MNPopupAction listener)
    {
        dismissListeners.Add(listener);
    }

    public void Show()
    {
        string line = "Popup: " + Title + ": " + Message;
        foreach (string actionTitle in actionTitles)
        {
            line += " [" + actionTitle + "]";
        }
        Debug.Log(line);
        shown.Add(this);
    }

    // The host presses an action: the newest shown popup having it runs it, closes, then its
    // dismiss listeners run. False when no shown popup has that action.
    public static bool Press(string actionTitle)
    {
        for (int i = shown.Count - 1; i >= 0; i--)
        {
            MNPopup popup = shown[i];
            int index = popup.actionTitles.IndexOf(actionTitle);
            if (index >= 0)
            {
                popup.actions[index]();
                shown.Remove(popup);
                foreach (MNPopupAction listener in popup.dismissListeners)
                {
                    listener();
                }
                return true;
            }
        }
        return false;
    }
}

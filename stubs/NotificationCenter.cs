// Stand-in for the NotificationCenter script (observers called by name), written from its callers in the game code.
using System.Collections.Generic;
using UnityEngine;

public class NotificationCenter : MonoBehaviour
{
    static NotificationCenter defaultCenter;

    readonly Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

    // Made on demand as a live object kept across scenes.
    public static NotificationCenter DefaultCenter
    {
        get
        {
            if (defaultCenter == null)
            {
                GameObject go = new GameObject("Default Notification Center");
                defaultCenter = go.AddComponent<NotificationCenter>();
                DontDestroyOnLoad(go);
            }
            return defaultCenter;
        }
    }

    public void AddObserver(Component observer, string name)
    {
        if (!observers.ContainsKey(name))
        {
            observers[name] = new List<Component>();
        }
        if (!observers[name].Contains(observer))
        {
            observers[name].Add(observer);
        }
    }

    public void RemoveObserver(Component observer, string name)
    {
        if (observers.ContainsKey(name))
        {
            observers[name].Remove(observer);
        }
    }

    // Calls the method `name` on each live observer.
    public void PostNotification(Component sender, string name)
    {
        if (!observers.ContainsKey(name))
        {
            return;
        }
        foreach (Component observer in new List<Component>(observers[name]))
        {
            if (observer == null)
            {
                observers[name].Remove(observer);
            }
            else
            {
                observer.SendMessage(name);
            }
        }
    }
}

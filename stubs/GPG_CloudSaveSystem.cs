// Stand-in for the cloud-save service (Google Play saved games), written from its callers in the game code: there is no cloud here.
using UnityEngine;

public class GPG_CloudSaveSystem
{
    public static readonly GPG_CloudSaveSystem Instance = new GPG_CloudSaveSystem();

    public void SaveToCloud()
    {
        Debug.Log("Cloud save: no cloud on this machine");
    }

    public void LoadFromCloud()
    {
        Debug.Log("Cloud save: no cloud on this machine");
    }
}

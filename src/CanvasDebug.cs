/*
 * On-screen log that looks up a GameObject named "CanvasDebug" and appends each message to its
 * text, followed by CR LF. The search runs at most once: if nothing is found then, or the canvas
 * is later destroyed, later messages are dropped silently.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasDebug : MonoBehaviour
{
    static CanvasDebug sharedInstance = null;
    
    public Text textDebug;

    /// <summary>
    /// Set after the first search whether or not it found anything, and never reset, so no further
    /// GameObject.Find calls happen.
    /// </summary>
    private static bool didFind = false;
    
    public static CanvasDebug GetSharedInstance()
    {
        if (sharedInstance == null && !didFind)
        {
            GameObject go = GameObject.Find("CanvasDebug");

            if (go != null)
            {
                sharedInstance = go.GetComponent<CanvasDebug>();
            }

            didFind = true;
        }

        return sharedInstance;
    }

    public static void LogMessage(string message)
    {
        CanvasDebug canvasDebug = GetSharedInstance();

        if (canvasDebug != null)
        {
            Text text = canvasDebug.textDebug;
            text.text += message + "\r\n";
        }
    }

    private void Awake()
    {
        // Keeps the debug canvas alive across scene loads, so the cached reference stays valid
        // until CloseCanvas.
        DontDestroyOnLoad(this);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void CloseCanvas()
    {
        Destroy(gameObject);
    }
}

/*
 * Downloads the picture at url with Unity's WWW in a coroutine that LoadUrl starts, then shows it
 * on image as a sprite covering the whole texture, pivoted at its centre; a failed download is
 * only logged.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WWWImage : MonoBehaviour
{
    public string url;

    public Image image;

    public void LoadUrl()
    {
        StartCoroutine(Load());
    }

    IEnumerator Load()
    {
        WWW www = new WWW(url);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            Texture2D texture = www.texture;
            image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
        else
        {
            Debug.Log("WWWImage " + url + ": " + www.error);
        }
    }
}

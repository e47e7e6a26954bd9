using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Utilities
{
    /// <summary>
    /// The world area the main camera shows.
    /// </summary>
    public static Bounds OrthographicBounds()
    {
        Camera camera = Camera.main;
        float height = 2f * camera.orthographicSize;
        return new Bounds(camera.transform.position, new Vector3(height * camera.aspect, height, 0f));
    }

    /// <summary>
    /// Counts the text up from one number to another over the duration.
    /// </summary>
    public static IEnumerator CoroutineIncreasePoint(Text text, float duration, int from, int to)
    {
        float time = 0f;
        while (time < duration)
        {
            text.text = ((int)Mathf.Lerp(from, to, time / duration)).ToString(VersionConfig.FORMAT_NUMBER);
            yield return null;
            time += Time.deltaTime;
        }
        text.text = to.ToString(VersionConfig.FORMAT_NUMBER);
    }
}

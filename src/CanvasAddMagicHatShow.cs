using System.Collections;
using UnityEngine;

/// <summary>
/// The received-hats popup's show, calling its animation events ShowTextNumHat and DestroyMe.
/// </summary>
public class CanvasAddMagicHatShow : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(Show(GetComponent<CanvasAddMagicHat>()));
    }

    IEnumerator Show(CanvasAddMagicHat canvas)
    {
        yield return new WaitForSeconds(0.5f);
        canvas.ShowTextNumHat();
        yield return new WaitForSeconds(2f);
        canvas.DestroyMe();
    }
}

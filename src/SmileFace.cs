/*
 * Pulses the object's scale between 1 and 1.2 with a looping 0.3-second iTween ping-pong; stopping
 * kills that tween and snaps the scale back to exactly 1.
 */
using UnityEngine;

public class SmileFace : MonoBehaviour
{
    public SpriteRenderer sp;

    void Awake()
    {
        sp = GetComponent<SpriteRenderer>();
    }

    public void StartAnimate()
    {
        StopAnimate();
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 1.2f, "time", 0.3f, "loopType", iTween.LoopType.pingPong));
    }

    public void StopAnimate()
    {
        iTween.Stop(gameObject);
        transform.localScale = Vector3.one;
    }
}

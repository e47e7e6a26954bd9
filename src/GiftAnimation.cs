/*
 * Wiggles the object by rotating it about z to -10, 10, -10 and 10 degrees, then back to 0, over
 * 0.8 seconds. It then waits five seconds, and SetLoops(-1) repeats this without end.
 */
using UnityEngine;
using DG.Tweening;

public class GiftAnimation : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		Sequence sequence = DOTween.Sequence ();
		sequence.Append (transform.DORotate(new Vector3(0, 0, -10), 0.1F).SetEase(Ease.Linear));
		sequence.Append (transform.DORotate(new Vector3(0, 0, 10), 0.2F).SetEase(Ease.Linear));
		sequence.Append (transform.DORotate(new Vector3(0, 0, -10), 0.2F).SetEase(Ease.Linear));
		sequence.Append (transform.DORotate(new Vector3(0, 0, 10), 0.2F).SetEase(Ease.Linear));
		sequence.Append (transform.DORotate(new Vector3(0, 0, 0), 0.1F).SetEase(Ease.Linear));
		sequence.AppendInterval (5.0F);
		sequence.SetLoops (-1);
		sequence.Play ();
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
}

/*
 * Runs the end credits on one timeline. After 3 seconds the credit block starts a 90.5-second
 * linear scroll to y 3380. The overlay fades out over 2.5 seconds, holds for 83 seconds and fades
 * back in over 3. The caller's callback then runs, 91.5 seconds after ShowCredit.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class CreditRoll : MonoBehaviour
{
	public GameObject CreditRollz;
	public UnitySpriteController Overlay;
	public Transform Credit;

	public void ShowCredit (TweenDelegate.TweenCallback creditEnd)
	{
		CreditRollz.SetActive (true);
		Sequence sq = new Sequence ();
		sq.AppendInterval (3);
		sq.AppendCallback (StartCredit);
		sq.Append (HOTween.To (Overlay, 2.5f, new TweenParms ().Prop ("Alpha", 0).Ease (EaseType.Linear)));
		sq.AppendInterval (83);
		sq.Append (HOTween.To (Overlay, 3f, new TweenParms ().Prop ("Alpha", 1).Ease (EaseType.Linear)));
		sq.AppendCallback (creditEnd);
		sq.Play ();
	}

	void StartCredit ()
	{
		HOTween.To (Credit, 90.5f, new TweenParms ().Prop ("localPosition", new Vector3 (Credit.localPosition.x, 3380, Credit.localPosition.z)).Ease (EaseType.Linear));
	}
}

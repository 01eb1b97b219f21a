/*
 * A motion whose Act only runs the base behavior, carrying an AttackName string.
 */
using UnityEngine;
using DG.Tweening;

public class MotionStopAttack : Motion {
	public string AttackName;
	
	public override void Act (){
		base.Act ();
	}
}

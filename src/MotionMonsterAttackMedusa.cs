/*
 * Runs a medusa-style attack. Act starts the animation, queues an evade prompt and starts a
 * looping sprite tint. The matching animation event in ReceiveEvent ends the tint, queues a stun
 * attack scaled by _DamageModifer, plays a sound and ends the attack. ReceiveEvent needs Act to
 * have run first, since it stops _TintRoutine and kills _TintTweener.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class MotionMonsterAttackMedusa : Motion {

	[SerializeField, Header("Attack Attribute")]
	protected float _DamageModifer;
	[SerializeField]
	protected float _StunDuration;
	public Animator _Animator;
	public SpriteRenderer _SpriteRenderer;

	[SerializeField, Header("Effects")]
	protected Color _TintColor = Color.blue;
	[SerializeField]
	protected float _TintDuration = 0.5f;
	protected MonsterController _MonsterController;
	protected GameObject _MonsterObject;
	protected IEnumerator _TintRoutine;
	protected Tweener _TintTweener;
	/// <summary>
	/// MonoBehaviour's Methods
	/// </summary>
	protected override void Start (){

		base.Start();
		if(_Animator == null){
			_Animator = GetComponentInParent<Animator>();
		}
		if(_SpriteRenderer == null){
			_SpriteRenderer = GetComponentInParent<SpriteRenderer>();
		}
		_MonsterController = GetComponentInParent<MonsterController>();
		_MonsterObject = _MonsterController.gameObject;
	}

	/// <summary>
	/// Public Methods
	/// </summary>
	public override void Act (){
		base.Act ();
		_Animator.SetTrigger("Attacking");
		EventManager.Instance.QueueEvent(new AttackMessageUIEvent("MESSAGE_EVADE", transform.position, transform.rotation));

		// The enumerator is kept so that ReceiveEvent can stop this exact coroutine instance.
		_TintRoutine = TintRoutine();
		StartCoroutine(_TintRoutine);
	}
	protected IEnumerator TintRoutine (){
		// Loops until ReceiveEvent stops it. One tint-and-back cycle takes twice _TintDuration, so
		// 1 second at the 0.5 default.
		while(true){
			_TintTweener = _SpriteRenderer.DOColor(_TintColor, _TintDuration);
			yield return new WaitForSeconds(_TintDuration);

			_TintTweener = _SpriteRenderer.DOColor(Color.white, _TintDuration);
			yield return new WaitForSeconds(_TintDuration);
		}
	}
	public override void ReceiveEvent (AnimationEvent ev){

		base.ReceiveEvent (ev);

		if(ev.stringParameter.Equals(_ID)){
			StopCoroutine(_TintRoutine);
			// Kill(true) completes the running tween before removing it, and the color is then
			// forced back to white.
			_TintTweener.Kill(true);
			_SpriteRenderer.color = Color.white;
			// Damage is the randomized attack times _DamageModifer, for example 10 × 1.5 = 15, and
			// the monster is passed by name.
			EventManager.Instance.QueueEvent(new AttackMedusaEvent(_MonsterController.RandomizeATK() * _DamageModifer, _StunDuration, _MonsterObject.name));

			AudioManager.Instance.Play("monster_medusa");

			_MonsterController.StopAttack();
		}
	}
}

/*
 * Runs a monster's basic attack in two steps. Act starts the "Attacking" animation and queues a UI
 * message. An animation event carrying this motion's _ID then makes ReceiveEvent queue damage
 * against the player, play a hit sound and end the attack.
 */
using UnityEngine;
using DG.Tweening;

public class MotionMonsterAttack : Motion {

	public Animator _Animator;
	protected MonsterController _MonsterController;
	protected GameObject _MonsterObject;


	/// <summary>
	/// MonoBehaviour's Methods
	/// </summary>
	protected override void Start (){

		base.Start();
		if(_Animator == null){
			_Animator = GetComponentInParent<Animator>();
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
		EventManager.Instance.QueueEvent(new AttackMessageUIEvent("MESSAGE_BLOCK", transform.position, transform.rotation));
	}
	public override void ReceiveEvent (AnimationEvent ev){

		base.ReceiveEvent (ev);

		if(ev.stringParameter.Equals(_ID)){
			EventManager.Instance.QueueEvent(new AttackEvent(1, _MonsterController.RandomizeATK(), new GameObject[] { Blackboard.Instance.Player }, _MonsterObject));

			// Integer Random.Range excludes its upper bound, so 0–4 of 0–9 pick the first sound,
			// giving an even split.
			if(Random.Range(0, 10) < 5){
				AudioManager.Instance.Play("monster_hit");
			}else{
				AudioManager.Instance.Play("monster_hit2");
			}

			_MonsterController.StopAttack();
		}
	}


}

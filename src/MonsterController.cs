using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using System.Linq;

public class MonsterController : MonoBehaviour {
    /// <summary>
    /// The lower and upper multipliers applied to the ATK when randomizing it.
    /// </summary>
    [SerializeField] protected Vector2 _ATKModifier = new Vector2(0.8f, 1f);

    public enum AttackType {
        MEDUSA = 0,
        HIT = 1
    }
    public AttackType MonsterAttackType;

    public GameObject ParticlePosition;

    [Header ("Attributes")]
    /// <summary>
    /// The ATK.
    /// </summary>
    [SerializeField] protected float _ATK;
    /// <summary>
    /// The DEF.
    /// </summary>
    [SerializeField] protected float _DEF;

    /// <summary>
    /// The attributes.
    /// </summary>
    protected Attribute[] _Attributes;
    /// <summary>
    /// The attribute health.
    /// </summary>
    protected Attribute _AttributeHealth;

    /// Renderer reference to execute flashing effects
    public Renderer _Renderer;

    /// Animator reference
    public Animator _Animator;

    /// <summary>
    /// The damage flash count
    /// </summary>
    [Header("Effects")]
    [SerializeField] protected int _DamagedFlashingCount = 2;

    /// <summary>
    /// The damage flash duration.
    /// </summary>
    [SerializeField] protected float _DamagedFlashDuration = 0.25f;

    /// <summary>
    /// The damage flash delay.
    /// </summary>
    [SerializeField] protected float _DamagedFlashDelay = 0.1f;

    /// <summary>
    /// The motions.
    /// </summary>
    protected Motion[] _Motions;

    [Header("Scoring")]
    [SerializeField] protected int _ScoreWhenDamaged = 5;
    [SerializeField] protected int _ScoreWhenDead = 10;

    [SerializeField]
    [Header("Runtime (Don't change from editor)")]
    protected BoolReactiveProperty _IsDead = new BoolReactiveProperty();
    public BoolReactiveProperty IsDead {
        get {
            return _IsDead;
        }
    }

    /// <summary>
    /// Whether the monster is attacking.
    /// </summary>
    public bool IsAttacking;
    
	// Use this for initialization
	void Start () {
        _Attributes = GetComponents<Attribute>();
        // Needs an Attribute with ID "Health" on the same object.
        _AttributeHealth = _Attributes.Where(x => x.ID.Equals("Health")).FirstOrDefault();

        // Only a value of exactly 0 marks death.
        _AttributeHealth.Value.Subscribe(x => {
            if(x == 0) {
                _IsDead.Value = true;
            }
        });

        // The property only emits when its value changes, so repeated true assignments do not call
        // Dead again.
        _IsDead.Subscribe(x => {
            if(x) {
                Dead();
            }
        });


        if (_Renderer == null) {
            _Renderer = GetComponent<Renderer>();
        }

        if (_Animator == null) {
            _Animator = GetComponent<Animator>();
        }

        _Motions = GetComponentsInChildren<Motion>();

        EventManager.Instance.AddListener<AttackEvent>(OnReceiveAttackEvent);
    }

    private void OnDestroy() {
        if(EventManager.Instance != null) {
            EventManager.Instance.RemoveListener<AttackEvent>(OnReceiveAttackEvent);

        }
    }

    void OnReceiveAttackEvent(AttackEvent e) {
        // Only events with SenderID 0 damage monsters.
        if (e.SenderID == 0) {
            foreach (GameObject t in e.Targets) {
                // Targets are matched by name, so two monsters with the same name would both take
                // the hit.
                if (t != null && t.name.Equals(gameObject.name)) {
                    Damaged(e.Damage);
                }
            }
        }
    }

    /// <summary>
    /// Damaged by the specified value.
    /// </summary>
    /// <param name="val">Value.</param>
    protected void Damaged(float val) {
        // Hits after death are ignored.
        if (_IsDead.Value) {
            return;
        }        

        // The flash, particles and score depend on HaveValue, but the decrease below runs either
        // way.
        if (_AttributeHealth.HaveValue(val)) {
            StartCoroutine(DamagedEffect());
            Vector3 particleSpawn = new Vector3(ParticlePosition.transform.position.x + Random.Range(-0.8f,0.8f), ParticlePosition.transform.position.y + Random.Range(-0.8f, 0.8f), ParticlePosition.transform.position.z + Random.Range(-0.8f, 0.8f));
            Elbenix.ParticleManager.Instance.Spawn("Slash", particleSpawn, 1);
            EventManager.Instance.QueueEvent(new ScoreAddEvent(_ScoreWhenDamaged));
        }
        // DEF is subtracted from the raw damage, e.g. 12 damage against 4 DEF removes 8.
        _AttributeHealth.DecreaseValue(val - _DEF);        
    }

    /// <summary>
    /// Does this when taken damage.
    /// </summary>
    /// <returns>The effect.</returns>
    IEnumerator DamagedEffect() {
        // Defaults give 2 × (0.25 + 0.1) = 0.7 seconds; disabling the Animator freezes the pose
        // while tinted.
        for (int i = 0; i < _DamagedFlashingCount; i++) {
            Tint(Color.black, Color.white);
            _Animator.enabled = false;
            yield return new WaitForSeconds(_DamagedFlashDuration);
            Tint(Color.white, Color.black);
            _Animator.enabled = true;
            yield return new WaitForSeconds(_DamagedFlashDelay);
        }
    }

    void Tint(Color multiply, Color add) {
        // Renderer.material gives this renderer its own material copy, so other monsters sharing
        // it are not tinted. The shader must expose _Color and _TintColor.
        _Renderer.material.SetColor("_Color", multiply);
        _Renderer.material.SetColor("_TintColor", add);
    }

    /// <summary>
    /// Turn off all effects and start the dead effect.
    /// </summary>
    void Dead() {
        // Cancels a running damage flash so it cannot turn the Animator back on during the death
        // effect.
        StopAllCoroutines();
        // Removes this monster from the indicator lists so it no longer counts as attacking.
        StopAttack();
 
        StartCoroutine(DeadEffect());
        EventManager.Instance.QueueEvent(new ScoreAddEvent(_ScoreWhenDead));
    }

    IEnumerator DeadEffect() {
        _Animator.enabled = false;
        Elbenix.ParticleManager.Instance.Spawn("EnemyDead", transform.position, 0.5f);
        // With the default timings the three red flashes take about 1.05 seconds before the object
        // is destroyed.
        for (int i = 0; i < 3; i++) {
            Tint(Color.black, Color.red);
            yield return new WaitForSeconds(_DamagedFlashDuration);
            Tint(Color.white, Color.black);
            yield return new WaitForSeconds(_DamagedFlashDelay);
        }
        // After this, this monster's entry in the encounter's list compares equal to null.
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Start the attack routine.
    /// </summary>
    public void StartAttack() {
        // An unknown motion ID does nothing, but the monster is still registered as attacking.
        DoMotion("Monster Attack");
        if (MonsterAttackType == AttackType.HIT) {
            Blackboard.Instance.MonsterIndicator.AttackingHit.Add(gameObject);
        } else if (MonsterAttackType == AttackType.MEDUSA) {
            Blackboard.Instance.MonsterIndicator.AttackingMedusa.Add(gameObject);
        }
        IsAttacking = true;
    }

    /// <summary>
    /// Stop the attack routine.
    /// </summary>
    public void StopAttack() {
        // Removes the monster only from the list its attack type was added to.
        if(IsAttacking) {
            if (MonsterAttackType == AttackType.HIT) {
                Blackboard.Instance.MonsterIndicator.AttackingHit.Remove(gameObject);
            } else if (MonsterAttackType == AttackType.MEDUSA) {
                Blackboard.Instance.MonsterIndicator.AttackingMedusa.Remove(gameObject);
            }
        }
        IsAttacking = false;
    }

    public float RandomizeATK() {
        float a = _ATK * _ATKModifier.x;
        float b = _ATK * _ATKModifier.y;
        return Random.Range(a,b);        
    }

    /// <summary>
    /// Performs the motion with the given ID.
    /// </summary>
    /// <param name="motionID">Motion ID.</param>
    public void DoMotion(string motionID) {
        // The first Motion with a matching ID acts; an unmatched ID does nothing.
        Motion m = _Motions.Where(x => x.ID.Equals(motionID)).FirstOrDefault();
        if (m != null) {
            m.Act();
        }
    }

    /// <summary>
    /// Gets the motions.
    /// </summary>
    /// <returns>The motions.</returns>
    public Motion[] GetMotions() {
        return _Motions;
    }
}

/*
 * Base for game entities that have health, a team and a timed invulnerability window. It builds on
 * the state container, so each actor also runs a current state. Hit subtracts damage unless the
 * actor is invulnerable or already dead, raises OnDamaged, and calls Die once health reaches zero
 * or below. Die pins health at 0 and raises OnDied. Update counts the invulnerability timer down,
 * and each timer change larger than 0.01 raises OnInvulnerabilityChanged with the old and new
 * values.
 */
using UnityEngine;
using Advance.StateMachine;

public abstract class Actor : AbstractStateContainer {

    [Header("Actor")]
    public ActorTeam Team;
    [Header("Health")]
    public int Health;
    public int MaxHealth;
    [SerializeField]
    private float _invulnerabilityTimer;
    public float InitialInvulnerableTime;
    [Header("States")]
    [Header("Colliders")]
    public bool CollidesWithPlayer = false;

    [HideInInspector]
    public ActorControl Control;
    public ActorColliders MyColliders;

    [HideInInspector]
    public SafeEvent<int> OnDamaged = new SafeEvent<int>();
    public SafeEvent OnDied = new SafeEvent();
    public SafeEvent<float, float> OnInvulnerabilityChanged = new SafeEvent<float, float>();
    public bool IsInvulnerable {
        get {
            return InvulnerabilityTimer > 0f;
        }
        set {
            // Subtracting a frame's deltaTime from float.MaxValue leaves it unchanged, so true
            // keeps the actor invulnerable until it is set false.
            InvulnerabilityTimer = value ? float.MaxValue : 0f;
        }
    }
    public float InvulnerabilityTimer {
        get {
            return _invulnerabilityTimer;
        }
        set {
            var previous = _invulnerabilityTimer;
            _invulnerabilityTimer = value;
            // At 60 fps each countdown step (about 0.0167) raises the event, but at 144 fps (about
            // 0.0069) it does not, and neither does a final drop to 0 from under 0.01.
            if(Mathf.Abs(previous - value) > 0.01f) {
                OnInvulnerabilityChanged.Invoke(previous, _invulnerabilityTimer);
            }            
        }
    }

    public bool IsDead {
        get {
            return Health <= 0;
        }
    }

    public override void Awake() {
        // base.Awake starts the initial state before Control, MyColliders and Health are assigned
        // below.
        base.Awake();
        Control = GetComponent<ActorControl>();        
        MyColliders = GetComponent<ActorColliders>();
        Health = MaxHealth;
    }

    public virtual void Start() {

    }

    public override void Update() {
        base.Update();
        if(InvulnerabilityTimer > 0) {
            InvulnerabilityTimer = Mathf.Max(InvulnerabilityTimer - Time.deltaTime, 0);
        }
    }

    public virtual void Die() {
        Health = 0;
        OnDied.Invoke();
    }

    public virtual void Hit(int damage) {
        if (IsInvulnerable || IsDead) return;

        // Example: Health 3 and damage 5 give -2; OnDamaged(5) fires, then Die resets Health to 0.
        Health -= damage;
        OnDamaged.Invoke(damage);
        if(Health <= 0) {
            Die();
        }
    }
}

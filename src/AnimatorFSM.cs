/*
 * Drives an animal's Animator through a coroutine state machine. The Status value is written to
 * the animator's integer "status" parameter, and FsmMain keeps starting the coroutine whose method
 * name matches the current Status name and waits for it to end. Each state coroutine runs until
 * the Status setter raises _isNewState, so assigning Status from anywhere interrupts the running
 * state and replaces it. One-shot states first wait for the animator to enter a state named like
 * "Eat(5)", then move to Idle (or Fly) once its clip has played through. Awake reads the motion
 * type and life from Load3DModelInfosAsset by GameObject name and leaves the child colliders as
 * disabled triggers.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 3D in game animal controller.
/// </summary>
[RequireComponent(typeof(Animator))]
public class AnimatorFSM : MonoBehaviour
{
    /// <summary>
    /// Motion type.
    /// </summary>
    public enum MotionType
    {
        Walk,
        Fly,
        Swim
    }

    /// <summary>
    /// Food type.
    /// </summary>
    public enum FoodType
    {
        None,
        Meat
    }

    /// <summary>
    /// Motion type of this GameObject.
    /// </summary>
    [SerializeField]
    private MotionType _motion;
    public MotionType Motion { get { return _motion; } }

    /// <summary>
    /// Blood volume of this animal.
    /// </summary>
    [SerializeField]
    private int _life;
    public int Life
    {
        get
        {
            return _life;
        }

        set
        {
            // A value equal to or above the current one is stored without a log or a state change,
            // so raising life never interrupts the running state.
            if (_life <= value)
            {
                _life = value;
                return;
            }

            _life = value;
            Debug.Log("_life:" + _life);
            // Only a drop reaches here. Example: at 100, assigning 80 sets Injure; at 10,
            // assigning -10 clamps to 0 and sets Death. Once life is 0, a further drop clamps
            // again and re-assigns Death, which the Status setter ignores because nothing changed.
            if (_life <= 0)
            {
                _life = 0;
                Status = _Status.Death;
            }
            else
            {
                Status = _Status.Injure;
            }
        }
    }

    /// <summary>
    /// Name of the animator integer parameter that mirrors Status.
    /// </summary>
    protected const string STATUS = "status";
    protected Animator _animator;
    #region Status.
    /// <summary>
    /// Animal status.
    /// </summary>
    public enum _Status
    {
        StandPose   = -1,
        Idle        = 0,
        Attack      = 1,
        Walk        = 2,
        WalkBack    = 3,
        Run         = 4,
        Eat         = 5,
        Roar        = 6,
        Surprised   = 7,
        Injure      = 8,
        Sleep       = 9,
        Death       = 10,
        Yes         = 11,
        No          = 12,
        Fly_Start   = 13,
        Fly         = 14,
        Fly_End     = 15,
        Die = 20,
        Jump        = 21,
        
        Max,
    }

    /// <summary>
    /// The default value 0 is Idle, so the StandPose assignment in OnEnable counts as a change and
    /// reaches the animator.
    /// </summary>
    private _Status status;
    public _Status Status
    {
        get
        {
            return status;
        }

        set
        {
            // Only a real change raises _isNewState and writes the parameter. Re-assigning the
            // current state neither restarts its coroutine nor touches the animator.
            if (status != value)
            {
                _isNewState = true;
                status = value;
                Debug.Log("status:" + status);
                _animator.SetInteger(STATUS, (int)value);
            }
        }
    }
    #endregion

    AudioSource audioSource;
    public AudioClip roarClip;

    /// <summary>
    /// FsmMain keeps looping only while this stays false.
    /// </summary>
    bool isStopCoroutine = false;


    /// <summary>
    /// Raised by the Status setter and cleared by FsmMain before each state coroutine starts. Every
    /// state coroutine polls it to know when to finish.
    /// </summary>
    protected bool _isNewState = false;

    protected virtual void Awake()
    {
        _colliders = GetComponentsInChildren<Collider>();
        if (_colliders == null)
        {
            Debug.LogError(gameObject.name);
        }

        // Colliders start as disabled triggers, and EnableCollider switches them on later, as the
        // subclasses do in gun mode.
        for (int i = 0; i < _colliders.Length; ++i)
        {
            _colliders[i].isTrigger = true;
        }
        EnableCollider = false;

        _animator = GetComponent<Animator>();        
        // An AudioSource is added when none exists, so Roar always has a source to play its clip
        // on.
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        _motion = MotionType.Walk;

        if (Load3DModelInfosAsset.Instance == null)
        {
            Debug.LogError(string.Empty);
        }

        // Walk stays the value if this lookup fails. Enum.Parse throws when the configured Motion
        // text is not a MotionType name, and Awake then stops here without loading Life.
        _motion = (MotionType)System.Enum.Parse(typeof(MotionType), Load3DModelInfosAsset.Instance.GetInfo(gameObject.name).Motion);
        // Assigning an initial life through the setter stores it silently when it is not lower than
        // the current value. A configured value below 0 takes the damage path and sets Death.
        Life = Load3DModelInfosAsset.Instance.GetInfo(gameObject.name).Life;
    }

    /// <summary>
    /// Waits one frame at a time until the Load3DModelInfosAsset instance exists, logging an error
    /// on each frame, then reads the motion type the same way Awake does.
    /// </summary>
    protected virtual IEnumerator PostAwake()
    {
        while (Load3DModelInfosAsset.Instance == null)
        {
            Debug.LogError(string.Empty);
            yield return null;
        }
        _motion = (MotionType)System.Enum.Parse(typeof(MotionType), Load3DModelInfosAsset.Instance.GetInfo(gameObject.name).Motion);
    }

    protected virtual void OnEnable()
    {
        // StandPose runs first and hands over to Idle when its clip is nearly finished.
        Status = _Status.StandPose;
        StartCoroutine(FsmMain());
    }

    protected virtual void OnDisable()
    {
        EnableCollider = false;
        // Stops both FsmMain and the running state coroutine; the next OnEnable starts a fresh
        // FsmMain.
        StopAllCoroutines();
    }

    protected IEnumerator FsmMain()
    {
        // The first state coroutine starts one frame after OnEnable.
        yield return null;
        while (!isStopCoroutine)
        {
            // The flag is cleared before the next state starts. A change that ended the previous
            // state therefore does not end the new one at once.
            _isNewState = false;
            // StartCoroutine with a string runs the coroutine method of that name on this
            // component. For example, Status Roar runs Roar().
            yield return StartCoroutine(status.ToString());
        }
    }

    protected virtual void Start()
    {

    }

    protected virtual void Update()
    {

    }

    protected virtual IEnumerator StandPose()
    {
        while (!_isNewState)
        {
            AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
            // The threshold is 0.95 rather than 1, so Idle takes over just before the StandPose
            // clip ends.
            if (stateInfo.normalizedTime > 0.95f)
            {
                Status = _Status.Idle;
            }
            yield return null;
        }
    }

    protected virtual IEnumerator Idle()
    {
        yield return null;
        while (!_isNewState)
        {
            yield return null;
        }
    }

    protected virtual IEnumerator Attack()
    {
        // Random.Range with int bounds excludes the upper bound, so the attack variant is 0, 1 or
        // 2.
        int index = Random.Range(0, 3);
        _animator.SetInteger(ATTACK, index);
        Debug.Log("AnimatorFSM.Attack(), Attack:" + index + ", _isNewState:" + _isNewState);
        yield return null;

        // Example: variant 2 gives the animator state name "Attack(1)_2".
        string stateName = _Status.Attack.ToString() + "(" + (int)_Status.Attack + ")";
        stateName += "_" + index;
        // Waits until the animator has entered the attack state, so the end check below reads the
        // attack clip and not the state being left. A new Status also ends this wait.
        while (true)
        {
            AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
            if (!stateInfo.IsName(stateName) && !_isNewState)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }

        while (!_isNewState)
        {
            AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
            if (stateInfo.normalizedTime >= 1.0f)
            {
                // At the end of the clip the animal returns to Idle with a random idle variant of
                // 0 to 2. That variant is written after the Status change.
                Status = _Status.Idle;
                index = Random.Range(0, 3);
                _animator.SetInteger(IDLE, index);
            }
            yield return null;
        }
    }

    protected virtual IEnumerator Walk()
    {
        yield return null;
        while (!_isNewState)
        {
            yield return null;
        }
    }

    protected virtual IEnumerator WalkBack()
    {
        yield return null;
        while (!_isNewState)
        {
            yield return null;
        }
    }

    protected virtual IEnumerator Run()
    {
        yield return null;
        while (!_isNewState)
        {
            yield return null;
        }
    }

    protected virtual IEnumerator Jump()
    {
        yield return null;

        // Same enter-then-finish pattern as Attack, using the state name "Jump(21)". The strict >
        // 1.0 check moves to Idle on the first frame after the clip's end.
        string stateName = _Status.Jump.ToString() + "(" + (int)_Status.Jump + ")";
        while (true)
        {
            AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
            if (!stateInfo.IsName(stateName) && !_isNewState)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }

        while (!_isNewState)
        {
            AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
            if (stateInfo.normalizedTime > 1.0f)
            {
                Status = _Status.Idle;
            }
            yield return null;
        }
    }

    protected virtual IEnumerator Eat()
    {
        yield return null;

        // Waits for "Eat(5)" to be entered, then returns to Idle after the clip has played once.
        string stateName = _Status.Eat.ToString() + "(" + (int)_Status.Eat + ")";
        while (true)
        {
            AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
            if (!stateInfo.IsName(stateName) && !_isNewState)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }

        while (!_isNewState)
        {
            AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
            if (stateInfo.normalizedTime > 1.0f)
            {
                Status = _Status.Idle;
            }
            yield return null;
        }
    }

    protected virtual IEnumerator Roar()
    {
        yield return null;

        string stateName = _Status.Roar.ToString() + "(" + (int)_Status.Roar + ")";
        while (true)
        {
            AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
            if (!stateInfo.IsName(stateName) && !_isNewState)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }

        // RoarSpeed is written only when a clip exists. Without a clip the animator parameter
        // keeps whatever value it had.
        if (roarClip != null)
        {
            _animator.SetFloat("RoarSpeed", roarSpeed);
            audioSource.PlayOneShot(roarClip);
        }
        else
        {
            Debug.LogWarning("AnimatorFSM.Roar(), there is no roarClip");
        }

        while (!_isNewState)
        {
            AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
            if (stateInfo.normalizedTime >= 1.0f)
            {
                Status = _Status.Idle;
            }
            yield return null;
        }

        // This point is reached when the roar finishes or is interrupted, so the sound is cut when
        // the state ends.
        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }
    }

    protected virtual IEnumerator Surprised()
    {
        yield return null;

        // Waits for "Surprised(7)" to be entered, then returns to Idle after the clip.
        string stateName = _Status.Surprised.ToString() + "(" + (int)_Status.Surprised + ")";
        while (true)
        {
            AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
            if (!stateInfo.IsName(stateName) && !_isNewState)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }

        while (!_isNewState)
        {
            AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
            if (stateInfo.normalizedTime > 1.0f)
            {
                Status = _Status.Idle;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Gun.
    /// </summary>
    /// <param name="damage"></param>
    public virtual void ApplyDamange(int damage)
    {
        // Goes through the Life setter, so a positive amount leads to Injure or Death. Zero or a
        // negative amount changes life without any state change.
        Life -= damage;
    }

    protected virtual IEnumerator Injure()
    {
        Debug.Log("AnimatorFSM.Injure(), _isNewState:" + _isNewState);
        yield return null;

        // Unlike the other states, this one compares the full path hash. The state must therefore
        // sit at "Base Layer.Injure(8)" on layer 0.
        string stateName = "Base Layer." + _Status.Injure.ToString() + "(" + (int)_Status.Injure + ")";
        while (true)
        {
            AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
            if (stateInfo.fullPathHash != Animator.StringToHash(stateName) && !_isNewState)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }

        while (!_isNewState)
        {
            AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
            if (stateInfo.normalizedTime > 1.0f)
            {
                Status = _Status.Idle;
            }
            yield return null;
        }
    }

    protected virtual IEnumerator Sleep()
    {
        yield return null;
        while (!_isNewState)
        {
            yield return null;
        }
    }

    protected virtual IEnumerator Death()
    {
        // Death holds until another Status is assigned; nothing in it leaves the state on its own.
        yield return null;
        while (!_isNewState)
        {
            yield return null;
        }
    }

    protected virtual IEnumerator Die()
    {
        yield return null;
        while (!_isNewState)
        {
            yield return null;
        }
    }

    protected virtual IEnumerator Yes()
    {
        yield return null;
        while (!_isNewState)
        {
            yield return null;
        }
    }

    protected virtual IEnumerator No()
    {
        yield return null;
        while (!_isNewState)
        {
            yield return null;
        }
    }


    /// <summary>
    /// Colliders that the game animal hold.
    /// </summary>
    protected Collider[] _colliders;
    /// <summary>
    /// Write-only switch for every collider found in Awake. It does nothing before Awake fills the
    /// array.
    /// </summary>
    public bool EnableCollider
    {
        set
        {
            if (_colliders != null)
            {
                for (int i = 0; i < _colliders.Length; ++i)
                {
                    _colliders[i].enabled = value;
                }
            }
        }
    }

    /// <summary>
    /// Speed of roar.
    /// </summary>
    [Range(0.1f, 2.0f)]
    public float roarSpeed = 1.0f;

    #region Fly
    /// <summary>
    /// Names of the animator integer parameters that pick the idle, attack and fly variants.
    /// </summary>
    protected const string IDLE = "idle";
    protected const string ATTACK = "attack";
    protected const string FLY = "fly";

    protected virtual IEnumerator Fly_Start()
    {
        yield return null;

        string stateName = _Status.Fly_Start.ToString() + "(" + (int)_Status.Fly_Start + ")";
        while (true)
        {
            AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
            if (!stateInfo.IsName(stateName) && !_isNewState)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }

        while (!_isNewState)
        {
            AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
            if (stateInfo.normalizedTime > 1.0f)
            {
                // Once the take-off clip has played through, the state moves to Fly rather than
                // Idle.
                Status = _Status.Fly;
            }
            yield return null;
        }
    }

    protected virtual IEnumerator Fly()
    {
        // The fly variant is 0 or 1 because the upper bound is excluded. After writing it, the
        // state holds until a new Status is assigned.
        int index = Random.Range(0, 2);
        _animator.SetInteger(FLY, index);
        Debug.Log("AnimatorFSM.Fly(), fly:" + index + ", _isNewState:" + _isNewState);
        yield return null;

        while (!_isNewState)
        {
            yield return null;
        }
    }

    protected virtual IEnumerator Fly_End()
    {
        yield return null;

        string stateName = _Status.Fly_End.ToString() + "(" + (int)_Status.Fly_End + ")";
        while (true)
        {
            AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
            if (!stateInfo.IsName(stateName) && !_isNewState)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }

        while (!_isNewState)
        {
            AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
            if (stateInfo.normalizedTime > 1.0f)
            {
                // After the landing clip the animal returns to Idle.
                Status = _Status.Idle;
            }
            yield return null;
        }
    }
    #endregion
}

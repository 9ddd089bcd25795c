/*
 * A hittable enemy whose durability drops with collisions, switching to hurt animations at two
 * thresholds, dying with a score reward and being removed by eliminate. OnCollisionEnter2D turns
 * each contact into damage, through calculateTotalHitPower for tagged hitters or its own power
 * times impact speed for terrain, and passes it to hit. The integer _state gates collisions and
 * guards die against repeats, while Idle reschedules itself with Invoke to play random idle
 * animations and sounds.
 */
using System;
using UnityEngine;

[RequireComponent (typeof (Collider2D))]
[RequireComponent (typeof (Animator))]
[RequireComponent (typeof (AudioSource))]
public class Enemy : HitterAbstract, IHittable
{

    public const int STATE_INITIALIZING = 0;
    public const int STATE_WAITING = 1;
    public const int STATE_FLYING = 3;
    public const int STATE_HITTING = 4;
    public const int STATE_DYING = 5;
    public const int STATE_ELIMINATED = 6;

    [SerializeField]
    private int DT_HURT = 40;
    [SerializeField]
    private int DT_HURTBAD = 20;
    [SerializeField]
    private float _hitPower = 4;
    private Animator _animator;
    [SerializeField]
    private AudioClip _sndHit;
    [SerializeField]
    private AudioClip _sndDead;
    private bool _hurt;
    [SerializeField]
    private float _durability;
    [SerializeField]
    private int _rewardOnHit = 10;
    [SerializeField]
    private int _rewardOnDie = 5000;
    private int _state;

    [SerializeField]
    protected int _idleAnimCount;
    [SerializeField]
    protected float _idleAnimMin;
    [SerializeField]
    protected float _idleAnimMax;

    [SerializeField]
    private AudioClip[] _idleSounds;

    [SerializeField]
    private GameObject _eliminateEffectPRFB;

    public Animator Animator
    {
        get { return _animator; }
    }

    public int _State
    {
        set { _state = value; }
    }

    #region implement from HitterAbstract
    public override float getHitPower()
    {
        return _hitPower;
    }
    #endregion

    private void Awake()
    {

    }

    private void Start()
    {
        _state = STATE_INITIALIZING;
        if (_idleAnimCount > 0)
        {
            // The idle loop only starts when there are idle animations; each Idle call then
            // schedules the next one.
            Invoke("Idle", UnityEngine.Random.Range(_idleAnimMin, _idleAnimMax));
        }
        _animator = GetComponent<Animator>();
    }

    // Called by Initing animation when ends.
    public void finishInit()
    {
        _state = STATE_WAITING;
    }

    private void Update()
    {
        // Looks up the EnemyLife object every frame and shows the current durability on its
        // GUIText when present.
        if (UnityEngine.GameObject.Find("EnemyLife") != null)
        {
            GUIText gui = UnityEngine.GameObject.Find("EnemyLife").guiText;
            gui.text = "EnemyLife: " + _durability;
        }
    }

    #region collision checking
    private void OnCollisionEnter2D(Collision2D coll)
    {
        // Contacts during initialization or dying deal no damage.
        if (_state != STATE_INITIALIZING && _state != STATE_DYING)
        {
            if (coll.gameObject.CompareTag("Character"))
            {
                float power = calculateTotalHitPower(
                                      coll.gameObject.GetComponent<HitterAbstract>());
                hit(power);

                if (_durability > 0)
                {
                    // The cast binds to power before the multiply, so power 2.7 with reward 10
                    // scores 20; only hits the enemy survives score here, while a killing hit gets
                    // _rewardOnDie from die instead.
                    int score = (int)power * _rewardOnHit;
                    if (score > 0)
                    {
                        InGame.Instance.addToScore(score, transform.position, new Quaternion(0f, 0f, 0f, 0f));
                    }
                }
            }
            else if (coll.gameObject.CompareTag("Obstacle"))
            {
                float power = calculateTotalHitPower(
                                        coll.gameObject.GetComponent<HitterAbstract>());

                hit(power);
            }
            else if (coll.gameObject.CompareTag("Terrain"))
            {
                // Terrain is not read as a HitterAbstract, so damage is this enemy's power times
                // impact speed, with no minimum speed.
                float power = getHitPower() * coll.relativeVelocity.magnitude;

                hit(power);
            }
            else if (coll.gameObject.CompareTag("Enemy"))
            {
                float power = calculateTotalHitPower(
                                    coll.gameObject.GetComponent<HitterAbstract>());
                hit(power);
            }
        }
    }
    #endregion

    #region hit Behaviors
    private void hurt()
    {
        _hurt = true;
        _animator.SetTrigger("Hurt");
    }

    private void hurtBad()
    {
        _hurt = true;
        _animator.SetTrigger("HurtBad");
    }
    private void stopHurting()
    {
        if (_hurt)
        {
            _hurt = false;
            _animator.SetBool("Hurt", false);
        }
    }

    public void hit(float damage)
    {
        // Zero or negative damage, as calculateTotalHitPower returns below its speed threshold,
        // changes nothing and plays no sound.
        if (damage <= 0)
        {
            return;
        }

        _durability -= damage;
        if (_sndHit != null)
        {
            audio.clip = _sndHit;
            audio.Play();
        }

        // Checked from most to least severe: with durability 50, a hit of 15 leaves 35 and plays
        // Hurt; another 20 leaves 15, at or below DT_HURTBAD of 20, and plays HurtBad.
        if (_durability <= 0)
        {
            die();
        }
        else if (_durability <= DT_HURTBAD)
        {
            // Hurt bad
            hurtBad();
        }
        else if (_durability <= DT_HURT)
        {
            // Hurt
            hurt();
        }
    }
    #endregion

    #region Die and Eliminate Behavior
    public void die()
    {
        // The guard keeps later hits from re-running die, so the death reward is added once.
        if (_state == STATE_DYING || _state == STATE_ELIMINATED)
        {
            return;
        }

        _animator.SetBool("Die", true);
        _state = STATE_DYING;

        InGame.Instance.addToScore(_rewardOnDie, transform.position, new Quaternion(0f, 0f, 0f, 0f));      
    }

    private void eliminate()
    {
        // The effect prefab is spawned at this position and the death sound plays on the
        // instance's own AudioSource, which is a separate object from the one Destroy removes.
        _state = STATE_ELIMINATED;

        if (_eliminateEffectPRFB != null)
        {
            GameObject blowInstance = Instantiate(_eliminateEffectPRFB, transform.position, _eliminateEffectPRFB.transform.rotation) as GameObject;
            if (_sndDead != null)
            {
                blowInstance.audio.clip = _sndDead;
                blowInstance.audio.Play();
            }
        }

        Destroy(gameObject);
    }
    #endregion

    #region Animations
    protected virtual void Idle()
    {
        // Random.Range with ints excludes the upper bound, so value runs 1 to _idleAnimCount; with
        // 3 animations and 2 sounds, value 3 plays no sound.
        int value = UnityEngine.Random.Range(1, _idleAnimCount + 1);
        Animator.SetInteger("Idle", value);

        if (value <= _idleSounds.Length)
        {
            if (_idleSounds[value - 1] != null && audio != null)
            {
                audio.clip = _idleSounds[value - 1];
                audio.Play();
            }
        }

        Invoke("Idle", UnityEngine.Random.Range(_idleAnimMin, _idleAnimMax));
    }

    protected  virtual void IdleStop()
    {
        // Setting Idle to 0 clears the chosen idle animation.
        Animator.SetInteger("Idle", 0);
    }

    #endregion
}

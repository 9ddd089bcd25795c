/*
 * A breakable piece that loses durability when it collides with characters, other obstacles,
 * terrain and enemies. It plays hit and hurt sounds, and once durability reaches zero it pays a
 * reward, spawns an effect and destroys itself. The Animator receives the remaining fraction of
 * the starting durability so the visuals can track damage. Collisions are ignored until finishInit
 * moves it out of the initializing state.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Collider2D))]
public class Obstacle : HitterAbstract, IHittable
{
  public const int STATE_INITIALIZING = 0;
  public const int STATE_HEALTHY = 1;
  public const int STATE_DAMAGED = 2;
  public const int STATE_DYING = 3;
  public const int STATE_ELIMINATED = 4;

  Animator _animator;

  [SerializeField]
  AudioClip _sndHit;
  [SerializeField]
  AudioClip _sndHurt;
  [SerializeField]
  AudioClip _sndDead;

  [SerializeField]
  int DT_HURT = 120;

  bool _hurt;
  [SerializeField]
  float _durability;
  float m_initialDurability;
  int _state;

  [SerializeField]
  protected GameObject _eliminateEffectPRFB;
  [SerializeField]
  float _hitPower = 2;
  [SerializeField]
  int _rewardOnHit = 10;
  [SerializeField]
  int _rewardOnDie = 500;

  #region PUBLIC_METHODS
  public int _State
  {
    get { return _state; }
    set { _state = value; }
  }
  public override float getHitPower()
  {
    return _hitPower;
  }

  void Awake()
  {
    // Captured in Awake, before any hit can land, as the divisor for the Animator's durability
    // ratio.
    m_initialDurability = _durability;
  }

  void Start ()
  {
    _state = STATE_INITIALIZING;

    _animator = GetComponent<Animator>();
    _animator.SetFloat("Durability", _durability / m_initialDurability);
  }

  public void finishInit()
  {
    _state = STATE_HEALTHY;
  }

  void OnCollisionEnter2D(Collision2D coll)
  {
    // Initializing and dying obstacles take no collision damage.
    if (_state != STATE_INITIALIZING && _state != STATE_DYING)
    {
      if (coll.gameObject.CompareTag("Character"))
      {
        float total_hitPower = calculateTotalHitPower(coll.gameObject.GetComponent<HitterAbstract>());
        hit(total_hitPower);

        // A blow that breaks the obstacle earns only the death reward paid in die, not the hit
        // reward.
        if (_durability > 0)
        {
          // The cast truncates the hit power before multiplying, e.g. 2.7 with a reward of 10
          // gives 20, and any power below 1 scores nothing.
          int reward = (int)total_hitPower * _rewardOnHit;
          if (reward > 0)
            InGame.Instance.addToScore(reward, transform.position, new Quaternion(0,0,0,0));
        }
      }
      else if (coll.gameObject.CompareTag("Obstacle"))
      {
        float total_hitPower = calculateTotalHitPower(coll.gameObject.GetComponent<HitterAbstract>());
        hit(total_hitPower);
      }
      else if (coll.gameObject.CompareTag("Terrain"))
      {
        // Terrain impacts use this obstacle's own hit power times the impact speed, e.g. 2 × 5
        // gives 10.
        float total_hitPower = getHitPower() * coll.relativeVelocity.magnitude;
        hit(total_hitPower);
      }
      else if (coll.gameObject.CompareTag("Enemy"))
      {
        float total_hitPower = calculateTotalHitPower(coll.gameObject.GetComponent<HitterAbstract>());
        hit(total_hitPower);
      }
    }
  }

  void hurt()
  {
    // The hurt sound plays only once, the first time durability drops to DT_HURT or below.
    if (_hurt == false)
    {
      _hurt = true;
      if (_sndHurt != null)
      {
        audio.clip = _sndHurt;
        audio.Play();
      }
    }
  }

  public void hit(float damage)
  {
    // Zero or negative damage changes nothing and plays no sound.
    if (damage > 0)
    {
      if (_sndHit != null)
      {
        audio.clip = _sndHit;
        audio.Play();
      }

      _durability -= damage;
      _animator.SetFloat("Durability", _durability / m_initialDurability);

      if (_durability <= DT_HURT)
        hurt();

      if (_durability <= 0)
        die();
    }
  }

  public void die()
  {
    // Guards against paying the death reward twice.
    if (_state != STATE_DYING && _state != STATE_ELIMINATED)
    {
      _durability = 0;
      _animator.SetFloat("Durability", 0);
      _state = STATE_DYING;

      InGame.Instance.addToScore(_rewardOnDie, transform.position, new Quaternion(0,0,0,0));

      eliminate();
    }
  }

  public void eliminate()
  {
    _state = STATE_ELIMINATED;

    if (_eliminateEffectPRFB != null)
    {
      GameObject effGO = (GameObject)Instantiate(_eliminateEffectPRFB, transform.position, _eliminateEffectPRFB.transform.rotation);

      if (_sndDead != null)
      {
        effGO.audio.clip = _sndDead;
        effGO.audio.Play();
      }
    }

    Destroy(gameObject);
  }
  #endregion
}

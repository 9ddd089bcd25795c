/*
 * A launched character whose special ability, triggered by a tap, fires a ring of raycasts that
 * damages every hittable object within reach, then slows game time until the ring has finished.
 * Each tap spends one charge, and being hurt outside an attack drops all remaining charges. The
 * first ray fires at once along the character's right axis. The rest are coroutines spaced round
 * the circle and released one after another.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Collider2D))]
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Animator))]
public class Samurai : Character
{
  [SerializeField, Range(0, 16)]
  protected int m_charges;
  [SerializeField, Range(0, 32)]
  protected float m_attackRadius;
  [SerializeField, Range(0, 4096)]
  protected float m_attackSpeed;
  [SerializeField, Range(0, 32768)]
  protected float m_attackDamage;
  [SerializeField, Range(1, 32)]
  protected int m_rayCount;
  [SerializeField, Range(0, 2)]
  protected float m_timeMotion;
  [SerializeField]
  AudioClip m_soundAttack;
  [SerializeField]
  bool m_debug;

  protected bool m_touchEnabled;
  protected List<Vector2> m_attackInstances;
  protected List<Ray2D> m_rays;
  protected List<IHittable> m_blastHistory;
  protected float m_previousTime;
  protected bool _attacking;

  #region PUBLIC_METHODS
  public bool TouchEnabled { get { return m_touchEnabled; } set { m_touchEnabled = value; } }
  #endregion

  #region PROTECTED_METHODS
  protected override void Awake_Inherit()
  {
    base.Awake_Inherit();
    m_touchEnabled = true;
    m_previousTime = Time.timeScale;
    if (m_debug)
      m_rays = new List<Ray2D>();
    m_attackInstances = new List<Vector2>();
  }

  protected override void Start_Inherit()
  {
    base.Start_Inherit();
  }

  protected override void Update_Inherit()
  {
    base.Update_Inherit();

    if (TouchEnabled)
    {
      foreach (Touch touch in Input.touches)
      {
        if (touch.phase == TouchPhase.Began)
          OnPointerDown(touch.position, touch.fingerId);
      }
    }

    if (m_debug)
    {
      foreach (Ray2D r in m_rays)
        Debug.DrawLine(r.origin, r.origin + r.direction * m_attackRadius);
    }
  }

  void OnPointerDown(Vector2 position, int touchId)
  {
    // Attacks only while _State is Special, a charge remains and UIOverlap reports nothing under the
    // finger.
    if (_State == StateEnum.Special)
      if (m_charges > 0)
        if (UIOverlap(position) == false)
        {
          Attack();
          m_charges--;
        }
  }

  public virtual void Attack()
  {
    Attack(m_attackRadius, m_attackDamage, m_attackSpeed, m_rayCount);
  }

  public virtual void Attack( float radius, float damage, float speed, int iterations )
  {
    GetComponent<Animator>().SetTrigger("Attack");

    if (m_soundAttack != null)
    {
      audio.clip = m_soundAttack;
      audio.Play();
    }

    m_blastHistory = new List<IHittable>();

    Vector2 acPos = transform.position;
    Vector2 direction = transform.right;

    Blast(direction, damage, radius);

    direction = transform.up;
    float angle = Mathf.Atan2(direction.y, direction.x);
    float delay = 0;
    // Starting from transform.up, the rays step clockwise by a full turn divided by the ray count,
    // each released delayDelta later. With 8 rays and speed 16 that is 45 degrees and 0.5 seconds
    // apart, so the delays run from 0 to 3.5.
    float scaleDelta = 6.2831855f / iterations;
    float delayDelta = 0;
    // A speed of zero leaves every delay at zero, so all rays fire without spacing.
    if (speed > 0)
      delayDelta = iterations / speed;
    for (int i = 0; i < iterations; i++)
    {
      StartCoroutine(Blast(direction, damage, radius, delay));
      angle -= scaleDelta;
      delay += delayDelta;
      direction.x = Mathf.Cos(angle);
      direction.y = Mathf.Sin(angle);
    }

    // The loop leaves delay one step past the last ray (4 seconds in the example), so normal time
    // returns after the whole ring. Invoke and WaitForSeconds both count scaled time, so slow
    // motion stretches this in real seconds.
    ChangeTime(m_timeMotion);
    _attacking = true;
    Invoke("RestoreTime", delay);

    if (m_debug)
      Invoke("ClearRay", 16);
  }

  protected virtual void Blast( Vector2 direction, float damage, float radius )
  {
    if (m_debug)
      m_rays.Add(new Ray2D(transform.position, direction));

    // Every collider along the ray within the radius is considered, not only the first.
    RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, direction, radius);

    foreach (RaycastHit2D h in hits)
    {
      if (h.collider != collider2D)
      {
        IHittable hit = null;
        // Takes the first component that implements IHittable; colliders without one are passed
        // over.
        MonoBehaviour[] hittables = h.collider.GetComponents<MonoBehaviour>();
        foreach (MonoBehaviour mb in hittables)
        {
          if (mb is IHittable)
          {
            hit = mb as IHittable;
            break;
          }
        }
        if (hit != null)
        {
          bool canBlast = !m_blastHistory.Contains(hit);

          if (canBlast)
          {
            hit.hit(damage);
            m_blastHistory.Add(hit);
          }
        }
      }
    }
  }

  protected virtual IEnumerator Blast( Vector2 direction, float damage, float radius, float delay )
  {
    yield return new WaitForSeconds(delay);
    Blast(direction, damage, radius);
  }

  protected virtual void Blast(IHittable h, float damage)
  {
    if (h != null)
      h.hit(damage);
  }

  protected virtual IEnumerator Blast(IHittable h, float damage, float delay)
  {
    yield return new WaitForSeconds(delay);
    Blast(h, damage);
  }

  protected virtual void ChangeTime( float scale )
  {
    // Saves the scale in force, unless an attack already slowed it, so RestoreTime returns to it
    // rather than to a fixed 1.
    if (!_attacking)
      m_previousTime = Time.timeScale;
    Time.timeScale = scale;
  }

  protected virtual void RestoreTime()
  {
    _attacking = false;
    Time.timeScale = m_previousTime;
  }

  void ClearRay()
  {
    m_rays.Clear();
  }

  public override void eliminate()
  {
    RestoreTime();
    base.eliminate();
  }

  public override void hurt()
  {
    // While attacking, the hurt is ignored; otherwise the remaining special charges are lost.
    if (!_attacking)
    {
      base.hurt();

      m_charges = 0;
    }
  }

  public override bool SpecialUsed()
  {
    // Reports the special as used unless _State is Special and charges remain.
    if (_State == StateEnum.Special)
      if (m_charges <= 0)
        return true;
      else
        return false;
    else
      return true;
  }
  #endregion
}

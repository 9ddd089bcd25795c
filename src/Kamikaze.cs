/*
 * A character that, in its special state, can explode while it still has charges, either when a
 * touch begins outside the UI or when it is hurt. Explode plays the trigger and sound, spawns the
 * effect prefab, then finds every other collider with a Rigidbody2D within the radius and starts
 * one delayed Blast per body. Each delay is distance divided by wave speed, so farther bodies are
 * hit later; Blast then pushes the body and damages its first IHittable component, scaled down by
 * distance.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Collider2D))]
public class Kamikaze : Character
{	
	[SerializeField]
	[Range(0f, 32f)]protected float m_explosionRadius = 0f;           // The radius of the explosion effect.
	[Range(0f, 32768f)]
	[SerializeField]protected float m_explosionPower = 0f;            // The power applied to the explosion effect.
	[SerializeField]
	[Range(Mathf.Epsilon, 32f)]
	protected float m_waveSpeed = 0f;
	[Range(0f, 32768f)]
	[SerializeField]protected float m_explosionDamage = 0f;
	[Range(0f, 16f)]
	[SerializeField]protected int m_charges = 0;
	
	[SerializeField]
	private GameObject m_explosionPRFB;
	[SerializeField]
	private AudioClip m_soundAttack;
	
	protected bool m_touchEnabled;

	public bool TouchEnabled 
	{
		get { return m_touchEnabled; }
		set { m_touchEnabled = value; }
	}

	protected override void Awake_Inherit()
	{
		base.Awake_Inherit ();
		m_touchEnabled = true;
	}

	protected override void Update_Inherit ()
	{
		base.Update_Inherit ();
		// The if guards only the foreach below it; each new touch is checked for an explosion.
		if (TouchEnabled)
		
			foreach (Touch touch in Input.touches)
			{
				if (touch.phase == TouchPhase.Began)
				{
					OnPointerDown (touch.position, touch.fingerId);
				}
			}
	}

	public override void hurt()
	{
		// Being hurt in the special state also uses a charge to explode, before the base hurt
		// logic runs.
		if (_State == StateEnum.Special && m_charges > 0)
		{
			Explode ();
			m_charges --;
		}
		base.hurt ();
	}
	
	private void OnPointerDown(Vector2 position, int touchId)
	{
		// Touches that land on UI elements do not trigger the explosion.
		if (_State == StateEnum.Special && m_charges > 0
		    && !UIOverlap (position))
		{
			Explode ();
			m_charges --;
		}
	}
	
	public virtual void Explode()
	{
		Explode (m_explosionRadius, m_explosionPower, m_waveSpeed);
	}
	
	public virtual void Explode(float radius, float power, float speed)
	{
		if (Animator != null)
		{
			Animator.SetTrigger("Explode");
		}
		
		if(m_soundAttack != null)
		{
			audio.clip = m_soundAttack;
			audio.Play();
		}
		
		if (m_explosionPRFB != null)
		{
			Instantiate(m_explosionPRFB,transform.position, m_explosionPRFB.transform.rotation);
		}
		
		// find all the rigidbodies within the explosion radius
		
		Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, radius);
		
		foreach(Collider2D col in cols)
		{
			// Skips this character's own collider and any collider without a Rigidbody2D.
			if(col.collider2D != collider2D && col.rigidbody2D != null)
			{
				Vector2 direction = col.transform.position-transform.position;
				Vector2 unitForce = direction.normalized;
				// Distance La Explosion y el outcast.
				float dist = direction.magnitude;
				// Force falls off linearly to the rim: radius 4, power 100 and distance 1 give 75;
				// with wave speed 2 that body is hit after 0.5 seconds.
				float force = (1 - (dist / radius)) * power;
				StartCoroutine(Blast(col.rigidbody2D, unitForce*force, transform.position, dist/speed));
			}
		}
	}
	
	protected virtual IEnumerator Blast (Rigidbody2D body, Vector2 force, Vector2 explotionCenter, float delay)
	{		
		yield return new WaitForSeconds(delay);
		// The body may have been destroyed during the delay.
		if(body!=null)
		{
			body.AddForceAtPosition(force, explotionCenter);
			IHittable hittable = null;
			foreach (MonoBehaviour mono in body.GetComponents<MonoBehaviour>())
			{
				if (mono is IHittable)
				{ 
					hittable = (IHittable)mono;
					break;
				}
			}
			if (hittable != null) {
				Vector2 reciverPosition = body.transform.position;
				
				// Damage uses the body's position after the delay, not at the moment of the
				// explosion: 100 damage at 2 units away deals 50.
				hittable.hit(m_explosionDamage / (reciverPosition - explotionCenter).magnitude);
			}
		}
	}
	
	public override void eliminate ()
	{
		base.eliminate ();
	}

	public override bool SpecialUsed ()
	{
		// Outside the special state this always reports the special as used; inside it, only once
		// the charges run out.
		return _State == StateEnum.Special ? m_charges <= 0 : true;
	}
}

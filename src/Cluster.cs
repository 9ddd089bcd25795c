/*
 * A Character that, while in the Special state with charges left, splits into a fan of
 * ClusterBullet copies either on a new touch or when hurt, spending one charge per split. Each
 * split plays the attack sound and turns off Character-to-Character collisions for one second, so
 * the spawned bullets do not hit the cluster or each other. While flying, the body turns to face
 * its velocity. Dying also kills every spawned bullet that still exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof(Animator))]
[RequireComponent(typeof(Collider2D))]
[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(AudioSource))]
public class Cluster : Character
{
	[SerializeField]
	ClusterBullet m_bulletPRFB;
	
	[SerializeField]
	int m_bulletCount;

	[SerializeField]
	[Range(0, 2)]
	float m_bulletDistanceFactor;

	[SerializeField]
	[Range(0, 16)]
	int m_charges;

	[SerializeField]
	AudioClip m_soundAttack;

	/// <summary>
	/// Keeps every spawned bullet so that die can take them down with the cluster.
	/// </summary>
	List<ClusterBullet> m_bullets;

	protected bool m_touchEnabled;

	public bool TouchEnabled {
		get {
			return m_touchEnabled;
		}

		set {
			m_touchEnabled = value;
		}
	}

	protected override void Awake_Inherit ()
	{
		base.Awake_Inherit();
		m_touchEnabled = true;
		m_bullets = new List<ClusterBullet>();
	}

	protected override void Update_Inherit ()
	{
		base.Update_Inherit();

		#region Check touch event 

		if(TouchEnabled)
		{
			foreach(Touch touch in Input.touches)
			{
				// Only the Began phase counts, so a held finger fires once per press.
				if(touch.phase == TouchPhase.Began)
					OnPointerDown(touch.position, touch.fingerId);
			}
		}
		#endregion 
	}
	
	public override void hurt ()
	{
		if(_State == StateEnum.Special && m_charges > 0)
		{
			Fire();
			m_charges--;
		}
		base.hurt ();
	}

	void OnPointerDown(Vector2 position, int touchId)
	{
		// Touches that UIOverlap reports as over the interface are ignored.
		if(_State == StateEnum.Special && m_charges > 0 
		   && !UIOverlap(position) && _State == StateEnum.Special)
		{
			Fire();
			m_charges--;
		}
	}

	protected override void Update_Flying ()
	{
		base.Update_Flying ();

		var angles = transform.eulerAngles;
		// Atan2 of the velocity gives the heading in degrees, so the sprite points along its
		// travel direction.
		angles.z = Mathf.Atan2(rigidbody2D.velocity.y, rigidbody2D.velocity.x) * Mathf.Rad2Deg;
		transform.eulerAngles = angles;
	}

	public virtual void Fire()
	{
		if(Animator != null)
			Animator.SetTrigger("Fire");

		if(m_soundAttack != null)
		{
			audio.clip = m_soundAttack;
			audio.Play();
		}

		int layer = LayerMask.NameToLayer("Character");
		Physics2D.IgnoreLayerCollision(layer, layer, true);

		// CollideAgain restores the collisions disabled just above.
		Invoke("CollideAgain", 1.0f);

		// Bullets alternate above and below the path with growing offsets. With 4 bullets and a
		// distance factor of 1, the offset step is PI/8 ≈ 0.39, giving +0.39, -0.39, +0.79 and
		// -0.79.
		float factor = Mathf.PI/(2 * m_bulletCount);

		float upCount = 0, downCount = 0;
		for(int i = 0; i < m_bulletCount; i++)
		{
			ClusterBullet newObj = ((GameObject)Instantiate(m_bulletPRFB.gameObject, transform.position, transform.rotation)).GetComponent<ClusterBullet>();
			m_bullets.Add(newObj);

			// Load current velocity
			Vector2 normal = rigidbody2D.velocity.normalized;
			float magnitude = rigidbody2D.velocity.magnitude;

			if(i%2 == 0)
			{
				upCount++;

				Vector2 direction = transform.TransformDirection(0, factor * upCount * m_bulletDistanceFactor, 0);
				normal += direction;
			}
			else 
			{
				downCount++;

				Vector2 direction = transform.TransformDirection(0, factor * downCount * m_bulletDistanceFactor, 0);
				normal -= direction;
			}
			
			// The offset direction is scaled by the cluster's speed and clamped, so no bullet
			// moves faster than the cluster.
			Vector2 newVelocity = Vector2.ClampMagnitude(normal * magnitude, magnitude);
			newObj.rigidbody2D.velocity = newVelocity;
		}
	}

	void CollideAgain()
	{
		int layer = LayerMask.NameToLayer("Character");
		Physics2D.IgnoreLayerCollision(layer, layer, false);
	}

	public override void die ()
	{
		base.die ();

		foreach(ClusterBullet bullet in m_bullets)
		{
			if(bullet != null)
				bullet.die();
		}
	}

	public override void eliminate ()
	{
		base.eliminate ();
	}

    public override bool SpecialUsed()
    {
        // Returns false only while in Special with charges remaining.
        return _State == StateEnum.Special && m_charges > 0 ? false : true;
    }
}

/*
 * A power-up that fires a volley of projectile characters from above the view toward a touched
 * point. Use() only arms it; while armed and touch-enabled, Update turns each ended touch that is
 * not over a UI collider into a volley. Each volley spawns rounds with growing delay and side
 * offset, takes one store item, plays a sound, drops a marker at the target and schedules End,
 * which disarms it and counts the use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class PwpAirstrike : MonoBehaviour, IPowerup
{
    [SerializeField]
	private int m_ammunition;
	[SerializeField]
	private Vector3 m_ammoAnchor;
	[SerializeField]
	private Vector3 m_launchAnchor;
	[SerializeField, Range(0f, 2f)]
	private float m_ammoDelay;
	[SerializeField]
	private float m_power;
	[SerializeField]
	private Character m_ammoPRFB;
	[SerializeField]
	private AudioClip m_launchSound;
	[SerializeField]
	private SelfDestroyer _blankPrefab;

    private Market.Ticket m_ticket;
    private bool m_using;
	private bool m_cancelled;
    private int m_useN;

	private bool _touchEnabled;

	// Unity functions
	private void Awake()
	{
		m_using = false;
		m_cancelled = false;
		if (Market.Store.Instance != null)
		{
			m_ticket = Market.Store.Instance.FindTicket("powerup-air-attack");
		}
		m_useN = 0;
	}
	
	private void Update()
	{
		if (_touchEnabled && m_using)
		{
			foreach (Touch touch in Input.touches)
			{
				if (touch.phase == TouchPhase.Ended)
				{
					Vector3 touchPosition = new Vector3();
					touchPosition.x = touch.position.x;
					touchPosition.y = touch.position.y;

					if (!UIOverlap(touchPosition))
					{
						Use (touchPosition);
					}
				}
			}
		}
	}
	// ---------------

	// Functions
	public void Destroy()
	{
		Destroy(gameObject);
	}

	public void Use(Vector3 touchPosition)
	{
		Use(
			LaunchPosition(touchPosition),
			Camera.main.ScreenToWorldPoint(touchPosition)
			);
	}

	private void Use(Vector3 launch, Vector3 target)
	{   
		m_using = true;

		// Calculate launch vector
		Vector2 v = target - launch;
		Vector2 up = v.normalized;
		// Any target at or left of the launch x gives -1, which mirrors the per-round anchor
		// offset.
		float orientation = (v.x > 0) ? 1 : -1;
		Vector2 velocity = Vector2.zero;

		// Velocity has length m_power in the aimed direction, or is zero when target and launch
		// coincide in x and y.
		velocity = Vector2.ClampMagnitude(up * m_power, m_power);
		
		// Start the launching
		for (int i = 0; i < m_ammunition; i++)
		{
			// Round i is shifted by i anchors and delayed by i times m_ammoDelay: with 3 rounds
			// and 0.5 s they fire at 0, 0.5 and 1 s, and round 0 is launched at once without a
			// coroutine.
			Vector3 anchor = m_ammoAnchor * i * orientation;
			float delay = m_ammoDelay * i;

			if (delay > 0)
			{
				StartCoroutine(LaunchAmmo(m_ammoPRFB, launch + anchor, velocity, m_ammoPRFB.transform.rotation, delay));
			}
			else
			{
				LaunchAmmo(m_ammoPRFB, launch + anchor, velocity, m_ammoPRFB.transform.rotation);
			}
		}
		
		// If there is a store, consumes an item
        if (Market.Store.Instance != null)
        {
            Market.Store.Instance.Take(m_ticket, 1);
			Market.Store.Instance.Save();
        }

		if (m_launchSound != null && audio != null)
		{
			audio.clip = m_launchSound;
			audio.Play();
		}

		if (_blankPrefab != null)
		{
			Vector3 blankPosition = target;
			blankPosition.z = 0;
			SelfDestroyer blank = (SelfDestroyer) Instantiate(_blankPrefab, blankPosition, Quaternion.identity);

			blank.Invoke("Destroy", 1.5f);
		}

		// Finish
		Invoke("End", m_ammoDelay * m_ammunition);
	}

	public void Use()
	{
		m_using = true;
	}
	
	protected virtual void End()
	{
		// Runs m_ammoDelay times m_ammunition seconds after a volley, for example 1.5 s for 3
		// rounds at 0.5 s; once m_useN is above 0 and m_using is false, IsDepleted is true.
		m_using = false;
		m_useN++;
	}

	protected virtual IEnumerator LaunchAmmo(Character ammo, Vector3 position, Vector2 velocity, Quaternion rotation, float delay)
	{
		yield return new WaitForSeconds(delay);
		LaunchAmmo(ammo, position, velocity, rotation);
	}

	// Ammo starter
	protected virtual void LaunchAmmo(Character ammo, Vector3 position, Vector2 velocity, Quaternion rotation)
	{
		GameObject gobj = (GameObject)Instantiate(ammo.gameObject, position, rotation);
		Character character = gobj.GetComponent<Character>();
		
		// Turns physics on so the assigned velocity moves the clone.
		if (character.rigidbody2D.isKinematic)
		{
			character.rigidbody2D.isKinematic = false;
		}
		
		character.rigidbody2D.velocity = velocity;
		// Spin is random within plus or minus the speed converted with Rad2Deg, in degrees per
		// second.
		character.rigidbody2D.angularVelocity = Random.Range(
			-velocity.magnitude * Mathf.Rad2Deg,
			velocity.magnitude * Mathf.Rad2Deg
			);
		character.fly();
	}
	
	// Get launch position
	protected virtual Vector3 LaunchPosition(Vector3 screen)
	{
		Vector3 launch = Camera.main.ScreenToWorldPoint(screen);

		// Modifies X coordinate
		if (Camera.main.ScreenToViewportPoint(screen).x > .5f)
		{
			// A touch on the right half of the viewport moves the launch point left by
			// m_launchAnchor.x, and one on the left half moves it right.
			launch.x -= m_launchAnchor.x;
		}
		else
		{
			launch.x += m_launchAnchor.x;
		}
		
		// Modifies Y coordinate
		launch.y += Camera.main.transform.position.y - launch.y + Camera.main.orthographicSize + m_launchAnchor.y;
		
		// Modifies Z coordinate
		launch.z += m_launchAnchor.z;
		
		// By here y equals camera y plus orthographicSize plus m_launchAnchor.y, whatever the
		// touch height: camera y 2, size 5 and anchor y 1 give 8.
		return launch;
	}

	public virtual void Cancel()
	{
		m_using = false;
		m_cancelled = true;
	}
	// ----

	// This function is not relative to powerup properly
	// it is for check if Input.mousePosition overlaps
	// an other object on the screen
	protected virtual bool UIOverlap(Vector3 screenPoint)
	{
		bool overlap = false;

		foreach (Camera cam in Camera.allCameras)
		{
			Vector3 worldPoint = cam.ScreenToWorldPoint(screenPoint);
			// Only colliders on the layer named UI count, and the first camera that finds one ends
			// the search.
			Collider2D collider = Physics2D.OverlapPoint(worldPoint, 1 << LayerMask.NameToLayer("UI"));
			
			if (collider != null)
			{
				overlap = true;
				break;
			}
		}

		return overlap;
	}

	public bool IsUsable()
	{
		if (Market.Store.Instance != null)
		{
			// A cancelled or depleted airstrike is never usable; otherwise, with a store present,
			// the ticket must also be equipped.
			return (!IsDepleted() && !m_cancelled) ? Market.Store.Instance.IsEquipped(m_ticket) : false;
		}

		return (!IsDepleted() && !m_cancelled) ? true : false;
	}
		
	public bool IsBeingUsed()
	{
		return m_using;
	}

	public bool IsDepleted()
	{
		return (WasUsed() && !IsBeingUsed()) ? true : false;
	}

	public bool WasUsed()
	{
		return (m_useN > 0) ? true : false;
	}
	// ---------
}

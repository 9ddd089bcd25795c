// Base of every throwable character: slingshot states, flight, hurt and death.
using UnityEngine;

public class Character : HitterAbstract
{
	public static class StateEnum
	{
		public const int Waiting = 0;
		public const int Throwing = 1;
		public const int Charging = 2;
		public const int Ready = 3;
		public const int Dragging = 4;
		public const int Special = 5;
		public const int Flying = 6;
		public const int Dying = 7;
	}

	[SerializeField]
	protected float _hitPower = 1;
	[SerializeField]
	private AudioClip _sndHurt;
	[SerializeField]
	private AudioClip _sndFly;
	[SerializeField]
	private AudioClip _sndDie;
	[SerializeField]
	private CharacterArms _arms;

	private int _state;
	private Animator m_animator;
	private float m_stillTime;

	public int _State
	{
		get
		{
			return _state;
		}
		set
		{
			_state = value;
		}
	}

	public Animator Animator
	{
		get
		{
			return m_animator;
		}
	}

	private void Awake()
	{
		this.Awake_Inherit();
	}

	private void Start()
	{
		this.Start_Inherit();
	}

	private void Update()
	{
		this.Update_Inherit();
	}

	protected virtual void Awake_Inherit()
	{
		m_animator = GetComponent<Animator>();
	}

	protected virtual void Start_Inherit()
	{
	}

	protected virtual void Update_Inherit()
	{
		if (_state == StateEnum.Dragging && _arms != null)
		{
			_arms.updateArms(transform);
		}
		if (_state == StateEnum.Special || _state == StateEnum.Flying)
		{
			Update_Flying();
		}
	}

	protected virtual void Update_Flying()
	{
		if (rigidbody2D.velocity.magnitude < 0.1f)
		{
			m_stillTime += Time.deltaTime;
			if (m_stillTime >= 1f)
			{
				die();
			}
		}
		else
		{
			m_stillTime = 0;
		}
	}

	private void OnCollisionEnter2D(Collision2D coll)
	{
		if (_state == StateEnum.Special || _state == StateEnum.Flying)
		{
			hurt();
		}
	}

	private void playSound(AudioClip clip)
	{
		if (clip != null && audio != null)
		{
			audio.clip = clip;
			audio.Play();
		}
	}

	public override float getHitPower()
	{
		return _hitPower;
	}

	public void fly()
	{
		_state = StateEnum.Special;
		m_stillTime = 0;
		rigidbody2D.isKinematic = false;
		playSound(_sndFly);
	}

	public virtual void hurt()
	{
		if (_state == StateEnum.Special)
		{
			_state = StateEnum.Flying;
		}
		m_animator.SetTrigger("Hurt");
		playSound(_sndHurt);
	}

	public virtual void die()
	{
		if (_state != StateEnum.Dying)
		{
			_state = StateEnum.Dying;
			m_animator.SetTrigger("Die");
			playSound(_sndDie);
		}
	}

	public virtual void eliminate()
	{
		if (_arms != null)
		{
			_arms.eliminate();
		}
		Destroy(gameObject);
	}

	public virtual bool SpecialUsed()
	{
		return true;
	}

	public static bool UIOverlap(Vector2 screenPosition)
	{
		foreach (Camera cam in Camera.allCameras)
		{
			Vector3 worldPoint = cam.ScreenToWorldPoint(screenPosition);
			if (Physics2D.OverlapPoint(worldPoint, 1 << LayerMask.NameToLayer("UI")) != null)
			{
				return true;
			}
		}
		return false;
	}

	public void chargingSlingshot()
	{
		_state = StateEnum.Charging;
		rigidbody2D.isKinematic = true;
		rigidbody2D.velocity = Vector2.zero;
	}

	public void waitInSlingshot()
	{
		_state = StateEnum.Ready;
	}

	public void draggingSlingshot()
	{
		_state = StateEnum.Dragging;
		if (_arms != null)
		{
			_arms.startDragging();
		}
	}

	public void throwingFromSlingshot()
	{
		_state = StateEnum.Throwing;
		rigidbody2D.isKinematic = false;
		if (_arms != null)
		{
			_arms.end();
		}
	}

	public void flyFromSlingshot()
	{
		fly();
	}
}

/*
 * Turns Unity mouse callbacks on a collider into press, drag and click events, and tracks whether
 * a press began on this object. The private Unity messages only forward to virtual *_Inherit
 * methods, so subclasses change behaviour by overriding those. A press sets m_pressed, which gates
 * drag and click; mouse up or any ended touch clears it. Every handler returns early while
 * _enabled is false.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Button : MonoBehaviour 
{
    /// <summary>
    /// Handlers receive the sender and a pointer from CalculatePointer, which is a touch's screen
    /// position or zero when there are no touches.
    /// </summary>
    public delegate void ClickHandler(Button button, Vector3 pointer);

    protected bool  m_pressed;
	[SerializeField]
	protected bool	_enabled = true;

	public bool		_Enabled
	{
		get
		{
			return _enabled;
		}
		set
		{
			this._enabled = value;
		}
	}
	

    public event ClickHandler Click;
    public event ClickHandler ClickDown;
    public event ClickHandler ClickMove;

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

    public void setClickDown(ClickHandler evt)
    {
        // Clearing first makes each setter replace all existing handlers rather than add one, so a
        // later call drops earlier subscribers, including a subclass's defaults.
        this.ClickDown = null;
        this.ClickDown += evt;
    }

    public void setClickMove(ClickHandler evt)
    {
        this.ClickMove = null;
        this.ClickMove += evt;
    }

    public void setClick(ClickHandler evt)
    {
        this.Click = null;
        this.Click += evt;
    }

    private void OnMouseDown()
    {
        this.OnMouseDown_Inherit();
    }

    private void OnMouseDrag()
    {
        this.OnMouseDrag_Inherit();
    }

    private void OnMouseUp()
    {
        this.OnMouseUp_Inherit();
    }

    protected virtual void Awake_Inherit()
    {
        this.m_pressed = false;
    }

    protected virtual void Start_Inherit()
    {

    }

	protected virtual void Update_Inherit()
	{
        foreach (Touch touch in Input.touches)
		{
			// Any ended touch, wherever it is on screen, resets the press state through
			// OnPointerUp.
			if (touch.phase == TouchPhase.Ended)
			{
				Vector3 touchPosition = new Vector3();
				touchPosition.x = touch.position.x;
				touchPosition.y = touch.position.y;

				// Check for first position
				this.OnPointerUp(touchPosition);
			}
		}
	}

    protected virtual void OnMouseDown_Inherit()
    {
		if (!_enabled)
		{
			return;
		}

        this.m_pressed = true;

        Vector3 pointer = this.CalculatePointer();
        if (this.ClickDown != null)
        {
            this.ClickDown(this, pointer);
        }
    }

    protected virtual void OnMouseDrag_Inherit()
    {
		if (!_enabled)
		{
			return;
		}

        if (this.m_pressed)
        {
            Vector3 pointer = this.CalculatePointer();
            if (this.ClickMove != null)
            {
                this.ClickMove(this, pointer);
            }
        }
    }

    protected virtual void OnMouseUp_Inherit()
    {
		if (!_enabled)
		{
			return;
		}

        if (this.m_pressed)
        {
            Vector3 pointer = this.CalculatePointer();
            if (this.Click != null)
            {
                this.Click(this, pointer);
            }
        }

        // Cleared even when no press was recorded, so a stale press cannot carry into the next
        // gesture.
        this.m_pressed = false;
    }

	protected virtual void OnPointerUp(Vector3 position)
	{
		if (!_enabled)
		{
			return;
		}

		m_pressed = false;
	}

    protected virtual Vector3 CalculatePointer()
    {
        Vector3 pointer = Vector3.zero;

        // Picks the touch closest to the transform's x and y; because of <= a later touch at equal
        // distance wins, and with no touches the result stays Vector3.zero.
        float distance = float.MaxValue;

        foreach (Touch touch in Input.touches)
        {
            Vector2 object_pos = Vector2.zero;
            object_pos.x = this.transform.position.x;
            object_pos.y = this.transform.position.y;
            
            Vector2 v = touch.position - object_pos;
            float distance_aux = v.magnitude;
            
            if (distance_aux <= distance)
            {
                pointer.x = touch.position.x;
                pointer.y = touch.position.y;
                
                distance = distance_aux;
            }
        }
        
        return pointer;
    }
}

/*
 * Scrolls a horizontal strip of four world pages with touch drags and snaps it to a page when the
 * finger lifts. Update passes each touch phase to touchDown, touchMove and touchUp, which move the
 * transform directly and set _dragging once horizontal movement exceeds _dragThreshold. On release
 * the target page is chosen and a snap request is stored in _centerCurrentPage. The next Update
 * stops any running iTween after a new touch, or otherwise carries out that request. World buttons
 * ignore clicks while _dragging is set.
 */
using UnityEngine;
using System.Collections;

public class InertialDrag : MonoBehaviour 
{
	/// <summary>
	/// Screen-space position of the strip at touch start; its z gives the depth for every
	/// screen-to-world conversion below.
	/// </summary>
	private Vector3 _initialPosition;
	private Vector3 _startScreenPoint;
	private Vector3 _offset;
	private Vector3 _currentScreenPoint;
	private Vector3 _currentPosition;

	[SerializeField]
	private Button m_world1, m_world2, m_world3, m_world4;
	
	[SerializeField]
	private float _spaceBetweenPages = 1f;
	[SerializeField]
	private float _dragThreshold = 10;
	
	[SerializeField]
	protected bool _withDrag = true;
	[SerializeField]
	protected bool _withLimits;
	
	[SerializeField]
	protected bool _enabled = true;
	/// <summary>
	/// The setter acts only on a real change, and then passes the new state to all four world
	/// buttons.
	/// </summary>
	public bool _Enabled
	{
		set
		{
			if((value && !_enabled) || (!value && _enabled))
			{
				_enabled = value;
				m_world1._Enabled = _enabled;
				m_world2._Enabled = _enabled;
				m_world3._Enabled = _enabled;
				m_world4._Enabled = _enabled;
			}
		}
		get { return _enabled; }
	}
	
	private int _currentPage;
	private bool _dragging;
	private bool _stopITween;
	/// <summary>
	/// Pending snap request that Update consumes; No means there is nothing to do.
	/// </summary>
	private CenterCurrentPage _centerCurrentPage = CenterCurrentPage.No;
	public enum CenterCurrentPage
	{
		No,
		Yes,
		WithITween
	}
	
	// Use this for initialization
	void Start () 
	{
		m_world1.Click += World1Click;
		m_world2.Click += World2Click;
		m_world3.Click += World3Click;
		m_world4.Click += World4Click;
		
		// The selected world is 1-based and pages are 0-based, so world 3 maps to page 2. The Yes
		// request makes the first Update place the strip on that page without animation.
		_currentPage = GameMain.Instance.getSelectedWorld() - 1;
		_centerCurrentPage = CenterCurrentPage.Yes;
	}
	
	private void World1Click(Button button, Vector3 pointer) 
	{
		// _dragging stays set until one frame after a drag ends, so the release of a swipe over a
		// button does not also open a world. The other three handlers follow the same pattern.
		if(_dragging)
			return;
		
		if(button.audio != null && button.audio.enabled)
		{
			GameMain.Instance.Sound.playSound(button.audio.clip,1,false);
		}
    	GameMain.Instance.gotoWorld(1);
	}
	
	private void World2Click(Button button, Vector3 pointer) 
	{
		if(_dragging)
			return;
		
		if(button.audio != null && button.audio.enabled)
		{
			GameMain.Instance.Sound.playSound(button.audio.clip,1,false);
		}
    	GameMain.Instance.gotoWorld(2);
	}
	
	private void World3Click(Button button, Vector3 pointer) 
	{
		if(_dragging)
			return;
			
		if(button.audio != null && button.audio.enabled)
		{
			GameMain.Instance.Sound.playSound(button.audio.clip,1,false);
		}
    	GameMain.Instance.gotoWorld(3);
	}
	
	private void World4Click(Button button, Vector3 pointer) 
	{
		if(_dragging)
			return;
		
		if(button.audio != null && button.audio.enabled)
		{
			GameMain.Instance.Sound.playSound(button.audio.clip,1,false);
		}
    	GameMain.Instance.gotoWorld(4);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(_enabled && _withDrag)
		{
			foreach (Touch touch in Input.touches)
			{
		      	if (touch.phase == TouchPhase.Began)
				{
		           touchDown(touch.position);
		        }
		      	if (touch.phase == TouchPhase.Moved)
				{
		           touchMove(touch.position);
		        }
		      	if (touch.phase == TouchPhase.Ended)
		      	{	
		           touchUp(touch.position);
		        }
		    }
		}
		
		// A touch-down raises _stopITween so a snap in progress does not fight the finger. While
		// it is set, any pending snap waits until the next frame.
		if(_stopITween)
		{
			iTween.Stop(gameObject);
			_stopITween = false;
		}
		else if(_centerCurrentPage != CenterCurrentPage.No)
		{
			centerCurrentPage(_centerCurrentPage);
			_centerCurrentPage = CenterCurrentPage.No;
		}
	}
	
	private void touchDown(Vector3 position)
	{
		_stopITween = true;
		_initialPosition = Camera.main.WorldToScreenPoint(gameObject.transform.position);
		
		_startScreenPoint = new Vector3 ( position.x, gameObject.transform.position.y, _initialPosition.z);
		_currentPosition = Camera.main.ScreenToWorldPoint(_startScreenPoint);
		// _offset keeps the grab point fixed relative to the strip, so the strip follows the
		// finger instead of jumping its origin under it.
		_offset = gameObject.transform.position - _currentPosition;
	}
	
	private void touchMove(Vector3 position)
	{		
		_currentScreenPoint = new Vector3(position.x, gameObject.transform.position.y, _initialPosition.z);
		_currentPosition = Camera.main.ScreenToWorldPoint(_currentScreenPoint) + _offset;
		_currentPosition.y = gameObject.transform.position.y;
		_currentPosition.z = gameObject.transform.position.z;
		
		// Clamps x to [-3 * spacing, 0], which are the positions of pages 3 and 0. With spacing 1,
		// x stays within -3..0.
		if(_withLimits)
		{
			if(_currentPosition.x > 0)
			{
				_currentPosition.x = 0;
			}
			else if(_currentPosition.x < -(_spaceBetweenPages*3))
			{
				_currentPosition.x = -(_spaceBetweenPages*3);
			}
		}
	    
		gameObject.transform.position = _currentPosition;
	    // _dragging latches true once the finger is more than _dragThreshold pixels away
	    // horizontally; only touchUp or YieldDraggingEnd clear it.
	    if(!_dragging && overThreshold()) 
		{
				_dragging = true;
		}
	}
	
	private void touchUp(Vector3 position)
	{
		if(overThreshold()) 
		{
			// Example with spacing 1: a drag from x -1 to -1.5 gives distance 0.5. That is under
			// 1.5 but not under 0.2, so the swipe direction picks the neighbouring page. A
			// distance of 0.1 or 2 instead recomputes the page from the current x.
			float distance = Mathf.Abs(Mathf.Abs(Camera.main.ScreenToWorldPoint(_initialPosition).x) - Mathf.Abs(gameObject.transform.position.x));
			
			if(distance < (_spaceBetweenPages*1.5))
			{
				if(distance < (_spaceBetweenPages*0.2f))
				{
					calcCurrentPage();
					_centerCurrentPage = CenterCurrentPage.WithITween;
				}
				else if(_startScreenPoint.x > _currentScreenPoint.x)
				{
					gotoNextPage();
				}
				else
				{
					gotoPreviousPage();
				}
			}
			else
			{
				calcCurrentPage();
				_centerCurrentPage = CenterCurrentPage.WithITween;
			}
			// Clearing _dragging one frame later keeps a button Click fired by the same release
			// from being accepted.
			StartCoroutine(YieldDraggingEnd());
		} 
		else 
		{
			// A tap below the threshold snaps straight back to the current page without animation.
			_dragging = false;
			_centerCurrentPage = CenterCurrentPage.Yes;
		}
	}
	
	private bool overThreshold() 
	{
	    float t = _startScreenPoint.x - _currentScreenPoint.x;
		t = Mathf.Abs(t);
		return t > _dragThreshold;
	}
	
	private IEnumerator YieldDraggingEnd() 
	{
		yield return null;
	    _dragging = false;
	}
	
	private void calcCurrentPage()
	{
		// The page index is |x - spacing/2| / spacing, truncated. With spacing 1 and x -1.8, this
		// gives |-2.3| = 2.3, so page 2. The result is clamped to 0..3.
		_currentPage = (int)((Mathf.Abs((gameObject.transform.position.x) - (_spaceBetweenPages/2)))/_spaceBetweenPages);
		
		if(_currentPage < 0)
		{
			_currentPage = 0;
		}
		else if(_currentPage > 3)
		{
			_currentPage = 3;
		}
	}
	
	private void gotoNextPage()
	{
		// The page is clamped to 3, and an animated snap is always requested, even when the page
		// has not changed.
		_currentPage += 1;
		
		if(_currentPage > 3)
		{
			_currentPage = 3;
		}
			
		_centerCurrentPage = CenterCurrentPage.WithITween;
	}
	
	private void gotoPreviousPage()
	{
		_currentPage -= 1;
		
		if(_currentPage < 0)
		{
			_currentPage = 0;
		}
		
		_centerCurrentPage = CenterCurrentPage.WithITween;
	}
	
	private void centerCurrentPage(CenterCurrentPage centerCurrentPage)
	{
		// Page n sits at x = -n * spacing, so page 2 with spacing 1 centres at x -2. WithITween
		// eases there at speed 3; Yes jumps there at once.
		Vector3 destPoint = new Vector3(_currentPage * -_spaceBetweenPages,gameObject.transform.position.y,gameObject.transform.position.z);
		if(centerCurrentPage == CenterCurrentPage.WithITween)
		{
			iTween.MoveTo(gameObject, iTween.Hash("position", destPoint ,"easetype", iTween.EaseType.easeOutExpo, "speed",3f));
		}
		else
		{
			gameObject.transform.position = destPoint;
		}
	}
}

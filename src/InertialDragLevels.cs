/*
 * Builds a paged grid of level buttons for the selected world and lets the player move between
 * pages by horizontal drags or next/previous buttons. Start wires the buttons and calls
 * CreateLevelGrid, which instantiates one prefab per grid cell as a child of this object, so
 * moving this transform moves every level. Update passes touches to touchDown, touchMove and
 * touchUp unless a page button is held, handles Escape, and then either stops iTween or animates
 * to _currentPage. _dragging blocks level clicks during a drag and for one frame after it. A
 * clicked button is mapped back to its level number by its index in Buttons.
 */
using UnityEngine;
using System.Collections;

public class InertialDragLevels : MonoBehaviour 
{	
	/// <summary>
	/// Every instantiated cell in creation order; index i is level i+1.
	/// </summary>
	private GameObject[] Levels;
	[SerializeField]
	private GameObject Star;
	/// <summary>
	/// Filled only for unlocked levels; locked slots stay null.
	/// </summary>
	private ButtonLevel[] Buttons;
	/// <summary>
	/// First and last cell of each page, filled in CreateLevelGrid.
	/// </summary>
	private GameObject[] PagesLocationsRight;
	private GameObject[] PagesLocationsLeft;
	[SerializeField]
	private GameObject[] LevelsPrefab;
	
	[SerializeField]
	private int Pages = 1;
	
	[SerializeField]
	private float SpaceBetweenPages = 7f;
	[SerializeField]
	private float MaxLevelsX_PerPage = 6;
	[SerializeField]
	private float MaxLevelsY_PerPage = 2;
	
	[SerializeField]
	private float SpaceBetweenX = 2f;
	[SerializeField]
	private float SpaceBetweenY = 0.5f;
	[SerializeField]
	private float OffsetPositionY = 1f;
	[SerializeField]
	private float OffsetPositionX = 2.5f;
	
	[SerializeField]
	private Font FontSelected;
	
	private Vector3 InitialPosition;
	private Vector3 StartScreenPoint;
	private Vector3 Offset;
	private Vector3 CurScreenPoint;
	private Vector3 CurPosition;	
	
	[SerializeField]
	private float _dragThreshold = 10;
	
	[SerializeField]
	protected bool _withDrag = true;
	
	[SerializeField]
	private Button _nextPageButton, _previousPageButton;
	[SerializeField]
	private Button _backButton;
	
	/// <summary>
	/// These are true between a page button's ClickDown and Click. While either is set, Update
	/// ignores touches, so pressing an arrow does not also drag the grid.
	/// </summary>
	private bool PressRight;
	private bool PressLeft;
	
	private int _currentPage;
	private bool _dragging;
	private bool _stopITween;
	/// <summary>
	/// Pending animated snap request that Update consumes.
	/// </summary>
	private bool _centerCurrentPage;
	
	// Use this for initialization
	void Start () 
	{
		_nextPageButton.Click += RightClick;
		_nextPageButton.ClickDown += RightClickDown;
		_previousPageButton.Click += LeftClick;
		_previousPageButton.ClickDown += LeftClickDown;
		_backButton.setClick(BackClick);
		
		// These capacities bound the grid: Levels must hold Pages * MaxLevelsX_PerPage *
		// MaxLevelsY_PerPage cells (12 with the defaults), and the page arrays hold up to 50
		// pages.
		Levels = new GameObject[130];
		Buttons = new ButtonLevel[160];
		PagesLocationsRight = new GameObject[50];
		PagesLocationsLeft = new GameObject[50];
		CreateLevelGrid();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(_withDrag && !PressLeft && !PressRight)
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
		
		// Escape leads to the world menu, the same as the back button.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
    		gotoWorldSelectMenu();
		}
		
		// Stopping the tween after a touch-down takes priority over snapping for that frame.
		if(_stopITween)
		{
			iTween.Stop(gameObject);
			_stopITween = false;
		}
		else if(_centerCurrentPage)
		{
			centerCurrentPage();
			_centerCurrentPage = false;
		}
	}
	
	private void touchDown(Vector3 position)
	{
		_stopITween = true;
		InitialPosition = Camera.main.WorldToScreenPoint(gameObject.transform.position);
		
		// The x comes from Input.mousePosition rather than the position argument. CurScreenPoint
		// starts equal to StartScreenPoint, so overThreshold is false until a move happens.
		StartScreenPoint = new Vector3( Input.mousePosition.x, gameObject.transform.position.y, InitialPosition.z);
		CurScreenPoint = StartScreenPoint;
		CurPosition = Camera.main.ScreenToWorldPoint(StartScreenPoint);
		Offset = gameObject.transform.position - CurPosition;
	}
	
	private void touchMove(Vector3 position)
	{		
		CurScreenPoint = new Vector3(Input.mousePosition.x, gameObject.transform.position.y, InitialPosition.z);
		CurPosition = Camera.main.ScreenToWorldPoint(CurScreenPoint) + Offset;
		CurPosition.y = gameObject.transform.position.y;
		CurPosition.z = gameObject.transform.position.z;
		// Nothing clamps the strip here, so it can be dragged past the first or last page. The
		// snap on release brings it back to a clamped page.
		gameObject.transform.position = CurPosition;
	    
	    if(!_dragging && overThreshold()) 
		{
				_dragging = true;
		}
	}
	
	private void touchUp(Vector3 position)
	{
		if(overThreshold()) 
		{
		    // Any drag past the threshold turns one page in the swipe direction, whatever its
		    // length; moving the finger left advances.
		    if(StartScreenPoint.x > CurScreenPoint.x)
			{
				gotoNextPage();
			}
			else
			{
				gotoPreviousPage();
			}
			StartCoroutine(YieldDraggingEnd());
		} 
		else 
		{
			_dragging = false;
			_centerCurrentPage = true;
		}
		// Resetting CurScreenPoint makes overThreshold false until the next move, so a later tap
		// is not read as a swipe.
		CurScreenPoint = StartScreenPoint;
	}
	
	private void CreateLevelGrid()
	{
		
		// Defaults to world 1 when GameMain is absent; in that case every cell uses
		// LevelsPrefab[4].
		int currentWorld = 1;
		
		if(GameMain.Instance != null)
		{
			currentWorld = GameMain.Instance.getSelectedWorld();
		}
		
		LevelData levelData = null;
		
		// idx runs through all cells of page 0 row by row before page 1, so level numbers continue
		// across pages.
		int idx = 0;
		for (int p = 0; p < Pages; p ++)
		{	
			for(int y = 0;y<MaxLevelsY_PerPage;y++)
			{
				for(int x = 0;x<MaxLevelsX_PerPage;x++)
				{
					// Example with defaults on page 1, column 2, row 1: x = 7 + (2 * 2 + 2.5) =
					// 13.5 and y = -0.5 + 1 = 0.5.
					Vector3 pos = new Vector3(SpaceBetweenPages*p + (x*SpaceBetweenX+OffsetPositionX),y*-SpaceBetweenY + OffsetPositionY,0);
					if(GameMain.Instance != null)
					{
						levelData = GameMain.Instance.getLevelData(currentWorld,idx + 1);
						if(!levelData.Locked)
						{
							// Worlds 1 to 4 select LevelsPrefab[0] to [3] for unlocked levels.
							if (currentWorld == 1) 
							{
								Levels[idx] = (GameObject)Instantiate(LevelsPrefab[0], pos, Quaternion.identity);
							}
							else if (currentWorld == 2) 
							{
								Levels[idx] = (GameObject)Instantiate(LevelsPrefab[1], pos, Quaternion.identity);
							}
							else if (currentWorld == 3) 
							{
								Levels[idx] = (GameObject)Instantiate(LevelsPrefab[2], pos, Quaternion.identity);
							}
							else if (currentWorld == 4) 
							{
								Levels[idx] = (GameObject)Instantiate(LevelsPrefab[3], pos, Quaternion.identity);
							}
							// Unlocked cells must carry a ButtonLevel. Its Click goes to
							// ButtonClick, and it shows the stored stars and the 1-based level
							// number.
							Buttons[idx] = Levels[idx].GetComponent<ButtonLevel>();
							Buttons[idx].Click += ButtonClick;
							
							Buttons[idx].setStars(levelData.Stars);
							Buttons[idx].setText((idx+1).ToString());
						}
						else
						{
							// Locked levels use LevelsPrefab[4] and get no button.
							Levels[idx] = (GameObject)Instantiate(LevelsPrefab[4], pos, Quaternion.identity);
						}
					}
					else
					{
						Levels[idx] = (GameObject)Instantiate(LevelsPrefab[4], pos, Quaternion.identity);
					}
					
					
					Levels[idx].name = "level" + (idx+1);
					// Parenting to this object makes every cell move with the drag.
					Levels[idx].transform.parent = transform;
	
					idx ++;
				}
			}
			// Page p starts at cell p * cellsPerPage and ends cellsPerPage - 1 cells later. With
			// 12 cells per page, page 1 spans cells 12 to 23.
			PagesLocationsRight[p] = Levels[p*(int)(MaxLevelsY_PerPage*MaxLevelsX_PerPage)];
			PagesLocationsLeft[p] = Levels[p*(int)(MaxLevelsY_PerPage*MaxLevelsX_PerPage) + ((int)(MaxLevelsY_PerPage*MaxLevelsX_PerPage)-1)];
		}
	}
	
	private void ButtonClick(Button button, Vector3 pointer) 
	{		
		// A swipe that ends over a level is not taken as a selection.
		if(_dragging)
			return;
		
		if(button.audio != null && button.audio.enabled)
		{
			GameMain.Instance.Sound.playSound(button.audio.clip,1,false);
		}
		
		// The level number is 1 plus the button's index in Buttons, found by a linear search. Each
		// of the four world branches runs the same search.
		bool found = false;
		int n = 0;
		if(GameMain.Instance.getSelectedWorld() == 1)
		{
			while(!found)
			{				
				if(Buttons[n] == button)
				{
					GameMain.Instance.gotoLevel(GameMain.Instance.getSelectedWorld(),(n+1));
					found = true;
				}
				else
				{
					n++;
				}
			}
		}
		else if(GameMain.Instance.getSelectedWorld() == 2)
		{
			while(!found)
			{				
				if(Buttons[n] == button)
				{
					GameMain.Instance.gotoLevel(GameMain.Instance.getSelectedWorld(),(n+1));
					found = true;
				}
				else
				{
					n++;
				}
			}
		}
		else if(GameMain.Instance.getSelectedWorld() == 3)
		{
			while(!found)
			{				
				if(Buttons[n] == button)
				{
					GameMain.Instance.gotoLevel(GameMain.Instance.getSelectedWorld(),(n+1));
					found = true;
				}
				else
				{
					n++;
				}
			}
		}
		else if(GameMain.Instance.getSelectedWorld() == 4)
		{
			while(!found)
			{				
				if(Buttons[n] == button)
				{
					GameMain.Instance.gotoLevel(GameMain.Instance.getSelectedWorld(),(n+1));
					found = true;
				}
				else
				{
					n++;
				}
			}
		}
	}
	
	private void RightClick(Button button, Vector3 pointer) 
	{		
		if(button.audio != null && button.audio.enabled)
		{
			GameMain.Instance.gameObject.GetComponent<SoundManager>().playSound(button.audio.clip,1,false);
		}
		
		// Clearing the held flag lets Update read touches again before the page turns.
		PressRight = false;
		gotoNextPage();
	}
	
	private void RightClickDown(Button button, Vector3 pointer) 
	{
		// Set on press so touches are ignored until the matching Click.
		PressRight = true;
	}
	
	private void LeftClick(Button button, Vector3 pointer) 
	{
		if(button.audio != null && button.audio.enabled)
		{
			GameMain.Instance.gameObject.GetComponent<SoundManager>().playSound(button.audio.clip,1,false);
		}
		PressLeft = false;
		gotoPreviousPage();
	}
	
	private void LeftClickDown(Button button, Vector3 pointer) 
	{
		PressLeft = true;
	}
	
	private void BackClick(Button button, Vector3 pointer) 
	{		
		if(button.audio != null && button.audio.enabled)
		{
			GameMain.Instance.Sound.playSound(button.audio.clip,1,false);
		}
		
    	gotoWorldSelectMenu();
	}
	
	private void gotoWorldSelectMenu()
	{
		// Loads the MenuWorlds scene by name.
		Application.LoadLevel("MenuWorlds");
	}
	
	private bool overThreshold() 
	{
	    float t = StartScreenPoint.x - CurScreenPoint.x;
		t = Mathf.Abs(t);
		return t > _dragThreshold;
	}
	
	private IEnumerator YieldDraggingEnd() 
	{
		yield return null;
	    _dragging = false;
	}
	
	private void gotoNextPage()
	{
		_currentPage += 1;
		
		// The page is clamped to 0..Pages-1, and a snap is still requested so that an overdragged
		// grid returns to a page.
		if(_currentPage >= Pages)
		{
			_currentPage = Pages-1;
		}
			
		_centerCurrentPage = true;
	}
	
	private void gotoPreviousPage()
	{
		_currentPage -= 1;
		
		if(_currentPage < 0)
		{
			_currentPage = 0;
		}
		
		_centerCurrentPage = true;
	}
	
	private void centerCurrentPage()
	{
		// Page n centres at x = -n * SpaceBetweenPages, so page 2 sits at -14 with the default
		// spacing. The move is always animated with easeOutExpo, and no speed is given.
		Vector3 destPoint = new Vector3(_currentPage * -SpaceBetweenPages,gameObject.transform.position.y,gameObject.transform.position.z);
		iTween.MoveTo(gameObject, iTween.Hash("position", destPoint ,"easetype", iTween.EaseType.easeOutExpo));
	}
}

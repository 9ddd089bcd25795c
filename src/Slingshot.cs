/*
 * Runs the slingshot as a small state machine. chargeCharacter tweens a character onto the pouch
 * (Charging), a touch on the slingshot collider starts Dragging, and release applies a throw force
 * (Throwing). Once the character passes the pouch's x position it is handed to InGame and the
 * slingshot returns to Waiting. Touch moves only record the finger position, which FixedUpdate
 * applies once per physics step.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Slingshot : MonoBehaviour {
  private enum State
  {
    Waiting,
    Charging,
    Dragging,
    Throwing
  }

  [SerializeField]
  float _streght = 200;
  [SerializeField]
  float _maxDistance = 1;
  [SerializeField]
  float _elasticity = 1;
  [SerializeField]
  Transform _characterPlace;
  [SerializeField]
  AudioClip _dragSound;

  Camera theCam;

  State _state;
  Vector2 _firstPosition;
  Vector2 _lastPosition;
  bool _updatePosition;
  Character _character;

  #region PUBLIC_METHODS
  public Character _Character { get { return _character; } set { _character = value; } }
  public float Strenght { get { return _streght; } set { _streght = value; } }
  #endregion

  void Start () {
    _state = State.Waiting;
    theCam = GameObject.FindGameObjectWithTag ("MainCamera").camera;
  }

  void Update ()
  {
    foreach (Touch touch in Input.touches)
    {
      if (touch.phase == TouchPhase.Began)
        OnPointerDown(touch.position);
      if (touch.phase == TouchPhase.Ended)
        OnPointerUp(touch.position);
      // Every active touch is processed, so any finger can move or release a drag.
      if (touch.phase == TouchPhase.Moved)
        OnPointerMove(touch.position);
    }

    if (_state == State.Throwing)
    {
      // Throwing ends once the character, pulled back to the left, has flown forward to the
      // pouch's x position.
      if (_character.transform.position.x >= _characterPlace.transform.position.x)
        finishCharacterThrowing();
    }
  }

  void FixedUpdate()
  {
    if (_updatePosition)
      if (_character != null)
        if (_state == State.Dragging)
        {
          Ray ray = theCam.ScreenPointToRay(_lastPosition);
          Vector2 ray_position = ray.origin;

          Vector2 dif = ray_position - _firstPosition;
          float dif_mag = dif.magnitude;
          // Elasticity scales the finger offset: pulling the position back by dist leaves mag ×
          // elasticity, e.g. elasticity 0.5 with a finger 2 units away places the character 1 unit
          // from the start.
          float dist = dif_mag - (dif_mag * _elasticity);
          ray_position -= (dif.normalized * dist);

          dif = ray_position - _firstPosition;
          // Offsets beyond _maxDistance are projected onto the circle of that radius around the
          // start point.
          if (dif.magnitude > _maxDistance)
            ray_position = ClosestPoint(ray_position);

          // Keeps the character from being dragged more than 0.25 units ahead of the pouch.
          if (ray_position.x > _characterPlace.position.x + 0.25f)
            ray_position.x = _characterPlace.position.x + 0.25f;

          // The character must carry a CircleCollider2D for this cast to succeed.
          CircleCollider2D cc = (CircleCollider2D)_character.collider2D;
          Vector2 inipos = Vector2.zero;
          inipos.Set(ray_position.x + cc.center.x, ray_position.y + cc.center.y);
          GameObject ssGO = GameObject.Find("SlingshotBase").gameObject;
          Collider2D c2d = Physics2D.OverlapCircle(inipos, cc.radius, 1 << ssGO.layer);
          // If the character's circle would overlap the SlingshotBase layer, it is raised in 0.01
          // steps until clear, so it rests above the base instead of inside it.
          if (c2d != null)
          {
            bool cover = false;
            do
            {
              inipos.y = inipos.y + 0.01f;
              c2d = Physics2D.OverlapCircle(inipos, cc.radius, 1 << ssGO.layer);
              if (c2d == null)
                cover = true;
            } while (cover == false);
            ray_position = inipos;
          }

          _character.transform.position = ray_position;

          Vector2 dist2Aim = Vector2.zero;
          dist2Aim.Set(_characterPlace.position.x - ray_position.x, _characterPlace.position.y - ray_position.y);
          Vector3 rot = _character.transform.rotation.eulerAngles;
          rot.z = Mathf.Atan2(dist2Aim.y, dist2Aim.x) * Mathf.Rad2Deg;
          _character.transform.eulerAngles = rot;

          rot = _character.transform.rotation.eulerAngles;
          // Angles between 90 and 270 point left; mirroring them about 270 turns them to face
          // right, e.g. 200 becomes 340.
          if (rot.z < 270 && rot.z > 90)
          {
            rot.z = 270 + (270 - rot.z);
            _character.transform.eulerAngles = rot;
          }

          // Cleared so each finger move is applied only once.
          _updatePosition = false;
        }
  }

  Vector2 ClosestPoint(Vector2 point)
  {
    Vector2 dist = (point - _firstPosition).normalized;
    return _firstPosition + dist * _maxDistance;
  }

  Vector2 getVelocity(float px, float py)
  {
    // The launch vector runs from the release point back to the drag start, so pulling left and
    // down throws right and up.
    return new Vector2(_firstPosition.x - px, _firstPosition.y - py);
  }

  #region COMMUNICATION
  public void chargeCharacter(Character character)
  {
    _state = State.Charging;
    _Character = character;
    _character.chargingSlingshot();          // to particularize the character behaviour
    iTween.MoveTo(character.gameObject, iTween.Hash("position", _characterPlace.position, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad,
                  "oncomplete", "waitInSlingshot"));
  }

  void throwCharacter(float px, float py)
  {
    _state = State.Throwing;
    _character.throwingFromSlingshot();      // to particularize the character behaviour
    // Multiplying by mass makes the velocity change independent of the character's mass, since
    // AddForce divides by it.
    _character.rigidbody2D.AddForce(getVelocity(px, py) * _streght * _character.rigidbody2D.mass);
  }

  void finishCharacterThrowing()
  {
    _state = State.Waiting;
    _character.flyFromSlingshot();           // to particularize the character behaviour
    InGame.Instance.characterThrowed( _character );
    _character = null;
  }
  #endregion

  #region TOUCHCONTROL
  void OnPointerDown(Vector2 point)
  {
    if (_character != null)
      if (_character._State == Character.StateEnum.Ready || _character._State == Character.StateEnum.Dragging)
      {
        // The drag starts only when the touch lands on a collider tagged Slingshot on this
        // object's layer, and only while the character is Ready or Dragging.
        Vector3 mpos = Camera.main.ScreenToWorldPoint(point);
        Collider2D c2d = Physics2D.OverlapPoint(new Vector2(mpos.x, mpos.y), 1 << this.gameObject.layer);
        if (c2d != null)
          if (c2d.CompareTag("Slingshot"))
          {
            _state = State.Dragging;
            _firstPosition = _character.transform.position;
            _character.draggingSlingshot();  // to particularize the character behaviour
            InGame.Instance.draggingSlingshot();
            if (_dragSound != null && audio != null)
            {
              audio.clip = _dragSound;
              audio.Play();
            }
          }
      }
  }

  void OnPointerMove(Vector2 point)
  {
    if (_character != null)
      if (_state == State.Dragging)
        if (point != _lastPosition)
        {
          _lastPosition = point;
          _updatePosition = true;
        }
  }

  void OnPointerUp(Vector2 point)
  {
    if (_character != null)
      if (_state == State.Dragging)        
      {
        Vector3 rot = _character.transform.rotation.eulerAngles;
        // The aiming tilt is cleared so the character starts its throw unrotated.
        rot.z = 0;
        _character.transform.eulerAngles = rot;
        throwCharacter(_character.transform.position.x, _character.transform.position.y);
      }
  }
  #endregion
}

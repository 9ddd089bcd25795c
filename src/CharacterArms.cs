using UnityEngine;

public class CharacterArms : MonoBehaviour
{
	#region Field
	enum State
	{
		Waiting,
		Dragging,
		Ending,
		Eliminate
	}
	
	// Arms
	[SerializeField] private SpriteRenderer _leftArm;		// LeftArm object
	[SerializeField] private SpriteRenderer _leftHand;		// LeftHand object
	[SerializeField] private Transform _leftShoulder;		// LeftShoulder object
	[SerializeField] private SpriteRenderer _rightArm;		// RightArm object
	[SerializeField] private SpriteRenderer _rightHand;		// RightHand object
	[SerializeField] private Transform _rightShoulder;		// RightShoulder object
	
	// Legs
	[SerializeField] private SpriteRenderer _leftLeg;		// LeftLeg object
	[SerializeField] private SpriteRenderer _leftFoot;		// LeftFoot object
	[SerializeField] private Transform _leftHip;			// LeftHip object
	[SerializeField] private SpriteRenderer _rightLeg;		// RightLeg object
	[SerializeField] private SpriteRenderer _rightFoot;		// RightFoot object
	[SerializeField] private Transform _rightHip;			// RightHip object
	
	// Union
	[SerializeField] private Transform _unions;		// Union point from Character sprite
	
	// State
	private State _state;		// State
	#endregion
	
	#region Methods
	private void Awake()
	{
		_state = State.Waiting;
		_leftArm.enabled = true;
		_rightArm.enabled = true;
		_leftLeg.enabled = true;
		_rightLeg.enabled = true;
	}
	
	private void Update()
	{
	}
	
	public void startDragging()
	{
		_state = State.Dragging;
	}
	
	public void end()
	{
		_state = State.Ending;
	}
	
	public void eliminate()
	{
		_state = State.Eliminate;
	}
	
	// Update both arms
	public void updateArms(Transform transform)
	{
		_unions.position = transform.position;
		_unions.eulerAngles = transform.eulerAngles;
		
		// 1. Get bound
		float l2p = _leftArm.sprite.textureRect.width / _leftArm.sprite.bounds.size.x;
		float boundLen = _leftArm.sprite.rect.width / l2p;
		
		// 2. Update left arm
        Vector3 joint = _leftHand.transform.position;
        Vector2 p2 = Vector2.zero;
        p2.Set(joint.x, joint.y);
        Vector2 p1 = Vector2.zero;
        p1.Set(_leftShoulder.position.x, _leftShoulder.position.y);

        // Position at half way between left hand and shoulder
        Vector2 pos = Vector2.Lerp(p2, p1, 0.5f);
        _leftArm.gameObject.transform.position = pos;

        // Get angle
        Vector2 normal = _leftShoulder.position - joint;
        Vector3 eulerAngles = _leftArm.transform.rotation.eulerAngles;
        eulerAngles.z = (Mathf.Atan2(normal.y, normal.x) * Mathf.Rad2Deg) - 180f;
        _leftArm.transform.eulerAngles = eulerAngles;

        // Scale left arm
        float scaleX = normal.magnitude / boundLen;
        Vector3 scale = _leftArm.transform.localScale;
        scale.Set(scaleX, scale.y, scale.z);
        _leftArm.transform.localScale = scale;
		
		// 3. Update right arm
		joint = _rightHand.transform.position;
        p2.Set(joint.x, joint.y);
        p1.Set(_rightShoulder.position.x, _rightShoulder.position.y);

        // Position at half way between right hand and shoulder
        pos = Vector2.Lerp(p2, p1, 0.5f);
        _rightArm.gameObject.transform.position = pos;

        // Get angle
        normal = _rightShoulder.position - joint;
        eulerAngles = _rightArm.transform.rotation.eulerAngles;
        eulerAngles.z = (Mathf.Atan2(normal.y, normal.x) * Mathf.Rad2Deg) - 180f;
        _rightArm.transform.eulerAngles = eulerAngles;

        // Scale right arm
        scaleX = normal.magnitude / boundLen;
        scale = _rightArm.transform.localScale;
        scale.Set(scaleX, scale.y, scale.z);
        _rightArm.transform.localScale = scale;

        
        // 4. Update left leg
		joint = _leftFoot.transform.position;
        p2.Set(joint.x, joint.y);
        p1.Set(_leftHip.position.x, _leftHip.position.y);

        // Position at half way between left foot and hip
        pos = Vector2.Lerp(p2, p1, 0.5f);
        _leftLeg.gameObject.transform.position = pos;

        // Get angle
        normal = _leftHip.position - joint;
        eulerAngles = _leftLeg.transform.rotation.eulerAngles;
        eulerAngles.z = (Mathf.Atan2(normal.y, normal.x) * Mathf.Rad2Deg) - 180f;
        _leftLeg.transform.eulerAngles = eulerAngles;

        // Scale left leg
        scaleX = normal.magnitude / boundLen;
        scale = _leftLeg.transform.localScale;
        scale.Set(scaleX, scale.y, scale.z);
        _leftLeg.transform.localScale = scale;

		
		// 5. Update right leg
		joint = _rightFoot.transform.position;
        p2.Set(joint.x, joint.y);
        p1.Set(_rightHip.position.x, _rightHip.position.y);

        // Position at half way between right foot and hip
        pos = Vector2.Lerp(p2, p1, 0.5f);
        _rightLeg.gameObject.transform.position = pos;

        // Get angle
        normal = _rightHip.position - joint;
        eulerAngles = _rightLeg.transform.rotation.eulerAngles;
        eulerAngles.z = (Mathf.Atan2(normal.y, normal.x) * Mathf.Rad2Deg) - 180f;
        _rightLeg.transform.eulerAngles = eulerAngles;

        // Scale right leg
        scaleX = normal.magnitude / boundLen;
        scale = _rightLeg.transform.localScale;
        scale.Set(scaleX, scale.y, scale.z);
        _rightLeg.transform.localScale = scale;
		
	}
	#endregion
}

/*
 * Moves a set of background layers by a scaled share of how far a tracked transform moved each
 * frame, giving a parallax effect. BackgroundLayer pairs a transform with a per-axis scale.
 * Background stores the tracked position from Awake on, hands each frame's delta to every layer
 * and then stores the new position.
 */
using UnityEngine;

[System.Serializable]
public class BackgroundLayer
{
    [SerializeField]
    private Vector3 m_movementScale;
    [SerializeField]
    private Transform m_object;

    public BackgroundLayer(Transform obj, Vector3 scale)
    {
        m_movementScale = scale;
        m_object = obj;
    }

    public Vector3 MovementScale
    {
        get
        {
            return m_movementScale;
        }
        set
        {
            m_movementScale = value;
        }
    }

    public Transform Object
    {
        get
        {
            return m_object;
        }
        set
        {
            m_object = value;
        }
    }

    public void Move(Vector3 p)
    {
        Vector3 move = p;
        // Vector3.Scale multiplies axis by axis: a delta of (2, 1, 0) with scale (0.5, 0, 1) moves
        // the layer by (1, 0, 0).
        move.Scale(MovementScale);

        Object.transform.position += move;
    }
}

public class Background : MonoBehaviour
{
    [SerializeField]
    private Transform m_target;
    [SerializeField]
    private BackgroundLayer[] m_layers;
    private Vector3 m_dtPosition;

	public Transform Target
	{
		get
		{
			return m_target;
		}
		set
		{
			m_target = value;
		}
	}

    private void Awake()
    {
        // Seeds the reference so the first Update delta is zero; if Target is assigned or cleared
        // later, the first delta is measured from the other transform's stored position.
        m_dtPosition = (Target == null) ? transform.position : Target.position;
    }

    private void Update()
    {
		if (Target == null)
		{
	        Vector3 delta = transform.position - m_dtPosition;

	        foreach (BackgroundLayer layer in m_layers)
	        {
	            layer.Move(delta);
	        }

	        m_dtPosition = transform.position;
		}
		else
		{
			Vector3 delta = Target.position - m_dtPosition;
			
			foreach (BackgroundLayer layer in m_layers)
			{
				layer.Move(delta);
			}
			
			m_dtPosition = Target.position;
		}
    }    
}

/*
 * A button that shows m_normal at rest and m_pressedd while pressed or dragged, layered on the
 * base press tracking.
 */
using UnityEngine;

public class ButtonExtended : Button
{
	[SerializeField]
	protected GameObject m_normal;
	[SerializeField]
	protected GameObject m_pressedd;

	public GameObject _Normal
	{
		get
		{
			return m_normal;
		}
		set
		{
			m_normal = value;
		}
	}

	public GameObject _Pressedd
	{
		get
		{
			return m_pressedd;
		}
		set
		{
			m_pressedd = value;
		}
	}

    protected override void Awake_Inherit()
    {
        base.Awake_Inherit();

        m_normal.SetActive(true);
        m_pressedd.SetActive(false);
    }

    protected override void OnMouseDown_Inherit()
    {
		if (!_enabled)
		{
			return;
		}

        // The base call fires ClickDown before the pressed object is shown.
        base.OnMouseDown_Inherit();

        this.m_normal.SetActive(false);
        this.m_pressedd.SetActive(true);
    }

    protected override void OnMouseDrag_Inherit()
    {
		if (!_enabled)
		{
			return;
		}

        base.OnMouseDrag_Inherit();

        this.m_normal.SetActive(false);
        this.m_pressedd.SetActive(true);
    }

    /// <summary>
    /// Reverting happens only here, reached from the base Update when any touch ends;
    /// OnMouseUp_Inherit is inherited unchanged and does not swap the objects back.
    /// </summary>
    protected override void OnPointerUp(Vector3 position)
    {
		if (!_enabled)
		{
			return;
		}

		base.OnPointerUp(position);

		m_normal.SetActive(true);
		m_pressedd.SetActive(false);
    }
}

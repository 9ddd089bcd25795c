/*
 * A button that shows a normal or pressed sprite and a number badge, which Awake spawns from a
 * prefab as a child. Its own default handlers swap the sprites on press and release. toggleButton
 * keeps the badge hidden while the button is pressed or when Number is 0 or less.
 */
using UnityEngine;

public class ButtonCounter : Button
{
	[SerializeField]
	protected SpriteRenderer NormalPrefab;
	[SerializeField]
	protected SpriteRenderer PressedPrefab;
    [SerializeField]
    private GameObject CounterPrefab;

    private GameObject _counter;

    /// <summary>
    /// Starts at 1, so the badge is shown by the first toggleButton(false) in Awake.
    /// </summary>
    private int _number = 1;

    public int Number
    {
        get
        {
            return _number;
        }
        set
        {
            // Text is refreshed only on a change; setting the same value again does nothing.
            if (_number != value)
            {
                _number = value;
                setText(value.ToString());
            }
        }
    }

    protected override void Awake_Inherit()
    {
        base.Awake_Inherit();

        // Create Counter
        _counter = (GameObject) Instantiate(CounterPrefab, transform.position, Quaternion.identity);
        _counter.transform.parent = this.transform;

        Vector3 counterPosition = Vector3.zero;
        // Offsets the badge to the lower right; z is the button's world z minus 5, used as a local
        // coordinate.
        counterPosition.Set(.3f, -.3f, gameObject.transform.position.z - 5);
        _counter.gameObject.transform.localPosition = counterPosition;

        toggleButton(false);

        // Inits internal events
        setClickDown(DefaultClickDown);
        // Each set call replaces the handlers added before it; a later outside setClick would drop
        // DefaultClick and with it the release sprite swap.
        setClickMove(DefaultClickMove);
        setClick(DefaultClick);
    }

    private void DefaultClickDown(Button button, Vector3 pointer)
    {
		toggleButton(true);
    }

    private void DefaultClickMove(Button button, Vector3 pointer)
    {

    }

    private void DefaultClick(Button button, Vector3 pointer)
    {
		toggleButton(false);
    }


    public void setText(string text)
    {
        if (Number <= 0)
        {
            _counter.SetActive(false);
        }
        else
        {
            _counter.SetActive(true);
        }

        if (m_pressed)
        {
            _counter.SetActive(false);
        }

        // The text is written only when both badge and button are active in the hierarchy;
        // otherwise SetActive or toggleButton(false) rewrites it later from _number.
        if (_counter.activeInHierarchy && gameObject.activeInHierarchy)
        {
            TextMesh counterText = _counter.GetComponentInChildren<TextMesh>();
            counterText.text = text;
        }
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);

        if (active && _counter.activeInHierarchy)
        {
            TextMesh counterText = _counter.GetComponentInChildren<TextMesh>();
            counterText.text = _number.ToString();
        }
    }

	public void toggleButton()
	{
		toggleButton(!m_pressed);
	}

	public void toggleButton(bool value)
	{
		m_pressed = value;

		if (m_pressed)
		{
			NormalPrefab.gameObject.SetActive(false);
			PressedPrefab.gameObject.SetActive(true);
			_counter.SetActive(false);
		}
		else
		{
			PressedPrefab.gameObject.SetActive(false);
			NormalPrefab.gameObject.SetActive(true);
			if (Number > 0)
			{
				_counter.SetActive(true);
				_counter.GetComponentInChildren<TextMesh>().text = _number.ToString();
			}
		}
	}
}

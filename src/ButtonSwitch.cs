using UnityEngine;

public class ButtonSwitch : ButtonExtended
{
	[SerializeField]
	private GameObject _on;
	[SerializeField]
	private GameObject _off;

	private bool _value = true;

	protected override void Awake_Inherit()
	{
		base.Awake_Inherit();

		setClick(DefaultClick);
	}

	public void toggleValue(bool value)
	{
		_value = value;
		_on.SetActive(value);
		_off.SetActive(!value);
	}

	public void DefaultClick(Button button, Vector3 pointer)
	{
		toggleValue(!_value);
	}
}

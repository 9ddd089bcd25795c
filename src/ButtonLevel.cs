using UnityEngine;

public class ButtonLevel : Button
{
	[SerializeField]
	private GameObject[] _stars;
	[SerializeField]
	private TextMesh _text;

	public void setStars(int stars)
	{
		for (int i = 0; i < _stars.Length; i++)
		{
			_stars[i].SetActive(i < stars);
		}
	}

	public void setText(string text)
	{
		_text.text = text;
	}
}

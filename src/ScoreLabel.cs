/*
 * A floating score text that rises 1.5 units over _dtToEliminate seconds, fades after a
 * half-second delay, and destroys itself when the rise ends.
 */
using UnityEngine;

public class ScoreLabel : MonoBehaviour
{
  [SerializeField]
  TextMesh _text;
  [SerializeField]
  float _dtToEliminate;

  int _score;

  #region PUBLIC_METHODS
  public int _Score
  {
    get { return _score; }
    // The setter refreshes the text at once, so a score assigned after spawning shows immediately.
    set { _score = value; _text.text = "" + _score; }
  }
  #endregion

  void Start ()
  {
    _text.text = "" + _score;

    iTween.MoveTo (gameObject,
                   iTween.Hash("position", transform.position + new Vector3(0,1.5f,0),
                               "time", _dtToEliminate,
                               "easetype", iTween.EaseType.easeOutSine));

    // Starting 0.5 seconds late and lasting 0.5 seconds less, the fade ends together with the rise
    // and the Invoke below.
    iTween.FadeTo (gameObject,
                   iTween.Hash("alpha", 0f,
                               "time", _dtToEliminate - 0.5f,
                               "easetype", iTween.EaseType.linear,
                               "delay", 0.5f));

    Invoke ("Finished",
            _dtToEliminate);
  }

  void Update ()
  {
  }

  void Finished()
  {
    Destroy (gameObject);
  }
}

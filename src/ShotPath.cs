/*
 * Leaves a dotted trail behind a followed character by placing a copy of the path sprite at every
 * _distanceBetweenSprites along its flight. follow places the first dot, which FixedUpdate then
 * reads as the last one. stopFollowing freezes the trail and clearPath removes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShotPath : MonoBehaviour
{
  [SerializeField]
  float _distanceBetweenSprites = 1;
  [SerializeField]
  SpriteRenderer _pathSprite;
  [SerializeField]
  bool _rotateSprites;
  List<SpriteRenderer> _pathSprites = new List<SpriteRenderer>();
  Character _character;

  void FixedUpdate ()
  {
    if (_character != null)
    {
      SpriteRenderer lastPS = _pathSprites[_pathSprites.Count - 1];
      Vector3 diff = _character.transform.position - lastPS.transform.position;

      if (diff.magnitude > _distanceBetweenSprites)
      {
        // Each dot sits exactly one spacing from the previous dot, and at most one is added per
        // physics step, so behind a fast character the trail catches up over several steps.
        Vector3 newPosition = lastPS.transform.position + diff.normalized * _distanceBetweenSprites;
        Vector3 newRotation = lastPS.transform.rotation.eulerAngles;

        if (_rotateSprites)
        {
          newRotation.z = Mathf.Atan2(diff.x, diff.y) * Mathf.Rad2Deg;
          // Negating the angle measured from the up axis points the sprite's up direction along
          // the motion, e.g. moving right gives -90 degrees.
          newRotation.z = -newRotation.z;
        }
        SpriteRenderer newPathSprite = (SpriteRenderer)Instantiate(_pathSprite);
        newPathSprite.transform.position = newPosition;
        if (_rotateSprites)
          newPathSprite.transform.eulerAngles = newRotation;
        _pathSprites.Add(newPathSprite);
      }
    }
  }

  public void clearPath()
  {
    foreach (SpriteRenderer sr in _pathSprites)
      Destroy(sr.gameObject);
    _pathSprites.Clear();
  }

  public void follow(Character character)
  {
    _character = character;
    SpriteRenderer newPathSprite = (SpriteRenderer)Instantiate(_pathSprite, character.transform.position, new Quaternion());
    _pathSprites.Add(newPathSprite);
  }

  public void stopFollowing()
  {
    _character = null;
  }
}

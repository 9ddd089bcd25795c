/*
 * Rescales the object every physics step from the gap between its own and the camera's distance to
 * the origin, dividing that gap by 8 and clamping the result to between a uniform 0.7 and 1.
 */
using UnityEngine;

public class ObjectScaler : MonoBehaviour
{
  public Vector3 INIT_POSITION;
  static Vector3 MAX_SCALE = new Vector3(1,1,1);
  static Vector3 MIN_SCALE = new Vector3(0.7f,0.7f,0.7f);


  void Start ()
  {
    INIT_POSITION = transform.position * -1;
  }

  void FixedUpdate()
  {
    float dist = transform.position.magnitude - Camera.main.transform.position.magnitude;
    if (dist < 0)
      dist *= -1;

    Vector3 scale = new Vector3(dist/8, dist/8, dist/8);
    if (scale.magnitude > MAX_SCALE.magnitude)
      scale = MAX_SCALE;
    if (scale.magnitude < MIN_SCALE.magnitude)
      scale = MIN_SCALE;
    transform.localScale = scale;
  }
}

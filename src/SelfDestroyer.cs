/*
 * Destroys its own GameObject when the public Destroy method is called.
 */
using UnityEngine;

public class SelfDestroyer : MonoBehaviour {

  public void Destroy()
  {
    Destroy(gameObject);
  }
}

/*
 * Base for objects that deal damage, computing collision damage from relative speed and both
 * sides' hit powers.
 */
using UnityEngine;

public abstract class HitterAbstract : MonoBehaviour
{
    public abstract float getHitPower();

    public virtual float calculateTotalHitPower(HitterAbstract theOther)
    {
        float relativeVelocity = (rigidbody2D.velocity - theOther.rigidbody2D.velocity).magnitude;

        if (relativeVelocity < 0.3f) return 0;

        // Velocities 3 and -1 with powers 4 and 2 give 4 × 6 = 24.
        relativeVelocity *= getHitPower() + theOther.getHitPower();

        return relativeVelocity;
    }
}

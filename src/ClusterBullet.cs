/*
 * Projectile spawned by Cluster.Fire that starts flying at Start and rotates to face its velocity.
 * On die it switches to Dying and fires the Die trigger only once.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class ClusterBullet : Character
{
	protected override void Start_Inherit ()
	{
		base.Start_Inherit ();
		fly();
	}
	protected override void Update_Flying ()
	{
		base.Update_Flying ();
		
		var angles = transform.eulerAngles;
		angles.z = Mathf.Atan2(rigidbody2D.velocity.y, rigidbody2D.velocity.x) * Mathf.Rad2Deg;
		transform.eulerAngles = angles;
	}

	public override void die ()
	{
		if(_State != StateEnum.Dying)
		{
			_State = StateEnum.Dying;
			Animator.SetTrigger("Die");
		}
	}

	public override void eliminate ()
	{
		base.eliminate ();
	}
}

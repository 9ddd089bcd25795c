public interface IHittable
{
	void hit(float damage);
}

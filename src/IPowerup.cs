public interface IPowerup
{
	void Destroy();
	void Use();
	void Cancel();
	bool IsDepleted();
	bool IsUsable();
	bool IsBeingUsed();
	bool WasUsed();
}

/// <summary>
/// Values are explicit, so int casts stay stable if members are reordered.
/// </summary>
public enum CharacterState : int
{
	Idle = 0,
	Walking = 1,
	Trotting = 2,
	Running = 3,
	Jumping = 4,
}

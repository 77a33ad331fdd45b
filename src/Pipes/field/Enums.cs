namespace Pipes.field
{
	/// <summary>
	/// The four sides of a tile through which flow can enter or leave.
	/// </summary>
	enum Sides
	{
		TOP,
		BOTTOM,
		LEFT,
		RIGHT
	}

	/// <summary>
	/// What a tile carries; NONE for a plain tile.
	/// </summary>
	enum PowerUpType
	{
		NONE,
		SPEED_UP,
		SPEED_DOWN,
		KEY,
		LOCK,
		MULT,
		SWAP
	}

	/// <summary>
	/// What a click on the board does: turn a tile, swap two tiles, or open a lock.
	/// </summary>
	enum MODE
	{
		NORMAL,
		SWITCH,
		REMOVE_LOCK
	}
}

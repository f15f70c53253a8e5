using UnityEngine;

// Wordt gebruikt om de kleuren te unificeren
public enum PlayerColor
{
	RED = 0,
	BLUE = 1,
	/// <summary>
	/// Players are purple only while merged; purple fields and bullets belong to that state.
	/// </summary>
	PURPLE = 2
}

//Wordt gebruikt om de sequenties te uniforomeren
public enum TileConnection
{
	A,
	B
}

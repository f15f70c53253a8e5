using UnityEngine;

public class Tile : MonoBehaviour
{
	/// <summary>
	/// Tiles chain when the next tile's entryConnection matches this tile's exitConnection.
	/// </summary>
	public TileConnection entryConnection;
	public TileConnection exitConnection;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}

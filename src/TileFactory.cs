/*
 * Groups the tile prefabs by entry connection once at Start. It then spawns a random prefab whose
 * entry matches the requested connection, so consecutive tiles line up. The start tile is always
 * the first array entry, and both creators use the same fixed rotation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TileFactory : MonoBehaviour
{

		public GameObject[] tiles;

		/// <summary>
		/// Filled only in Start, so createTile calls made before Start find no entries.
		/// </summary>
		private Dictionary<TileConnection, ArrayList> tileMap = new Dictionary<TileConnection, ArrayList> ();

		// Use this for initialization
		void Start ()
		{
				foreach (GameObject tile in tiles) {
						Tile t = tile.GetComponent<Tile> ();
						if (!tileMap.ContainsKey (t.entryConnection)) {
								tileMap.Add (t.entryConnection, new ArrayList ());
						}
			
						ArrayList list = tileMap [t.entryConnection];
						list.Add (tile);
				}
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}

		public GameObject createStartTile (Vector3 position)
		{
				Quaternion rot = new Quaternion ();
				rot.eulerAngles = new Vector3 (-90, 180, 0);
				return Instantiate (tiles [0], position, rot) as GameObject;
		}

		public GameObject createTile (TileConnection entryType, Vector3 position)
		{
				Quaternion rot = new Quaternion ();
				rot.eulerAngles = new Vector3 (-90, 180, 0);
				// Throws KeyNotFoundException when no prefab has this entry connection.
				ArrayList list = tileMap [entryType];

				int index = Random.Range (0, list.Count);
				return Instantiate (list [index] as GameObject, position, rot) as GameObject;
		}
}

/*
 * Keeps a chain of tiles 10 units apart along z, starting with four at z 0 to 30. Once the shared
 * scroll amount passes the end of the oldest tile, that tile is destroyed. A new tile is then
 * appended 10 beyond the last, matched to the last tile's exit connection.
 */
using UnityEngine;
using System.Collections;

public class TileManager : MonoBehaviour
{
		public TileFactory tileFactory;
		public ScrollManager scrollManager;
		/// <summary>
		/// Oldest first: index 0 is the next one removed, and the last entry supplies the next
		/// connection.
		/// </summary>
		private ArrayList tiles = new ArrayList ();

		// Use this for initialization
		void Start ()
		{
				GameObject startTile = tileFactory.createStartTile (new Vector3 (0, 0, 0));
				tiles.Add (startTile);
				GameObject secondTile = tileFactory.createTile (startTile.GetComponent<Tile> ().exitConnection, new Vector3 (0, 0, 10));
				tiles.Add (secondTile);
				GameObject thirdTile = tileFactory.createTile (secondTile.GetComponent<Tile> ().exitConnection, new Vector3 (0, 0, 20));
				tiles.Add (thirdTile);
				GameObject fourthTile = tileFactory.createTile (thirdTile.GetComponent<Tile> ().exitConnection, new Vector3 (0, 0, 30));
				tiles.Add (fourthTile);
		}

		

		// Update is called once per frame
		void Update ()
		{
				GameObject first = tiles [0] as GameObject;
				Vector3 pos = first.transform.position;
				// Example: the tile at z 0 goes once scrollAmount exceeds 10. At most one tile is
				// replaced per frame.
				if (pos.z + 10 < ScrollManager.scrollAmount) {
						Object.DestroyObject (first);
						tiles.Remove (first);

						// toevoegen nieuwe tile
						GameObject last = tiles [tiles.Count - 1] as GameObject;
						Tile lastTile = last.GetComponent<Tile> ();
						tiles.Add (tileFactory.createTile (lastTile.exitConnection, 
			                               new Vector3 (0, 0, last.transform.position.z + 10)));
				}
		}
}

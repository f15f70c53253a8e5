/*
 * Receives every movement event that InputManager dispatches, local and remote.
 */
using UnityEngine;

public interface MouseListener
{
	void handleEvent (MouseEvent e);
}

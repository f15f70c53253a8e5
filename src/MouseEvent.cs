using UnityEngine;

/// <summary>
/// One frame of steering input for one player; the deltas come from the keyboard axes or from the
/// UDP message.
/// </summary>
public class MouseEvent
{
		// Wordt gebruikt om de verschillende muizen uit elkaar te halen
		public const int LOCAL_PLAYER_ID = 1;
		/// <summary>
		/// The id picks which player the deltas steer: 1 is local, 2 is remote.
		/// </summary>
		public const int REMOTE_PLAYER_ID = 2;
	
	// Wordt gebruikt om afrondings fouten bij vector bewerkingen te omzeilen door te testen of een nummer nul is ipv exact gelijk te testen aan nul
		private const float DELTA = 0.0001f;
	
	// De constructor
		public MouseEvent (int id, float horizontal_delta, float vertical_delta)
		{
				this.id = id;
				this.horizontal_delta = horizontal_delta;
				this.vertical_delta = vertical_delta;
		}
		
		// Identifeert een bepaalde speler
		public int id { get; private set; }
		
		// Geeft de verandering vanaf laatst IN HORIZONTALE RICHTING
		public float horizontal_delta { get; private set; }
		
		// Geeft de verandering vanaf laatst IN VERTICALE RICHTING
		public float vertical_delta { get; private set; }
		
}

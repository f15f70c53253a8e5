using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using System.Text;
using System.Threading;

public class InputManager : MonoBehaviour
{
		/// <summary>
		/// Set in Start; PlayerManager and CloseInputManager reach the input through this.
		/// </summary>
		public static InputManager instance;
	IList mouseListeners = new ArrayList ();
	UdpClient receivingUdpClient;
	IPEndPoint localIpEndPoint;

	Thread thread;

	// Hieronder lezen we de data van de socket en slaan we deze op in de variabele remoteMousePos, deze moet dus volatile zijn! Verschillende threads mogen erin schrijven
	volatile string remoteMousePos;
	
	void Start ()
	{
		instance = this;

		// Remote input arrives as UDP datagrams on port 3333 on any interface.
		localIpEndPoint = new IPEndPoint (IPAddress.Any, 3333);
		try {
			receivingUdpClient = new UdpClient (localIpEndPoint);
		} catch (System.Exception e) {
			Debug.Log (e.ToString ());
			// Without a socket there is nothing to receive, so no thread is started.
			return;
		}

		// Start een nieuwe thread (in de achtergrond)
		thread = new Thread (new ThreadStart (this.ReceiveDataBytes));
		// Background thread, so a blocked Receive does not keep the process alive on quit.
		thread.IsBackground = true;
		thread.Start ();
	}
	
	void Update ()
	{
		// Local input is dispatched every frame, even when both axes are zero.
		float horizontal = Input.GetAxis ("Horizontal");
		float vertical = Input.GetAxis ("Vertical");
		
		// Local player
		MouseEvent pe = new MouseEvent (MouseEvent.LOCAL_PLAYER_ID, horizontal, vertical);
		dispatch (pe);

		// Remote player
		this.handleRemoteInput ();
	}

	/// <summary>
	/// Null listeners are dropped; a listener added twice gets every event twice.
	/// </summary>
	public void addMouseHandler (MouseListener listener)
	{
		if (listener != null) {
			this.mouseListeners.Add (listener);
		}
	}

	// De hieronder onderstaande functie wordt aangeroepen vanuit de Start() en roept vervolgens een infinite loop" aan
	// De functie "Receive" is een blocking Call. De hele thread bevriest zolang er geen data ontvangen wordt door de socket!	
	void ReceiveDataBytes ()
	{
		// Only the newest message is kept; any message not yet handled by Update is overwritten.
		while (thread.IsAlive) {
			byte[] receiveBytes = receivingUdpClient.Receive (ref localIpEndPoint);
			// The expected payload is "horizontal:vertical" in ASCII, for example "3:-2".
			this.remoteMousePos = Encoding.ASCII.GetString (receiveBytes);
			Thread.Sleep (1);
		}
	}

	// Sluit de socket waarmee we verbinding maken
	void CloseClient ()
	{
		// Binding failed in Start: there is no thread or socket to close.
		if (receivingUdpClient == null) {
			return;
		}
		Debug.LogWarning ("Closing remote connection.");
		// The thread is aborted first, then the socket is closed.
		thread.Abort ();
		receivingUdpClient.Close (); 
	}

	// De standaard functie wordt aangeroepen wanneer de applicatie afgesloten wordt
	public void OnApplicationQuit ()
	{
		CloseClient();
	}
	
	/// <summary>
	/// The last message is dispatched again every frame until a new one arrives, so the remote
	/// player keeps steering in its last direction.
	/// </summary>
	void handleRemoteInput ()
	{
		if (this.remoteMousePos != null) {
			// Delen
			string[] pieces = this.remoteMousePos.Split (':');

			// Messages without exactly two parts, or with non-integer parts, are ignored.
			if (pieces.Length == 2) {
				// Naar integers parsen
				int horizontalDelta;
				int verticalDelta;
				if (int.TryParse (pieces [0], out horizontalDelta) && int.TryParse (pieces [1], out verticalDelta)) {
					MouseEvent pe = new MouseEvent (MouseEvent.REMOTE_PLAYER_ID, horizontalDelta, verticalDelta);
					dispatch (pe);
				}
			}
		}
	}

	// Verwerkt een MouseEvent door deze door te sturen naar de geregistreerde handlers
	private void dispatch (MouseEvent e)
	{
		// Listeners run in the order they were registered, on the main thread.
		foreach (MouseListener listener in this.mouseListeners) {
			listener.handleEvent (e);
		}
	}
}

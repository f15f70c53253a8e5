using UnityEngine;

public class Forcefield : MonoBehaviour {

	public PlayerColor color;
	// Use this for initialization
	void Start () {
		// Half of all spawned force fields remove themselves at once.
		int x = Random.Range(0,2);

		if(x == 0)
		{
			Byebye();
			return;
		}

		Material blueForce = (Material)Resources.Load("blueforce", typeof(Material));
		Material redForce = (Material)Resources.Load("redforce", typeof(Material));
		Material purpleForce = (Material)Resources.Load("purpleforce", typeof(Material));
		
		x = Random.Range(0,2);

		if(x == 0)
		{
			color = PlayerColor.BLUE;
		}
		else
		{
			color = PlayerColor.RED;
		}
		

		//  Er is precies 1 speler actief die in verbinding is met de server 
	    //	Deze speler is dan ROOD
		//	Pas aangesloten spelers krijgen de kleur BLAUW
		
		if(PlayerManager.instance.gameHasStarted == false) {
			// Until a second player joins, every field is red so the single red player can break
			// them.
			color = PlayerColor.RED;
		}

		// Purple only appears after scrolling past 80, and becomes more likely as the distance
		// grows: at 160 about half the fields are purple.
		if(Random.Range(0f, ScrollManager.scrollAmount) > 80f) {
			color = PlayerColor.PURPLE;
		}

		GameObject child = transform.GetChild(0).gameObject;
		if(color == PlayerColor.BLUE)
		{
			child.renderer.sharedMaterial = blueForce;
		}
		else if(color == PlayerColor.RED)
		{
			child.renderer.sharedMaterial = redForce;
		}
		else if(color == PlayerColor.PURPLE)
		{
			child.renderer.sharedMaterial = purpleForce;
		}
	}

	/// <summary>
	/// The children are destroyed explicitly before the field itself.
	/// </summary>
	public void Byebye()
	{
		foreach (Transform child in gameObject.transform) {
			GameObject.Destroy(child.gameObject);
		}

		
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

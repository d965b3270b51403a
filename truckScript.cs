using UnityEngine;

public class truckScript : MonoBehaviour {
	public static bool camMove = false;
	// Use this for initialization
	void Start () {	
		
	}
	
	// Update is called once per frame
	void Update () {
		// Fixed step per frame, so spin speed follows frame rate.
		transform.RotateAround(Vector3.up, 0.01f);
	}
}

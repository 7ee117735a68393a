using UnityEngine;

public class Wiggler: MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
        // Shakes two units along x only, for 30 seconds.
        iTween.ShakePosition(gameObject, new Vector3(2,0,0), 30);
    }

	// Update is called once per frame
	void Update ()
	{
	}
}

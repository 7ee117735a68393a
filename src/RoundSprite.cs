using UnityEngine;

/// <summary>
/// Marker type that RoundCount finds among its children. It has no behaviour of its own.
/// </summary>
public class RoundSprite : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}

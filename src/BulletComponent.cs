/*
 * Destroys the bullet when its trigger touches a player other than its shooter, which it also
 * stuns, or another bullet, or an object on the CollidableWall layer; any other contact leaves it
 * in flight.
 */
using UnityEngine;

public class BulletComponent : MonoBehaviour
{
    public PlayerController Shooter { get; set; }

    public LayerMask CollidableWallTileLayer;

    // Use this for initialization
    void Start()
    {

    }

    void OnTriggerEnter( Collider col )
    {
        PlayerController player = col.gameObject.GetComponent<PlayerController>();
        // Comparing against Shooter stops a bullet from stunning the player who fired it.
        if (player != null && player != Shooter )
        {
            col.gameObject.GetComponent<PlayerController>().OnStun();
            Destroy( this.gameObject );

            Debug.Log( "PLAYER COLLISION" );
        }
        else if ( col.gameObject.GetComponent<BulletComponent>() != null )
        {
            Destroy( this.gameObject );

            Debug.Log( "BULLET COLLISION" );
        }
        else if ( col.gameObject.layer == LayerMask.NameToLayer( "CollidableWall" ) )
        {
            Destroy( this.gameObject );

            Debug.Log( "WALL COLLISION" );
        }
    }

}

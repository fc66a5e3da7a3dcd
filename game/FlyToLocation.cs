/*
 * Sends a card flying at constant speed from where it starts toward local point (x, y), then snaps
 * it there, optionally shows its face sprite, and stops updating.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class FlyToLocation : MonoBehaviour {
    public float initx;
    public float inity;

    public float x;
    public float y;

    public Sprite Image;
    public bool toFlipOver;

    public int CardIndex;

    public AudioClip flip;
    public AudioClip draw;
    
    void Start () {
        initx = transform.localPosition.x;
        inity = transform.localPosition.y;
        // Normalizing keeps the speed at 150 whatever the distance.
        GetComponent<Rigidbody2D>().velocity = new Vector2(x - initx, y - inity).normalized * 150;     //For cards to fly
    }
	
	void Update () {
        // Arrival is detected only when y drops below the target, so this expects the card to move
        // downward.
        if (transform.localPosition.y < y)
        {
            Destroy(GetComponent<Rigidbody2D>());
            if (toFlipOver)
            {
                GetComponent<UnityEngine.UI.Image>().sprite = Image;
            }
            transform.localPosition = new Vector3(x, y, 9.0f);
            
            // Disabling stops Update, so the snap and Destroy run just once.
            enabled = false;
        }
    }
}

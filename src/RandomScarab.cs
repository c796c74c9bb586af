/*
 * Spawns a fish-like sprite that swims to a target, then bursts into particles. Start picks a
 * random sprite and places the object on the left or right edge, facing inward. After
 * SetDestination, Update moves it toward the target over about one second, turning to face it. It
 * then plays the particles and destroys the object once they stop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomScarab : MonoBehaviour {
    public GameObject sprite;
    public GameObject particles;

    private Vector3 startPos;
    private Vector3 desPos;

    private float lerpTimer;

    private bool lerping = false;

    // Use this for initialization
    private void Start ()
    {
        // The integer overload excludes the upper bound, so the index is 0 to 6.
        int imgIndex = Random.Range(0, 7);

        sprite.GetComponent<tk2dSprite>().SetSprite("SPR_fish/" + imgIndex);

        if (Random.value > 0.5)
        {
            transform.localPosition = new Vector3(7, 0, 0);
            // On the right side the sprite is flipped 180 degrees around Y so it faces the board.
            sprite.transform.eulerAngles = new Vector3(0,180,0);
            sprite.transform.localPosition = new Vector3(0.75f, 0f, -4.5f);
        }
        else
        {
            transform.localPosition = new Vector3(-7, 0, 0);
            sprite.transform.eulerAngles = new Vector3(0, 0, 0);
            sprite.transform.localPosition = new Vector3(-0.75f, 0, -4.5f);
        }

        startPos = transform.localPosition;
       
        

    }
	
	// Update is called once per frame
	private void Update ()
    {
        if (lerping)
        {
            

            if(lerpTimer < 1f)
            {
                lerpTimer += Time.deltaTime;

                
                transform.localPosition = Vector3.Slerp(startPos, new Vector3(desPos.x,desPos.y, transform.localPosition.z), lerpTimer);
                // Depth is forced back to -4.5 after every step so the object stays at a fixed
                // layer.
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -4.5f);

                // The heading stops updating after 90% of the move, so the final stretch keeps the
                // last direction.
                if(lerpTimer < 0.9f)
                {
                   

                    Vector3 difference = desPos - transform.localPosition;
                    difference.Normalize();

                    float rotation_Z = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
                    // Atan2 gives the angle from the +X axis; subtracting 90 degrees points the
                    // object's local up axis at the target.
                    transform.rotation = Quaternion.Euler(0f, 0f, rotation_Z - 90);
                }

               
                
            }
            else
            {
                // Clearing the flag makes this branch run once, so particles and destruction start
                // only once per destination.
                lerping = false;
                particles.GetComponent<ParticleSystem>().Play();
                StartCoroutine(DestroyAfter());
            }
        }
    }

    public void SetDestination(Vector3 des)
    {
        desPos = des;
        lerpTimer = 0f;
        lerping = true;
    }

    private IEnumerator DestroyAfter()
    {
        yield return new WaitWhile(() => this.particles.GetComponent<ParticleSystem>().isPlaying);
        Destroy(this.gameObject);

    }
}

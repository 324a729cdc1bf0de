/*
 * Patrols left and right, turning whenever a downward ray from the ground probe finds no rail, and
 * damages any Player-tagged collider inside its hit circle. TakeDamage only sets flags and lowers
 * health; Update turns them into timed hit and death animation states.
 */
using UnityEngine;

public class Enemy_01 : MonoBehaviour
{
    private bool movingRight = true;
    public float speed;
    public float distance;
    public Transform groundDetection;
    public LayerMask whatIstheRails;
    public LayerMask whatIsPlayer;
    public float hitRadius;
    bool hitInfo;
    public Transform hitsPherePosition;
    public int damage;
    public int health;
    bool hit;
    float timehit;

    Animator anim;
    Rigidbody2D rb;
    bool dead;
    float deathTime;

    void Start()
    {
        rb= GetComponent<Rigidbody2D>();

        anim=GetComponent<Animator>();
    }
    void Update()
    {
        if(!dead && !hit)
        {
             // Translate works in local space, so the 180-degree yaw flip below is what reverses
             // the walking direction.
             transform.Translate(Vector2.right *speed * Time.deltaTime);
        }
       
        RaycastHit2D groundInfo = Physics2D.Raycast(groundDetection.position, Vector3.down, distance, whatIstheRails);

        // No rail under the probe means an edge, so the enemy faces the other way.
        if (groundInfo.collider == false)
        {
            if (movingRight == true)
            {
                transform.eulerAngles = new Vector3(0, -180, 0);
                movingRight = false;
            }
            else
            {
                transform.eulerAngles = new Vector3(0, 0, 0);
                movingRight = true;
            }
        }


        hitInfo = Physics2D.OverlapCircle(hitsPherePosition.position, hitRadius, whatIsPlayer);
        Collider2D col = Physics2D.OverlapCircle(hitsPherePosition.position, hitRadius, whatIsPlayer);        


        if (hitInfo)
        {
            if (col.CompareTag("Player"))
            {
                col.GetComponent<PlayerScript>().TakeDamage(damage);
                
            }

        }

        if(hit)
        {
            timehit += Time.deltaTime;
            anim.SetBool("hit",true);
            anim.SetBool("death",dead);
        }
        // The hit state lasts about half a second of summed frame time, then movement resumes.
        if(timehit>=0.5f)
        {
            hit=false;
             anim.SetBool("hit",false);
            timehit=0;

        }
            
        if(health<=0)
        {
            // Clearing the tag makes the player's stomp check, which looks for Enemy, ignore it
            // while it dies.
            gameObject.tag="Untagged";

            dead=true;
            
            deathTime += Time.deltaTime;


            // Waiting about 0.95 seconds gives the death animation time to play before the object
            // is removed.
            if(deathTime>=0.95f)
            {
                 Destroy(gameObject);
            }



        }

    }

    private void OnDrawGizmosSelected()
    {
        Debug.DrawRay(groundDetection.position, Vector2.down * distance, Color.green);

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(hitsPherePosition.position, hitRadius);
    }
    public void TakeDamage(int damage)
    {

        FindObjectOfType<AudioManager>().Play("enemiesHit");
        health -= damage;
        hit=true;
    }
}

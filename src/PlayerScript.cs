/*
 * Drives the player once Game_Manager reports the game started: movement and facing, grounded
 * jumps, jump and fall animation states, stomping enemies under the feet, a hit state followed by
 * a second of invincibility, and a scene reload after death. Enemies call TakeDamage, which only
 * lowers health and sets a flag; Update turns that flag into the timed states.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class PlayerScript : MonoBehaviour
{
    public float speed;
    public float jumpForce;

    private float moveInput;
    private Rigidbody2D rb;

    private bool facingRight = true;

    public bool isGrounded;
    public Transform groundCheck;
    public float checkRadius;
    public LayerMask whatIsGround;

    private bool isJumping;
    private bool isfalling;

    private Animator anim;

    public int health;

    public float hitcheckRadius;
    public LayerMask whatIsBox;
    public Transform footDamage;
    bool hitInfo;
    public int damage;


    public bool hit;
    public float timehit;

    public bool invincible;
    public float invincibilityTime;

    public GameObject mygameManager;
    Game_Manager gameManagerScript;

    public bool isdead;
    float restartTime;
    public float timeToRestart;

    void Start()
    {
        rb= GetComponent<Rigidbody2D>();

        anim=GetComponent<Animator>();

        gameManagerScript=mygameManager.GetComponent<Game_Manager>();
    }

    void Update()
    {
        if(gameManagerScript.startGame==true)
        {
            isGrounded=Physics2D.OverlapCircle(groundCheck.position, checkRadius, whatIsGround);

            // Once dead, input is forced to zero so only vertical motion remains.
            moveInput = isdead ? 0 : Input.GetAxis("Horizontal");
            rb.velocity = new Vector2(moveInput * speed, rb.velocity.y);


            float verticalSpeed =rb.velocity.y;


            if(facingRight==false && moveInput > 0)
            {
                Flip();
            }
            else if(facingRight==true && moveInput < 0)
            {
                Flip();
            }


            if(isGrounded && !isdead && Input.GetKeyDown(KeyCode.Space))
            {
                // This replaces the whole velocity, so horizontal speed is zero until the next
                // frame sets it from input again.
                rb.velocity=Vector2.up * jumpForce;
                FindObjectOfType<AudioManager>().Play("playerJump");
            }  
            if(!isGrounded)
            {
                // At the apex vertical speed is exactly zero and neither branch runs, so the
                // previous jump or fall state stays.
                if(verticalSpeed>0)
                {
                    isJumping=true;
                    isfalling=false;

                }else if(verticalSpeed<0)
                {
                    isfalling=true;
                    isJumping=false;
                }
            }else
            {
                isfalling=false;
                isJumping=false;
            }
            

            anim.SetBool("jump",isJumping);
            anim.SetBool("falling",isfalling);



            anim.SetFloat("speed", Mathf.Abs(moveInput));
            if(isGrounded==false)
            {
                isJumping=true;
            }
            else
            {
                isJumping=false;
            }



            hitInfo = Physics2D.OverlapCircle(footDamage.position,hitcheckRadius, whatIsBox); 
            Collider2D col= Physics2D.OverlapCircle(footDamage.position,hitcheckRadius, whatIsBox);         
            // A stomp damages the enemy and bounces the player up with the jump force; a dying
            // enemy has cleared its Enemy tag, so it is skipped.
            if(hitInfo && !isdead)
            {
                if(col.CompareTag("Enemy"))
                {
                    col.GetComponent<Enemy_01>().TakeDamage(damage);
                    rb.velocity=Vector2.up*jumpForce;
                }
            }
            if(invincible)
            {
                invincibilityTime +=Time.deltaTime;
            }
            // After about one second the Player tag returns, so enemy and box checks, which look
            // for that tag, can hurt the player again.
            if(invincibilityTime>=1)
            {
                invincible=false;
                invincibilityTime=0;
                gameObject.tag="Player";
            }
            // While hit, the player is held still and untagged; invincible is set here, after the
            // counter above, so counting starts on the next frame.
            if(hit)
            {
                timehit += Time.deltaTime;
                anim.SetBool("hit",true);
                rb.velocity=new Vector2(0,0);
                invincible =true;
                gameObject.tag="Untagged";
            }
            // The hit state ends after half a second, while invincibility runs until its own
            // one-second counter finishes.
            if(timehit>=0.5f)
            {
                hit=false;
                anim.SetBool("hit",false);
                timehit=0;
            }

            if(health <= 0)
            {
                anim.SetBool("dead", true);
                anim.SetBool("jump",false);
                anim.SetBool("falling",false);
                anim.SetBool("hit",false);

                isdead=true;
            }

            if(isdead)
            {
                restartTime+=Time.deltaTime;

                if(restartTime>=timeToRestart)
                {
                    
                    // Reloading the active scene restarts the level; the persistent AudioManager
                    // keeps playing and the new scene's copy destroys itself.
                    SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                }
            }
        }
    }
    void Flip()
    {
        facingRight=!facingRight;
        Vector3 scaler = transform.localScale;
        // Mirroring the x scale flips the sprite and any child objects with it.
        scaler.x *= -1;
        transform.localScale = scaler;


    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color=Color.blue;
        Gizmos.DrawWireSphere(groundCheck.position, checkRadius);


        Gizmos.color=Color.green;
        Gizmos.DrawWireSphere(footDamage.position, hitcheckRadius);

    }
    public void TakeDamage(int damage)
    {
        FindObjectOfType<AudioManager>().Play("PlayerDeath");
        health -= damage;
        hit=true;
    }
}

/*
 * Each frame checks a box around the object against the solid layers; when the overlapping
 * collider is tagged Player, it damages that player and removes this object.
 */
using UnityEngine;

public class DamageTouchBox : MonoBehaviour
{
    public LayerMask whatIsSolid;
    public Vector2 boxScale;
    bool hitInfo;
    public int damage;
    public int health; 
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        hitInfo = Physics2D.OverlapBox(transform.position, boxScale, 0f, whatIsSolid);
        // OverlapBox returns a single collider, so another solid collider in the box can be the
        // one returned instead of the player.
        Collider2D col = Physics2D.OverlapBox(transform.position, boxScale, 0f, whatIsSolid);   

       if (hitInfo)
       {
            if (col.CompareTag("Player"))
            {
               col.GetComponent<PlayerScript>().TakeDamage(damage);
               Destroy(gameObject);
            }         
       }
    }
    public void TakeDamage(int damage)
    {
        health -= damage;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(transform.position, boxScale);
    }
}

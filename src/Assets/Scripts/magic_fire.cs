/*
 * A one-shot trigger: the first Enemy it touches gets set_die(false) and the "fire" animation
 * plays. is_destroy blocks later hits, and the object goes after 1 s.
 */
using UnityEngine;

public class magic_fire : Trigger_die_enemy
{
    Animator anim;

    // Use this for initialization
    void Start()
    {
        anim = gameObject.GetComponent<Animator>();
        anim.SetBool("fire", false);
    }


    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (is_destroy)
        {
            return;
        }
        if (other.tag == "Enemy")
        {
            other.GetComponent<Enemy>().set_die(false);
            is_destroy = true;
            anim.SetBool("fire", true);
            Destroy(gameObject, 1f);
        }
    }
}

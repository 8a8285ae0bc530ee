/*
 * A one-shot trigger: the first Enemy it touches is stunned, is_destroy blocks later hits, and the
 * object is removed after 1 s.
 */
using UnityEngine;

public class magic_stun : Trigger_die_enemy
{
    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (is_destroy)
        {
            return;
        }
        if (other.tag == "Enemy")
        {
            other.GetComponent<Enemy>().stun();
            is_destroy = true;
            Destroy(gameObject, 1f);
        }
    }

}

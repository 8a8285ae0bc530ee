/*
 * On its first contact with an Enemy-tagged collider, calls set_die(true) on that enemy and
 * removes itself one second later. The is_destroy flag stops any further enemy from being hit
 * during that second, and the virtual handler lets subclasses replace the behaviour.
 */
using UnityEngine;
/// <summary>
/// 眩晕卷轴效果代码
/// </summary>
public class Trigger_die_enemy : MonoBehaviour
{
    protected bool is_destroy;
    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (is_destroy) {return;}
        if (other.tag == "Enemy")
        {
            other.GetComponent<Enemy>().set_die(true);
            is_destroy = true;
            Destroy(gameObject,1);

        }
    }
}

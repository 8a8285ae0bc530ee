/*
 * Water hazard: a touching collider tagged Enemy is marked dead through set_die.
 */
using UnityEngine;

public class water_die : MonoBehaviour
{
  

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Enemy")
        {
            other.transform.GetComponent<Enemy>().is_die = true;
            other.transform.GetComponent<Enemy>().set_die(true);

        }

      
    }
}

/*
 * Moves a projectile to a point while holding the player's is_action flag set, kills any Enemy it
 * touches through checkDie, and destroys itself once its own is_action clears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
public  class Bullet : movObj
{
    private void Start()
      {
        base.Start();  
      }



       public void Move(Vector2 end)
    {
        playerMove.instan.is_action = true;
        //设置动作状态，无法控制
        move(end);
    }




    protected void move(Vector3 end)
    {


        StartCoroutine(Smooth_move(end));
        StartCoroutine(wait_end_action());

    }

    protected override IEnumerator wait_end_action()
    {
        // Polled every 0.1 s, so the player's flag is released and the bullet removed up to 0.1 s
        // after its own flag clears.
        while (is_action)
        {
            yield return new WaitForSeconds(0.1f);
        }//一段动作是否完成
        playerMove.instan.is_action = false;
     
        Destroy(gameObject);
    }



 

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Enemy")
        {
            other.GetComponent<Enemy>().checkDie();

        }

      
    }







}

/*
 * A projectile launched for an enemy. init must come before Move. Move marks the enemy busy and
 * starts movObj's Smooth_move toward the target. A coroutine polls every 0.1 s until the move
 * ends, then frees the enemy and destroys the projectile. Touching the player while
 * unrivalled_turn is 0 or less calls poisoning(3).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class water_enemy3_skill : movObj
{
    Enemy enemy_obj;
    void Start()
    {
        base.Start();
    }

    public void init(Enemy obj)
    {
        this.enemy_obj = obj;
    }
    public void Move(Vector2 end)
    {
        enemy_obj.is_action = true;
        move(end);
    }

    protected void move(Vector3 end)
    {
        StartCoroutine(Smooth_move(end));
        StartCoroutine(wait_end_action());
    }
    protected override IEnumerator wait_end_action()
    {
        while (is_action)
        {
            yield return new WaitForSeconds(0.1f);
        }
        enemy_obj.is_action = false;
        Destroy(this.gameObject);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player" && playerMove.instan.unrivalled_turn <= 0)
        {
            playerMove.instan.poisoning(3);

        }
    }

}

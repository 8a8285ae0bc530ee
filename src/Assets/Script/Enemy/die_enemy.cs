/*
 * Corpse obstacle left by a dead guard: it destroys itself 0.1 s after touching a wall, and its
 * move_by_id only checks the next cell and grants is_can_move.
 */
using UnityEngine;

public class die_enemy : movObj
{

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "wall")
        {
            Destroy(this.gameObject,0.1f);
        }
    }

    public override bool move_by_id(int face,bool move_flag)
    {

        int new_block_id = map.map_instance.get_map_id_by_face(map_id, face);
        if (map.map_instance.is_move(new_block_id,move_flag))
        {


            is_can_move = true;
            return true;
        }
        return false;
    }
}

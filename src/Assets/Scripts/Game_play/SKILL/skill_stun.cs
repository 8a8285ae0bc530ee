/*
 * Stun-circle scroll: a backpack item that, when used, places a circle at the chosen position
 * using the base targeting.
 */
using UnityEngine;

public class skill_stun : skill_obj
{
    public GameObject Instantiate_obj;
    public override string skill_description()
    {
        return "眩晕阵卷轴，作用距离1，眩晕死亡法阵，敌人触及生效,入阵眩晕5回合";
    }
    public override bool skill_times_add()
    {
        // Same pickup rule as the other backpack items: no free slot, no charge.
        if (UiManager.UiManager_instance.box_spacing(SKILL_manager.skill_instance.skill_list[id]))
        {
            playerMove.instan.get_thing();
            UiManager.UiManager_instance.show_game_note("眩晕阵卷轴+1");
            times++;
            return true;
        }
        else
        {
            UiManager.UiManager_instance.show_game_note("背包满！");
            return false;
        }
    }
    public override void skill_release(Vector2 position, int face, Vector3 player_position)
    {
        times--;
        playerMove.instan.audio.clip = clip;
        playerMove.instan.audio.Play();
        UiManager.UiManager_instance.show_game_note("眩晕阵卷轴！");
        GameObject q = Instantiate(Instantiate_obj, position, Quaternion.Euler(new Vector3(0,0,0)));
        // Parented under SKILL_manager's container, so SKILL_init removes any circles still
        // present.
        q.transform.parent = SKILL_manager.skill_instance.manager_skill_obj;
    }
}

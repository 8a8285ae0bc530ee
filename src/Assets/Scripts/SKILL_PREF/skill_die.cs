/*
 * A consumable scroll that places a death-circle object on the chosen tile. Pickup adds a use only
 * when the inventory call accepts the item. Release spends one use, plays the clip and shows a
 * note. It then instantiates Instantiate_obj unrotated at the target position and parents it under
 * the skill manager's container transform.
 */
using UnityEngine;

public class skill_die : skill_obj
{
    
    public GameObject Instantiate_obj;


        /*skill_description函数描述技能*/
    public override string skill_description()  //描述技能
    {
        return "死亡阵卷轴，作用距离1，放置死亡法阵，敌人触及生效,入阵抽离灵魂死亡";
    }
    public override bool skill_times_add()
    {
        if(UiManager.UiManager_instance.box_spacing(SKILL_manager.skill_instance.skill_list[id]))
        {
            playerMove.instan.get_thing();
            UiManager.UiManager_instance.show_game_note("死亡阵卷轴+1");
            times++;
            return true;
        }
        UiManager.UiManager_instance.show_game_note("背包满！");
        return false;
    }
    public override void skill_release(Vector2 position, int face, Vector3 player_position)
    {  //技能释放
        times--;
        playerMove.instan.audio.clip = clip;
        playerMove.instan.audio.Play();
        UiManager.UiManager_instance.show_game_note("死亡阵卷轴！");
        // The position is the target x,y taken from the selected marker.
        GameObject thing_obj = UnityEngine.Object.Instantiate(Instantiate_obj, position, Quaternion.Euler(new Vector3(0, 0, 0)));
        thing_obj.transform.parent = SKILL_manager.skill_instance.manager_skill_obj;


    }
}

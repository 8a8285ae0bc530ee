/*
 * A consumable antidote that clears poisoning. When it is aimed, attack_range warns if the player
 * is not poisoned and then falls back to the base range selection. Releasing it spends one use,
 * plays the clip and adds to the note whether poisoning was active. It then calls dis_poisoning,
 * which sets poisoning_turn to 0 and hides the poison state icon.
 */
using UnityEngine;

//解毒药水
public class skill_dispoisoning : skill_obj
{

    /*skill_description函数描述技能*/
    public override string skill_description()  //描述技能
    {
        return "解毒药水，解除中毒状态";
    }
    public override bool skill_times_add()
    {
        if (UiManager.UiManager_instance.box_spacing(SKILL_manager.skill_instance.skill_list[id]))
        {
            playerMove.instan.get_thing();
            UiManager.UiManager_instance.show_game_note("解毒药水+1");
            times++;
            return true;
        }
        UiManager.UiManager_instance.show_game_note("背包满！");
        return false;
    }
    public override void skill_release(Vector2 position, int face, Vector3 player_position)
    {
        times--;
        playerMove.instan.audio.clip = clip;
        playerMove.instan.audio.Play();
        UiManager.UiManager_instance.show_game_note("使用解毒药水！");
        // This check has to come before dis_poisoning. That call resets poisoning_turn to 0, so
        // checking afterwards would always report no effect.
        if (playerMove.instan.poisoning_turn <= 0)
        {
            UiManager.UiManager_instance.show_game_note_add("无效果！");
        }
        else {
            UiManager.UiManager_instance.show_game_note_add("解毒！");
        }
        playerMove.instan.dis_poisoning();
    }
    public override void attack_range()
    {         //实例化技能
        
        // The warning only informs the player; the base selection still runs, so the potion can be
        // used while unpoisoned.
        if (playerMove.instan.poisoning_turn <= 0) {
            UiManager.UiManager_instance.show_game_note("没有中毒，使用将没有任何效果！");
        }
        base.attack_range();
    }


}

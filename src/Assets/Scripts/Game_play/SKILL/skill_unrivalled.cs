/*
 * Invincibility scroll: a backpack item that makes the player invincible for 3 turns when used.
 */
using UnityEngine;

public class skill_unrivalled : skill_obj
{

    public override string skill_description()
    {
        return "无敌卷轴，进入无敌状态";
    }
    public override bool skill_times_add()
    {
        // The charge is added only after box_spacing reserves a backpack slot for this skill.
        if (UiManager.UiManager_instance.box_spacing(SKILL_manager.skill_instance.skill_list[id]))
        {
            playerMove.instan.get_thing();
            UiManager.UiManager_instance.show_game_note("无敌卷轴+1");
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
        // Spends one charge before playing the sound and calling unrivalled(3). It does not end
        // the round itself.
        times--;
        playerMove.instan.audio.clip = clip;
        playerMove.instan.audio.Play();
        UiManager.UiManager_instance.show_game_note("使用无敌卷轴！无敌3回合");
        playerMove.instan.unrivalled(3);
    }
}

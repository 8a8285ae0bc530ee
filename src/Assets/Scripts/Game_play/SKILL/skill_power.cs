/*
 * Power potion that is stored in the backpack and raises the player's power by one, up to 7.
 */
using UnityEngine;

public class skill_power : skill_obj
{
    public override string skill_description()
    {
        return "能量药水，能量+1";
    }
    public override bool skill_times_add()
    {
        // Looks itself up in skill_list by id, so id must equal this skill's index there. A free
        // backpack slot is needed before the charge is added.
        if (UiManager.UiManager_instance.box_spacing(SKILL_manager.skill_instance.skill_list[id]))
        {
            playerMove.instan.get_thing();
            UiManager.UiManager_instance.show_game_note("能量药水+1");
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
        // The charge is spent even when power is already at 7 and the potion has no effect.
        times--;
        playerMove.instan.audio.clip = clip;
        playerMove.instan.audio.Play();
        if (playerMove.instan.power < 7)
        {
            UiManager.UiManager_instance.show_game_note("使用能量药水！能量+1");
            playerMove.instan.power++;
            playerMove.instan.power_img_update();
        }
        else
        {
            UiManager.UiManager_instance.show_game_note("使用能量药水！无效");
        }
    }
    public override void attack_range()
    {
        // Only warns at full power; selection still continues through the base range check.
        if (playerMove.instan.power >= 7)
        {
            UiManager.UiManager_instance.show_game_note("能量满，继续使用视为无效！");
        }
        base.attack_range();
    }
}

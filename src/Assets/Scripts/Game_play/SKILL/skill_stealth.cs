/*
 * Invisibility scroll: it is stored in the backpack like other items, and using one spends a
 * charge and makes the player stealthed for 3 turns.
 */
using UnityEngine;

public class skill_stealth : skill_obj
{
    public override string skill_description()
    {
        return "隐身卷轴，有效回合3";
    }
    public override bool skill_times_add()
    {
        // The backpack must have room; only then is the charge added and the pickup reported to
        // playerMove.
        if (UiManager.UiManager_instance.box_spacing(SKILL_manager.skill_instance.skill_list[id]))
        {
            times++;
            playerMove.instan.get_thing();
            UiManager.UiManager_instance.show_game_note("隐身卷轴+1");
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
        // Unlike the fire and push skills, this release does not end the round itself.
        times--;
        playerMove.instan.audio.clip = clip;
        playerMove.instan.audio.Play();
        UiManager.UiManager_instance.show_game_note("使用隐身卷轴！隐身3回合");
        playerMove.instan.stealth(3);
    }
}

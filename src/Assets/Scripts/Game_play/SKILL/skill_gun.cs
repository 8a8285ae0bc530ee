/*
 * Fire-spell skill whose charges are the player's power rather than its own stored count. A
 * release with power left spends one point and updates the UI. It then plays the clip, spawns a
 * projectile aimed at the chosen position and ends the player's round.
 */
using UnityEngine;

public class skill_gun : skill_obj
{
    public GameObject Instantiate_obj;
    public override string skill_description()
    {
        return "火球术，消耗能量1，作用距离2及以下";
    }
    public override void skill_release(Vector2 position, int face, Vector3 player_position)
    {
        // times is overwritten from power, so whatever this skill counted itself is ignored.
        times = playerMove.instan.power;
        if (times <= 0)
        {
            UiManager.UiManager_instance.show_game_note("能量不足！");
            return;
        }
        times--;
        UiManager.UiManager_instance.set_Bullet_num_image(times);
        playerMove.instan.power = times;
        playerMove.instan.audio.clip = clip;
        playerMove.instan.audio.Play();
        UiManager.UiManager_instance.show_game_note("释放法术，能量-1！");
        // Six facings 60° apart: face 0 gives a z rotation of 90°, face 1 gives 30°, and face 3
        // gives -90°.
        GameObject bullet = Instantiate(Instantiate_obj, player_position, Quaternion.Euler(new Vector3(0, 0, -60 * face + 90)));
        bullet.GetComponent<Bullet>().Move(position);
        playerMove.instan.end_of_round();
    }
}

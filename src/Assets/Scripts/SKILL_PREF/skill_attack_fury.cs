/*
 * A consumable scroll that kills the enemy found in the chosen direction. attack_range casts one
 * line per direction, 0 to 5, from the player. For each first hit it records the hit's position in
 * face_select as a marker spot and the hit object in select_GameObject. skill_release later reads
 * the entry for the chosen face, so attack_range has to run before it. Picking the scroll up adds
 * one use only when the inventory call accepts the item.
 */
using UnityEngine;

//狂暴一击实例-----------------------------
public class skill_attack_fury : skill_obj
{
    /// <summary>
    /// Indexed by face 0–5. An entry is written only when that direction hits something, so a
    /// direction that hits nothing keeps whatever object an earlier call stored.
    /// </summary>
    private GameObject[] select_GameObject = new GameObject[6];  //狂暴一击时选中的装箱
    /*skill_description函数描述技能*/
    public override string skill_description()
    {
        return "狂暴卷轴，对敌人狂暴一击！";
    }
    public override bool skill_times_add()
    {
        if(UiManager.UiManager_instance.box_spacing(SKILL_manager.skill_instance.skill_list[id]))
        {
            times++;
            playerMove.instan.get_thing();
            UiManager.UiManager_instance.show_game_note("狂暴卷轴+1");
            return true;
        }
        UiManager.UiManager_instance.show_game_note("背包满！");
        return false;
    }
    public override void skill_release(Vector2 position,int face,Vector3 player_position)
    {
        if (times < 1)
        {
            return;
        }
        times--;
        audio_play();
        // Only objects tagged Enemy are killed. A hit on anything else still spends the use, plays
        // the sound and ends the round.
        if (select_GameObject[face].transform.tag == "Enemy")
        {
            select_GameObject[face].GetComponent<Enemy>().set_die(true);          //杀害敌人
        }
        UiManager.UiManager_instance.show_game_note("狂暴一击！");
        playerMove.instan.end_of_round();

    }
    public override void attack_range()
    {         //实例化技能
        for (var i = 0; i <= 5; i++)
        {
            // The cast starts a little past the player and runs attack_len steps out, so the first
            // collider on blockinglayer_attack in that direction is the target.
            RaycastHit2D hit = playerMove.instan.get_gameobject_by_line(attack_len,blockinglayer_attack,i);//获得最近障碍物距离
            Vector2 end_pos = playerMove.instan.get_pos_by_face_and_len(i, attack_len);  //获得终点位置
            // (-1,-1,-1) marks the face as having no target, and playerMove.attack_range draws no
            // marker for it.
            Vector3 back_pos = new Vector3(-1, -1, -1);
            if (hit.transform != null)
            {
                back_pos = hit.transform.position;   //不为空则保存
                select_GameObject[i] = hit.transform.gameObject;               //保存集装箱，为了技能释放
            }
            face_select[i] = back_pos;   //存储
        }
    }
}

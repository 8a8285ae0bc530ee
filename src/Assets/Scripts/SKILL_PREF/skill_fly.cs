/*
 * A consumable scroll that flies the player attack_len tiles along the chosen face, skipping over
 * whatever lies between. attack_range walks each of the six faces through map ids, rejects a face
 * if any step leaves the range 0 to map_W*map_H-1, and keeps it only if a cast at the landing tile
 * hits an object tagged floor. Rejected faces stay at (-1,-1,-1) and get no marker. Release spends
 * one use and moves map occupancy and map_id to the new tile. It then sets the transform, checks
 * items underfoot and ends the round.
 */
using UnityEngine;

//飞行法术
public class skill_fly : skill_obj
{

    /*skill_description函数描述技能*/
    public override string skill_description()  //描述技能
    {
        return "御风卷轴，御风飞行两格！";
    }
    public override bool skill_times_add()
    {
        if (UiManager.UiManager_instance.box_spacing(SKILL_manager.skill_instance.skill_list[id]))
        {
            times++;
            playerMove.instan.get_thing();
            UiManager.UiManager_instance.show_game_note("御风卷轴+1");
            return true;
        }
        UiManager.UiManager_instance.show_game_note("背包满！");
        return false;
    }

    public override void skill_release(Vector2 position, int face, Vector3 player_position)
    {  //技能释放
        // With no uses left, release returns without a note, sound or end of round, so the turn is
        // not spent.
        if (times < 1)
        {
            return;
        }
        times--;
        UiManager.UiManager_instance.show_game_note("御风飞行！");
        int new_map_id = playerMove.instan.map_id;
        // Steps the id one tile at a time, matching the walk attack_range used to approve this
        // face.
        for (int i = 0; i < attack_len; i++)
        {
            new_map_id = map.map_instance.get_map_id_by_face(new_map_id, face);
        }
        // The map occupancy is moved before map_id is overwritten, because the update needs the
        // old id.
        map.map_instance.update_map_id_by_move(playerMove.instan.map_id, new_map_id);
        playerMove.instan.map_id = new_map_id;
        audio_play();
        // The transform jumps straight to the target with no animated move, so end_of_round does
        // not wait on movement from this step.
        playerMove.instan.transform.position = position;
        playerMove.instan.check_thing();
        playerMove.instan.end_of_round();//一轮结束


    }
    public override void attack_range()
    {         //实例化技能
        face_select_init();                           //为视距布局初始化
        // For example, a 10 by 8 map gives 80, and any step outside 0–79 rules the face out.
        int map_size = map.map_instance.map_W * map.map_instance.map_H;   //地图宽 * 地图高获得地图大小  和new_map_id相比 只要不超就行
        int check;                                          //防止 new_map_id 超出上下界 
        bool flag_check = true;
        for (var i = 0; i <= 5; i++)
        {
            flag_check = true;
            Vector3 back_pos = new Vector3(-1, -1, -1);
            check = playerMove.instan.map_id;                             //保存开始位置
            for (int j = 0; j < attack_len; j++)
            {
                check = map.map_instance.get_map_id_by_face(check, i); //模拟移动
                if (check < 0 || check >= map_size)  //模拟移动后坐标在合理范围内
                {
                    flag_check = false;
                }
            }
            if (flag_check)
            {
                // The cast covers only the landing tile, so obstacles on the way do not matter.
                RaycastHit2D hit = playerMove.instan.get_gameobject_by_check_pos(attack_len, blockinglayer_attack, i);//获得最近障碍物距离
                if (hit.transform != null && hit.transform.tag == "floor")
                    back_pos = map.map_instance.get_position_by_id(check);   //不为null 且类型为地板则保存
            }
            face_select[i] = back_pos;
        }
    }



}

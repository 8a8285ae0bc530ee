/*
 * A teleport spell paid for with the player's power instead of stored uses: release costs 2 power
 * and moves the player attack_len tiles along the chosen face. For each of the six faces,
 * attack_range marks the tile attack_len steps away only when every step stays inside the map's id
 * range and a short cast at that tile hits an object tagged floor. Every other face is set to
 * (-1,-1,-1), which playerMove.attack_range skips. Release moves the player's map occupancy before
 * moving the transform, then checks for items underfoot and ends the round.
 */
using UnityEngine;

public class skill_door : skill_obj
//空间传送法术
{
    
    /*skill_description函数描述技能*/
    public override string skill_description()  //描述技能
    {
        return "空间法术，消耗2能量，传送作用距离2";
    }
    public override void skill_release(Vector2 position, int face, Vector3 player_position)
    {
        //times永远是能量
        times = playerMove.instan.power;
        if (times < 2)
        {
            UiManager.UiManager_instance.show_game_note("能量不足！");
            return;
        }
        times -= 2;
        UiManager.UiManager_instance.show_game_note("传送！能量-2");
        // The power display is updated with the new value before power itself is written back.
        UiManager.UiManager_instance.set_Bullet_num_image(times);
        playerMove.instan.power = times;

        int new_map_id = playerMove.instan.map_id;
        // The map id is stepped one tile at a time along face, attack_len times, which is the same
        // walk attack_range checked.
        for (int i = 0; i < attack_len; i++) {
            new_map_id = map.map_instance.get_map_id_by_face(new_map_id, face);
        }
        // The occupancy change is made from the old id to the new one before map_id is replaced,
        // so the map never loses track of the player.
        map.map_instance.update_map_id_by_move(playerMove.instan.map_id, new_map_id); 
        playerMove.instan.map_id = new_map_id;
        
        audio_play();
        playerMove.instan.transform.position = position;
        playerMove.instan.check_thing();
        playerMove.instan.end_of_round();//一轮结束


    }
    public override void attack_range()
    {         //实例化技能
        // Clears earlier markers and face targets before the six faces are evaluated again.
        face_select_init();                           //为视距布局初始化
        // Valid ids run from 0 to map_W*map_H-1. For example, a 10 by 8 map gives 80, so ids 0–79
        // pass.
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
                // Any out-of-range step disqualifies the face, even if later steps come back into
                // range.
                if (check < 0 || check >= map_size)  //模拟移动后坐标在合理范围内
                {
                    flag_check = false;
                }
            }
            if (flag_check)
            {
                // Only the landing tile is probed, so walls or enemies between the player and the
                // target do not block the teleport.
                RaycastHit2D hit = playerMove.instan.get_gameobject_by_check_pos(attack_len, blockinglayer_attack, i);//获得最近障碍物距离
                if (hit.transform != null && hit.transform.tag == "floor")     
                    back_pos = map.map_instance.get_position_by_id(check);   //不为null 且类型为地板则保存
            }
            face_select[i] = back_pos;
        }
    }
    


}

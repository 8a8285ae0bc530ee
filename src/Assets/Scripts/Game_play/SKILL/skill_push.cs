/*
 * Push skill: it targets objects whose movObj allows pushing and asks playerMove to move the one
 * in the chosen direction. The round ends only when the push succeeds.
 */
using UnityEngine;

public class skill_push : skill_obj
{
    /// <summary>
    /// Holds the pushable object found for each direction, indexed by face, so skill_release can
    /// pick it.
    /// </summary>
    GameObject[] select_GameObject=new GameObject[6];
    public override string skill_description()
    {
        return "推，不消耗能量，只能推眩晕或者死亡的敌人，作用距离1";
    }
    /// <summary>
    /// 技能释放
    /// </summary>
    /// <param name="position">释放技能位置</param>
    /// <param name="face">玩家人朝向</param>
    /// <param name="player_position">玩家位置</param>
    public override void skill_release(Vector2 position, int face, Vector3 player_position)
    {
        // The target comes from face, not position, so it relies on the last attack_range call.
        if (playerMove.instan.push_obj(select_GameObject[face],face))
        {
            audio_play();
            UiManager.UiManager_instance.show_game_note("推！");
            playerMove.instan.end_of_round();
        }
        else
        {
            UiManager.UiManager_instance.show_game_note("有障碍物，无法推！");
        }
    }
    public override void attack_range()
    {

        for (int i = 0; i <= 5; i++)
        {
            RaycastHit2D tile = playerMove.instan.get_gameobject_by_line(attack_len, blockinglayer_attack, i);
            Vector2 pos = playerMove.instan.get_pos_by_face_and_len(i, attack_len);
            Vector3 pos_Select = new Vector3(-1, -1, -1);
            // Every direction is rewritten, either with the object's position or with (-1,-1,-1)
            // when nothing pushable was hit.
            if (tile.transform!=null)
            {
                movObj objmovable= tile.transform.GetComponent<movObj>();
                if (objmovable!=null&&objmovable.is_can_be_push)
                {
                    pos_Select = tile.transform.position;
                    select_GameObject[i] = tile.transform.gameObject;
                }
            }
            face_select[i] = pos_Select;
        }
    }
}

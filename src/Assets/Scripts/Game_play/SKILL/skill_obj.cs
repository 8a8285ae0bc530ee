/*
 * Base class for a skill: it holds the charge count, targeting settings, icon, sound and the item
 * dropped when discarded. attack_range fills face_select with one target per direction for
 * playerMove to show. Subclasses override the description, release, pickup and range.
 */
using UnityEngine;

public class skill_obj : MonoBehaviour
{
    public LayerMask blockinglayer_attack;
    public int attack_len;
    /// <summary>
    /// One entry per direction 0 to 5. (-1,-1,-1) marks a direction with no valid target.
    /// </summary>
    public Vector3[] face_select = new Vector3[6];
    /// <summary>
    /// "none" targets the empty tile at attack_len in a direction. Any other value targets the
    /// first object hit that has this tag, except dead enemies when it is "Enemy".
    /// </summary>
    public string tag = "none";
    public int times; //技能数量
    public Sprite img_sprite;
    public int id;
    public GameObject resource_obj;
    public AudioClip clip;
    public virtual string skill_description()
    {
        return "none";
    }
    public void init()
    {
        times = 0;
    }
    /// <summary>
    /// 技能使用音效
    /// </summary>
    protected void audio_play()
    {
        playerMove.instan.audio.clip = clip;
        playerMove.instan.audio.Play();
    }
    // 设置选择为不可选中
    public void face_select_init()
    {
        for (int i = 0; i < face_select.Length; i++)
        {
            face_select[i] = new Vector3(-1, -1, -1);
        }
    }
    /// <summary>
    /// 技能释放方法
    /// </summary>
    /// <param name="position">技能释放所选择的位置</param>
    /// <param name="face">人物朝向</param>
    /// <param name="player_position">人物当前坐标</param>
    public virtual void skill_release(Vector2 position, int face, Vector3 player_position)
    {
        if (times > 0)
            times--;
    }
    /// <summary>
    /// 技能回合加一
    /// </summary>
    public virtual bool skill_times_add()
    {
        // By default a skill cannot be picked up, so get_thing and the reward buttons treat it as
        // a full bag.
        return false;
    }
    /// <summary>
    /// 技能范围选择
    /// </summary>
    public virtual void attack_range()
    {
        // Clears all six entries first, so directions skipped by continue stay unusable.
        face_select_init();
        for (int i = 0; i <= 5; i++)
        {
            RaycastHit2D tile = playerMove.instan.get_gameobject_by_line(attack_len, blockinglayer_attack, i);
            Vector2 pos = playerMove.instan.get_pos_by_face_and_len(i, attack_len);
            Vector3 pos_Select = new Vector3(-1, -1, -1);
            if (tag == "none")
            {
                if (tile.transform == null)
                {
                    // The Vector2 position converts with z set to 0.
                    pos_Select = pos;
                }
                else
                {
                    continue;
                }
            }
            else if (tile.transform != null && tile.transform.tag == tag)
            {
                if (tag == "Enemy" && tile.transform.GetComponent<Enemy>().is_die)
                {
                    continue;
                }
                pos_Select = tile.transform.position;
            }
            else
            {
                continue;
            }
            face_select[i] = pos_Select;
        }
    }

    public virtual void skill_out_thing(Vector3 pos)
    {
        // Drops only while charges remain. The spawned item is placed under the map's resource
        // container.
        if (times > 0 && resource_obj.transform != null)
        {
            times--;
            UiManager.UiManager_instance.show_game_note("丢下！");
            GameObject q = Instantiate(resource_obj, pos, Quaternion.Euler(new Vector3(0, 0, 0)));
            q.transform.parent = map.map_instance.manager_resource;
        }
    }
}

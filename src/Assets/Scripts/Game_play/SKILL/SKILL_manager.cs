/*
 * Holds the player's skills and the one that is selected, and carries a selection through to its
 * use. select_skill stores the backpack slot and makes the skill compute its six-direction range
 * into face_select. It then hands that range to playerMove and records select_id. The player then
 * either targets a position, so skill_enable releases the skill, or drops it, so out_thing spawns
 * its item. Both clear the stored backpack slot and end with Deselect.
 */
using UnityEngine;

public class SKILL_manager : MonoBehaviour {

    /// <summary>
    /// Singleton: the first instance to wake is kept, and any later one destroys its own
    /// GameObject.
    /// </summary>
    public static SKILL_manager skill_instance = null;
    public Transform manager_skill_obj;
    public skill_obj[] skill_list;
    public int select_id = -1;
    private int box_space_num = 0;
    private void Awake()
    {
        if (skill_instance == null)
        {
            skill_instance = this;
        }
        else if (skill_instance != this)
        {
            Destroy(gameObject);
        }
    }
    void Start () {
       
    }
    public void SKILL_init()
    {
        // Destroying the old container also removes every object spawned under it, such as stun
        // circles. A fresh container is made after all charges are reset to zero.
        if (manager_skill_obj!=null)
        {
            Destroy(manager_skill_obj.gameObject);
        }
        for (int i = 0; i < skill_list.Length; i++)
        {
            skill_list[i].init();
        }
        manager_skill_obj = new GameObject("manager_skill_obj").transform;
    }
    /// <summary>
    /// 取消所有技能选中
    /// </summary>
    public bool skill_select_not()
    {
        // Returns true when a selection was cancelled, so callers can treat the click as a cancel
        // and stop.
        if (select_id!=-1)
        {
            Deselect();
            playerMove.instan.Destroy_eyeView();
            return true;
        }
        return false;
    }
    /// <summary>
    /// 选择一个技能
    /// </summary>
    /// <param name="skill_id">技能id</param>
    /// <param name="space_num">此技能所选位置</param>
    public bool select_skill(int skill_id,int space_num)
    {
        // Stored before any check, so even a call that is refused or that cancels still replaces
        // the remembered slot.
        box_space_num = space_num;
        if (GameManage.instance.Stop) { return false; }
        // A second selection while one is active acts as a toggle. It cancels and returns false
        // without selecting the new skill.
        if (select_id != -1)
        {
            Deselect();
            playerMove.instan.Destroy_eyeView();
            return false;
        }
        if (skill_id >= skill_list.Length) { return false; }
        Debug.Log(skill_id);
        skill_list[skill_id].attack_range();
        // The skill becomes selected on both paths. The return value only reports what
        // playerMove.attack_range returned for the computed targets.
        if (!playerMove.instan.attack_range(skill_list[skill_id].face_select))
        {
            select_id = skill_id;
            UiManager.UiManager_instance.show_game_note(skill_list[skill_id].skill_description());
            UiManager.UiManager_instance.show_out_thing();
            playerMove.instan.out_thing();
            return false;
        }
        select_id = skill_id;
        UiManager.UiManager_instance.show_game_note(skill_list[skill_id].skill_description());
        UiManager.UiManager_instance.show_out_thing();
        playerMove.instan.out_thing();
        return true;
    }
    /// <summary>
    /// 使用已选中技能
    /// </summary>
    public void skill_enable(Vector2 position,int face)
    {
        // A backpack slot (0 or above) is emptied before release, so it is cleared even if the
        // release itself fails, as skill_gun's can.
        if (box_space_num >= 0)
        {
            UiManager.UiManager_instance.box_space_clear(box_space_num);
        }
        // Requires a selected skill; with select_id at -1 this indexing would fail, so it must
        // follow a select_skill call.
        skill_list[select_id].skill_release( position,  face, this.transform.position);        
        Deselect();
    }
    public void Deselect()
    {
        playerMove.instan.check_thing();
        select_id = -1;
    }
    public void out_thing()
    {
        playerMove.instan.Destroy_eyeView();
        if (box_space_num >= 0)
        {
            UiManager.UiManager_instance.box_space_clear(box_space_num);
        }
        // Drops one item of the selected skill at the player's position, then clears the selection
        // the same way a release does.
        skill_list[select_id].skill_out_thing(this.transform.position);
        Deselect();
    }
}

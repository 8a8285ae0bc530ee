/*
 * Turns UI button clicks into calls on the player's SKILL_manager and on the game's pause flag.
 * Quick-slot and backpack buttons read a skill id from UiManager slot arrays, where -1 means
 * empty. Backpack buttons also pass their slot index, so SKILL_manager clears that slot once the
 * skill is used or dropped; the other buttons pass -1, so no slot is cleared. Reward buttons add a
 * charge to an offered skill and then advance the game with GameManage.next. get_thing either
 * drops the selected skill's item or picks up the object under the player, choosing the skill from
 * the object's tag.
 */
using UnityEngine;

public class SKILL_fun : MonoBehaviour {

    GameObject player;
    void Awake()
    {
        // Found once by tag in Awake, so a Player-tagged object must exist when this component
        // wakes. Each handler then looks up SKILL_manager on it again.
        player = GameObject.FindGameObjectWithTag("Player");
    }
    public void OF_skill_apace1()
    {
        // A slot value of -1 marks an empty quick slot, and clicking it does nothing. Passing -1
        // as the space number means skill_enable and out_thing clear no backpack slot.
        int num=UiManager.UiManager_instance.space_OF_skill_num[0];
        if (num>-1)
        {
            player.GetComponent<SKILL_manager>().select_skill(num,-1);
        }
    }
    public void OF_skill_apace2()
    {
        int num = UiManager.UiManager_instance.space_OF_skill_num[1];
        if (num > -1)
        {
            player.GetComponent<SKILL_manager>().select_skill(num, -1);
        }
    }
    public void OF_skill_apace3()
    {
        int num = UiManager.UiManager_instance.space_OF_skill_num[2];
        if (num > -1)
        {
            player.GetComponent<SKILL_manager>().select_skill(num, -1);
        }
    }
    public void FireSkill()
    {
        // While paused the fixed skill buttons do nothing. Their skill ids are fixed: 0 here, 2
        // for push, 1 for door.
        if (GameManage.instance.pause ) { return; }
        player.GetComponent<SKILL_manager>().select_skill(0, -1);
    }
    public void PushSkill()
    {
        if (GameManage.instance.pause ) { return; }
        player.GetComponent<SKILL_manager>().select_skill(2, -1);
    }
    public void DoorSkill()
    {
        if (GameManage.instance.pause ) { return; }
        player.GetComponent<SKILL_manager>().select_skill(1,-1);
    }
    /// <summary>
    /// 背包点击事件
    /// </summary>
    public void BOX_open()
    {
        // If a skill is already selected, this click only cancels that selection and the backpack
        // stays closed.
        if (SKILL_manager.skill_instance.skill_select_not()) { return; }
        UiManager.UiManager_instance.Box_open_or_close();
        // Opening and closing both flip pause rather than set it, so BOX_open and BOX_close must
        // alternate to keep pause matching the panel.
        GameManage.instance.pause = !GameManage.instance.pause;
    }
    public void BOX_close()
    {
        UiManager.UiManager_instance.Box_open_or_close();
        GameManage.instance.pause = !GameManage.instance.pause;
    }
    public void Box_space1()
    {
        // Backpack slot 0. On an empty slot it returns early and the panel stays open; otherwise
        // the slot index is stored for later clearing.
        int num = UiManager.UiManager_instance.space_skill_num[0];
        if (num>-1)
        {
            player.GetComponent<SKILL_manager>().select_skill(num,0);
        }
        else
        {
            return;
        }
        // Selecting from the backpack also closes it, which flips pause back.
        BOX_close();
    }
    public void Box_space2()
    {
        // Of the four backpack slots, only this one also refuses to act outside the player's turn.
        if (!GameManage.instance.playerturn) { return; }
        int num = UiManager.UiManager_instance.space_skill_num[1];
        if (num > -1)
        {
            player.GetComponent<SKILL_manager>().select_skill(num ,1);
        }
        else {
            return;
        }
         BOX_close();
    }
    public void Box_space3()
    {
        int num = UiManager.UiManager_instance.space_skill_num[2];
        if (num > -1)
        {
            player.GetComponent<SKILL_manager>().select_skill(num, 2);
        }
        else { return; }
        BOX_close();
    }
    public void Box_space4()
    {
        int num = UiManager.UiManager_instance.space_skill_num[3];
        if (num > -1)
        {
            player.GetComponent<SKILL_manager>().select_skill(num,3);
        }
        else { return; }
        BOX_close();
    }
    /// <summary>
    /// 开启宝箱界面点击事件
    /// </summary>
    public void reward_sec1()
    {
        // Adds a charge to the first offered reward skill. skill_times_add handles the backpack
        // check, and next() runs even when the bag is full, so the reward is used up either way.
        int num = UiManager.UiManager_instance.reward_space_num[0];
        if (!SKILL_manager.skill_instance.skill_list[num].skill_times_add())
        {
            UiManager.UiManager_instance.show_game_note("背包满！");
        }
        GameManage.instance.next();
    }
    public void reward_sec2()
    {
        int num = UiManager.UiManager_instance.reward_space_num[1];
        if (!SKILL_manager.skill_instance.skill_list[num].skill_times_add())
        {
            UiManager.UiManager_instance.show_game_note("背包满！");
        }
        GameManage.instance.next();
    }
    public void get_thing()
    {
        // When playerMove reports drop mode, this button drops the selected skill's item instead
        // of picking anything up.
        if (playerMove.instan.is_out_thing())
        {
            SKILL_manager.skill_instance.out_thing();
            return;
        }
        // Set only when the pickup took effect, so an item stays in the world if the backpack had
        // no room.
        bool t_flag = false;
        // The tag recorded by UiManager for the object under the player picks which skill gets a
        // charge.
        switch (UiManager.UiManager_instance.thing_obj_tag)
        {
            case "resource_bullet":
                {
                    if (SKILL_manager.skill_instance.skill_list[(int)skillList_id_down.white_bullet_down].skill_times_add())
                    {
                        t_flag = true;
                    }
                    break;
                }
            case "resource_boom":
                {
                    if (SKILL_manager.skill_instance.skill_list[(int)skillList_id_down.boom_bullet_down].skill_times_add())
                    {
                        t_flag = true;
                    }
                    break;
                }
            case "resource_box":
                {
                    playerMove.instan.open_box();
                    UiManager.UiManager_instance.show_game_note("打开箱子");
                    // Random.Range with ints excludes the upper bound, giving 0, 1 or 2. Only 2
                    // springs the trap, a one-in-three chance of 3 poison.
                    int t = Random.Range(0,3);
                    if (t >= 2)
                    {
                        UiManager.UiManager_instance.show_game_note("陷阱！");
                        playerMove.instan.poisoning(3);
                    }
                    else 
                    map.map_instance.resource_generate1(1, playerMove.instan.map_id);
                    // A box counts as taken whatever it held, so it is always destroyed.
                    t_flag = true;
                    break;
                }
            case "resource_stealth":
                {
                    if (SKILL_manager.skill_instance.skill_list[(int)skillList_id_down.stealth_down].skill_times_add())
                        t_flag = true;

                    break;
                }
            case "resource_dis_poisoning":
                {
                    if (SKILL_manager.skill_instance.skill_list[(int)skillList_id_down.dis_poisoning].skill_times_add())
                    {
                        t_flag = true;
                    }
                    break;
                }
            case "resource_unrivalled":
                {
                    if (SKILL_manager.skill_instance.skill_list[(int)skillList_id_down.unrivalled_down].skill_times_add())
                    {
                        t_flag = true;
                    }
                    break;
                }
            case "resource_attack_fury":
                {
                    if (SKILL_manager.skill_instance.skill_list[(int)skillList_id_down.attack_fury_down].skill_times_add())
                    {
                        t_flag = true;
                    }
                    break;
                }
            case "resource_fly":
                {
                    if (SKILL_manager.skill_instance.skill_list[(int)skillList_id_down.fly_down].skill_times_add())
                    {
                        t_flag = true;
                    }
                    break;
                }
            case "resource_die":
                {
                    if (SKILL_manager.skill_instance.skill_list[(int)skillList_id_down.die_down].skill_times_add())
                    {
                        t_flag = true;
                    }
                    break;
                }
            case "resource_stun":
                {
                    if (SKILL_manager.skill_instance.skill_list[(int)skillList_id_down.stun_down].skill_times_add())
                    {
                        t_flag = true;
                    }                    break;
                }
            // An unknown tag changes nothing and leaves the object in place.
            default:
                {
                    break;
                }
        }
        if (t_flag)
        {
            // Removes the picked-up world object, then asks playerMove to re-check what now lies
            // under the player.
            Destroy(UiManager.UiManager_instance.thing_obj);
            playerMove.instan.check_thing();
        }
    }
}

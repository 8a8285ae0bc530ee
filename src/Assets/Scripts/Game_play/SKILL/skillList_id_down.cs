/// <summary>
/// 可拾取物品对应的技能编号（SKILL_manager.skill_list 下标）
/// </summary>
public enum skillList_id_down
{
    /// <summary>
    /// Indexes 0 to 2 of the built skill_list (gun, door, push) have no member here.
    /// </summary>
    boom_bullet_down = 3,
    stealth_down = 4,
    dis_poisoning = 5,
    unrivalled_down = 6,
    attack_fury_down = 7,
    fly_down = 8,
    white_bullet_down = 9,
    die_down = 10,
    stun_down = 11,
}

/*
 * A single manager runs a turn-based dungeon game through a phase cycle. The cycle goes from the
 * player turn to the environment objects, then to the enemies, then to the environment objects
 * again, and back to the player. Each frame, Update checks for victory and level advance, then for
 * pause and busy flags, and only then starts the next phase. The setup methods (initGame,
 * cotinue_Game, rebegin_game, next) reset the shared flags, have the map component build a level
 * and place enemies, monitors, resources and the player, and then give every enemy its first view.
 * The two phase coroutines clear their busy flag when they finish and hand the turn on. The field
 * flag records which phase the environment pass came after.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManage : MonoBehaviour
{

    /// <summary>
    /// Set by the first Awake; other scripts reach the shared turn flags and alert signals through
    /// it, e.g. eyeObj sets is_player_be_find and player_id.
    /// </summary>
    public static GameManage instance = null;

    public bool Stop = false;
    public bool pause = false;
    public bool playerturn = false;
    public bool enemy_turn = false;
    public bool action_thing_turn = false;
    public bool enemy_is_action = false;
    public bool action_thing_is_action = false;
    /// <summary>
    /// False when the environment pass follows the player turn (so enemies go next), true when it
    /// follows the enemy turn (so the player goes next).
    /// </summary>
    public bool flag = false;

    GameObject player;
    public map Map;
    public List<Enemy> Enemy_list = new List<Enemy>();
    public List<GameObject> action_thing = new List<GameObject>();

    public Vector3 plater_position;
    public int player_id;
    public bool is_player_be_find = false;
    public bool tell_normal = false;
    public bool is_warn = false;
    public bool is_next = false;
    public bool suc_flag = false;
    /// <summary>
    /// Number of action_thing_action_to_balance passes still running; the environment phase ends
    /// only when it falls back to zero.
    /// </summary>
    public int temp_num = 0;
    /// <summary>
    /// True only on the first Update of a player turn, so the per-turn player checks run once.
    /// </summary>
    public bool playerturn_flag;

    /// <summary>
    /// Becomes true 0.2 s after Start via game_delay; begin_game and cotinue_Game do nothing before
    /// then.
    /// </summary>
    public bool game_action = false;

    /// <summary>
    /// Current level index; lever_num / mini_max_lever is the tier passed to map generation, e.g.
    /// level 5 / 4 = tier 1.
    /// </summary>
    public int lever_num = 6;
    public int max_lever = 2;
    public int mini_max_lever = 4;



    public int enemy_num = 6;




    /// <summary>
    /// Keeps the first instance and destroys the object of any later duplicate, then starts paused
    /// with no player turn, so Update idles until a game is set up.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
        playerturn = false;
        playerturn_flag = false;
        pause = true;
    }

    /// <summary>
    /// Clears the enemy alert signals so none carry over into a new level.
    /// </summary>
    void manager_init()
    {
        is_player_be_find = false;
        tell_normal = false;
        is_warn = false;
        is_next = false;
    }

    void manager_clear()
    {
        action_thing.Clear();
    }

    // Use this for initialization
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        Map = this.GetComponent<map>();
        // 初始化 可重玩
        UiManager.UiManager_instance.UI_Home_init();
        StartCoroutine(game_delay());
    }

    /// <summary>
    /// Restarts at level 0 after deleting the save, clears the enemy list and environment objects
    /// before the map refills them, and reactivates the player object.
    /// </summary>
    public void rebegin_game()
    {
        playerMove.instan.del_save();

        lever_num = 0;
        manager_init();
        UiManager.UiManager_instance.Init();
        SKILL_manager.skill_instance.SKILL_init();
        Map.clear_map();
        Stop = false;
        enemy_turn = false;
        action_thing_turn = false;
        enemy_is_action = false;
        action_thing_is_action = false;
        is_player_be_find = false;
        Enemy_list.Clear();
        manager_clear();
        // The tier is computed from lever_num, so lever_num must be set before this call.
        Map.creatdun(lever_num/mini_max_lever);
        //敌人配置
        Map.set_enemy(enemy_num, Enemy_list , lever_num / mini_max_lever);
        Map.set_monitor(2, lever_num / mini_max_lever);
        //实物配置
        Map.resource_generate(2);
        //玩家位置
        player_id = Map.get_a_position_for_player();
        playerMove.instan.player_init(player_id);
        playerMove.instan.is_action = false;
        //敌人视野
        enemy_init();
        player.SetActive(true); // 从新生成玩家
        playerturn = true;
        playerturn_flag = true; // 玩家回合第一帧标志
        //显示地牢
        UiManager.UiManager_instance.UI_game_begin_init();
        // 继续游戏标志归0 不再继续游戏场景
        suc_flag = false;
        pause = false;
    }

    /// <summary>
    /// Runs after Update has already raised lever_num, so the saved level is the one being entered;
    /// the player is rebuilt with player_init_by_next instead of player_init.
    /// </summary>
    public void next() // 回合结束数据保存数据加载
    {
        save_game();
        manager_init();
        instance.Stop = true; // 载入下一关结束当前关卡
        Map.clear_map();

        Stop = false;
        enemy_turn = false;
        action_thing_turn = false;
        enemy_is_action = false;
        is_player_be_find = false;
        action_thing_is_action = false;
        Enemy_list.Clear();
        manager_clear();
        Map.creatdun(lever_num/mini_max_lever);
        //敌人配置
        Map.set_enemy(enemy_num, Enemy_list, lever_num / mini_max_lever);
        Map.set_monitor(2, lever_num / mini_max_lever);
        //实物配置
        Map.resource_generate(2);
        //玩家位置
        player_id = Map.get_a_position_for_player();
        playerMove.instan.player_init_by_next(player_id); //下一关初始化
        playerMove.instan.is_action = false;
        //敌人视野
        enemy_init();
        UiManager.UiManager_instance.next_del();
        is_next = false;
        playerturn = true;
        playerturn_flag = true; // 玩家回合第一帧标志
        pause = false;
    }




    /// <summary>
    /// Ignored until game_action is set, so an early click cannot build a level before Start's
    /// setup has finished.
    /// </summary>
    public void begin_game()
    {
        if (game_action)
        {
            initGame();
        }
    }
    /// <summary>
    /// Builds level 0 without touching the save, then places the object skill icons with
    /// player_OF_skill_init.
    /// </summary>
    void initGame()
    {

        lever_num = 0;
        manager_init();
        SKILL_manager.skill_instance.SKILL_init();
        UiManager.UiManager_instance.UI_game_begin_init();
        Map.creatdun(lever_num/mini_max_lever);
        //敌人配置
        Map.set_enemy(enemy_num, Enemy_list, lever_num / mini_max_lever);
        Map.set_monitor(2, lever_num / mini_max_lever);
        enemy_turn = false;
        action_thing_turn = false;
        action_thing_is_action = false;
        //实物配置
        Map.resource_generate(2);
        //玩家位置
        player_id = Map.get_a_position_for_player();
        playerMove.instan.player_init(player_id);
        playerMove.instan.is_action = false;
        //敌人视野
        enemy_init();
        // 技能归位
        player_OF_skill_init();
        suc_flag = false;
        // 玩家回合
        playerturn = true;
        playerturn_flag = true; // 玩家回合第一帧标志
        pause = false;
    }
    /// <summary>
    /// Reads the level from the "lever_save" key written by save_game (0 if the key is absent),
    /// builds that level, then calls load_game last so the saved UI and player data overwrite the
    /// defaults set just before.
    /// </summary>
    public void cotinue_Game()
    {
        if (!game_action)
        {
            return;
        }
        lever_num = PlayerPrefs.GetInt("lever_save");
        manager_init();
        SKILL_manager.skill_instance.SKILL_init();
        UiManager.UiManager_instance.UI_game_begin_init();
        Map.creatdun(lever_num/mini_max_lever);
        //敌人配置
        Map.set_enemy(enemy_num, Enemy_list, lever_num / mini_max_lever);
        Map.set_monitor(2, lever_num / mini_max_lever);
        enemy_turn = false;
        action_thing_turn = false;
        action_thing_is_action = false;
        //实物配置
        Map.resource_generate(2);
        //玩家位置
        player_id = Map.get_a_position_for_player();
        playerMove.instan.player_init(player_id);
        playerMove.instan.is_action = false;
        //敌人视野
        enemy_init();
        // 技能归位
        player_OF_skill_init();
        load_game();
        suc_flag = false;
        // 玩家回合
        playerturn = true;
        playerturn_flag = true; // 玩家回合第一帧标志
        pause = false;
    }

    /// <summary>
    /// Makes each enemy compute its initial view once the player has been placed.
    /// </summary>
    void enemy_init()
    {
        for (int i = 0; i < Enemy_list.Count; i++)
        {
            Enemy_list[i].eye();
        }
    }

    /// <summary>
    /// The order of checks matters. Victory stops everything first. A pending level advance is
    /// handled while the player turn is off. Pause returns early, and a Stop request becomes a
    /// single pause. While an environment or enemy coroutine is running, no new phase starts.
    /// </summary>
    void Update()
    {
        //如果游戏胜利直接停止 不等保存
        if (suc_flag)
        {
            return;
        }
        // 游戏是否处于下一关状态
        if (is_next && !playerturn)
        {
            // With max_lever 2 and mini_max_lever 4, victory comes when lever_num reaches 8, i.e.
            // after eight levels.
            lever_num++;
            // 关卡是否通关
            if (lever_num >= mini_max_lever * max_lever)
            {
                //游戏胜利同时删去保存
                suc_flag = true;
                playerMove.instan.del_save();
                UiManager.UiManager_instance.suc_show();
                return;
            }
            // 否跳至下一关
            next_reward();
            is_next = false;
            return;
        }


        if (pause)
        {
            return;
        }
        if (Stop)
        {
            // Setting pause straight after means the pause coroutine is started once per Stop.
            StartCoroutine(UiManager.UiManager_instance.UI_Pause());
            pause = true;
            return;
        }
        if (enemy_is_action)
        {
            return;
        }
        if (action_thing_is_action)
        {
            return;
        }

        if (playerturn)
        {
            // Player checks that should run once per turn are kept out of the per-frame call
            // below.
            if (playerturn_flag)
            {
                playerturn_flag = false; // 玩家回合第一帧回归false
                playerMove.instan.state_return();
                playerMove.instan.check_thing();
                playerMove.instan.check_by_turn();
            }
            playerMove.instan.player_turn_active();

            // Set on every frame of the player turn, so the environment phase starts as soon as
            // playerturn turns false.
            action_thing_turn = true;
            flag = false;
        }
        else if (action_thing_turn)
        {
            // Runs once per environment phase, i.e. twice per full cycle.
            playerMove.instan.state_change(); // 每个环境类回合会执行一次状态转变
            action_thing_is_action = true;
            StartCoroutine(action_thing_action_to_balance());
            action_thing_turn = false;
        }
        else if (enemy_turn)
        {
            enemy_is_action = true;
            //碰撞体积变化
            playerMove.instan.polycoll.isTrigger = false;
            StartCoroutine(enemy_action());
            enemy_turn = false;
        }
    }
    /// <summary>
    /// Walks the environment objects. Whenever one acts, it waits for that object's animation to
    /// finish and starts a fresh nested pass. Passes keep starting until one finds no object
    /// acting, so chains of reactions settle. temp_num counts the open passes.
    /// </summary>
    IEnumerator action_thing_action_to_balance()
    {
        temp_num++;
        //递归完成动作
        for (int i = 0; i < action_thing.Count; i++)
        {
            if (action_thing[i].GetComponent<Dynamic_env>().action())
            { //若动物进行了移动就进行循环
                while (action_thing[i].GetComponent<Dynamic_env>().is_Action())
                {
                    yield return null;
                }
                StartCoroutine(action_thing_action_to_balance());
                yield return null;
            }

        }

        temp_num--;
        // Only the last pass to finish decides the next phase.
        if (temp_num == 0)
        {
            action_thing_is_action = false;
            //重新配置
            if (flag)
            {
                action_thing_init();
                playerturn = true;
                playerturn_flag = true; // 玩家回合第一帧标志
            }
            else
            {
                enemy_turn = true;
            }
        }
    }
    /// <summary>
    /// Resets every environment object; called only before the player turn begins.
    /// </summary>
    void action_thing_init()
    {
        for (int i = 0; i < action_thing.Count; i++)
        {
            action_thing[i].GetComponent<Dynamic_env>().init();
        }
    }
    /// <summary>
    /// Enemy phase in stages. Dead enemies are resolved first. Then each enemy runs its per-turn
    /// step, and each picks a move: chase the danger cell, return to its start cell, or its default
    /// action. Attacks and moves follow, and the phase waits for the animations. Then the alert is
    /// broadcast and the post-turn step runs.
    /// </summary>
    IEnumerator enemy_action()
    {

        //死亡物体判断是否爆炸
        for (int i = 0; i < Enemy_list.Count; i++)
        {
            if (Enemy_list[i].is_die)
            {
                Enemy_list[i].checkDie();
                // The index steps back so that, if checkDie takes this entry out of Enemy_list,
                // the next enemy now at index i is not skipped.
                i--;
            }
        }
        //回合0 检测是否需要清除地图
        for (int i = 0; i < Enemy_list.Count; i++)
        {
            Enemy_list[i].action1();
        }
        //回合1 视野检查
        for (int i = 0; i < Enemy_list.Count; i++)
        {
            // Enemies already attacking don't re-path. The pathfinding data lives on the one map
            // instance, so it is reset before each enemy's search.
            if (Enemy_list[i].danger)
            {
                if (Enemy_list[i].is_attack)
                {
                    continue;
                }
                map.map_instance.init_map_path_finding();
                map.map_instance.creat_map_path_finding(Enemy_list[i].danger_map_id);
                map.map_instance.select_path(Enemy_list[i].map_id);
                Enemy_list[i].action3();
            }
            else if (Enemy_list[i].go_start)
            {
                map.map_instance.init_map_path_finding();
                map.map_instance.creat_map_path_finding(Enemy_list[i].start_map_id);
                map.map_instance.select_path(Enemy_list[i].map_id);
                Enemy_list[i].action3();

            }
            else
            {
                Enemy_list[i].action2();
            }
        }
        // 攻击判定 动画判定
        for (int i = 0; i < Enemy_list.Count; i++)
        {
            Enemy_list[i].enemy_attake_player();
            Enemy_list[i].moving();
        }
        // 动画判定
        for (int i = 0; i < Enemy_list.Count; i++)
        {
            // Waits for every enemy in turn, so the phase goes on only when all animations are
            // done.
            while (Enemy_list[i].is_action)
            {
                yield return null;
            }
        }
        // 警告状态 警告态更新状态为追踪
        if (is_player_be_find)
        {
            // Only one alert is broadcast per enemy turn, in the order player found, then warn,
            // then normal. Stunned enemies (time_stun > 0) ignore the player-found broadcast.
            for (int i = 0; i < Enemy_list.Count; i++)
            {
                if (Enemy_list[i].time_stun <= 0)
                {
                    Enemy_list[i].receive_danger(plater_position, player_id);
                }
            }
            is_player_be_find = false;
        }
        else if (is_warn)
        {
            for (int i = 0; i < Enemy_list.Count; i++)
            {
                Enemy_list[i].receive_warn();
            }
            is_warn = false;
        }
        else if (tell_normal)
        {
            for (int i = 0; i < Enemy_list.Count; i++)
            {
                Enemy_list[i].receive_normal();
            }
            tell_normal = false;
        }
        //状态为现在存活并且 无攻击目标
        for (int i = 0; i < Enemy_list.Count; i++)
        {
            if (Enemy_list[i].is_die)
            {
                Enemy_list[i].checkDie();
                i--;
                continue;
            }
            Enemy_list[i].action4();

        }
        // Hands over to an environment pass with flag true, so the player turn follows that pass.
        enemy_is_action = false;
        action_thing_turn = true;
        playerMove.instan.turn_timer();
        playerMove.instan.polycoll.isTrigger = true;
        flag = true;
    }
    public void game_exit()
    {
        Application.Quit();
    }


    /// <summary>
    /// Writes the level under "lever_save", the key cotinue_Game reads back.
    /// </summary>
    void save_game() // 保存游戏 同时提示
    {
        UiManager.UiManager_instance.show_game_note("数据保存！");
        PlayerPrefs.SetInt("lever_save", lever_num);
        UiManager.UiManager_instance.UI_data_save();
        playerMove.instan.player_data_save();
    }
    void load_game()// 保存游戏 同时提示
    {
        UiManager.UiManager_instance.show_game_note("游戏读取！");
        UiManager.UiManager_instance.UI_data_load();
        playerMove.instan.player_data_load();
    }



    /// <summary>
    /// Works only during the player turn while unpaused; it hands straight to the environment phase
    /// with flag false, so enemies act afterward.
    /// </summary>
    public void skip()
    {
        if (playerturn && !enemy_turn && !pause)
        {
            UiManager.UiManager_instance.show_game_note("跳过本回合！");
            playerturn = false;
            action_thing_turn = true;
            flag = false;
        }
    }

    //技能显示初始化
    void player_skill_init()
    {

        UiManager.UiManager_instance.OF_skill_spacing(0, 0);
        UiManager.UiManager_instance.OF_skill_spacing(2, 1);
        UiManager.UiManager_instance.OF_skill_spacing(3, 2);

    }
    /// <summary>
    /// Random.Range with ints excludes the upper bound, so the first reward index is 3–6 and the
    /// second is 7–11.
    /// </summary>
    void next_reward()
    {
        int a = Random.Range(3, 7);
        UiManager.UiManager_instance.reward_spacing(a, 0);
        a = Random.Range(7, 12);
        UiManager.UiManager_instance.reward_spacing(a, 1);
        UiManager.UiManager_instance.next_show();
    }

    // 物体技能图标配置
    void player_OF_skill_init()
    {

        UiManager.UiManager_instance.OF_skill_spacing(1, 0);
        UiManager.UiManager_instance.OF_skill_spacing(2, 1);
        UiManager.UiManager_instance.OF_skill_spacing(0, 2);

    }

    /// <summary>
    /// Delays game_action so begin_game and cotinue_Game wait until Start has run.
    /// </summary>
    IEnumerator game_delay()
    {
        yield return new WaitForSeconds(.2f);
        game_action = true;
    }
    // 游戏暂停
    public void game_pase_fun()
    {
        // Update returns early while pause is true, so no phase advances until game_pause_dis_fun
        // clears it.
        pause = true;
        UiManager.UiManager_instance.Game_pase(true);
    }
    // 取消游戏暂停
    public void game_pause_dis_fun()
    {
        UiManager.UiManager_instance.Game_pase(false);
        pause = false;
    }
}

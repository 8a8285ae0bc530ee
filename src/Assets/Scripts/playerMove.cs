/*
 * A singleton player controller for a turn-based grid with six directions, 0 to 5. During the
 * player's turn, player_turn_active turns a mouse click near the player into a face. That face is
 * used to move, push or attack, or, while a skill is being aimed, to release the skill toward the
 * marked tile. end_of_round waits for movement to finish, checks for an exit and clears
 * GameManage's player-turn flag. Whenever the player changes tile, map_id and the map's occupancy
 * are updated together. Stealth, poison and invulnerability are counted down in turn_timer, and
 * power and statuses can be saved through PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class playerMove :P_moveObj {      //角色类
    public LayerMask Exit;  //检测出口
    /// <summary>
    /// The position of the object tagged point. Its distance from the player's screen position sets
    /// how far a click may be from the player and still count.
    /// </summary>
    private Vector3 point;  //点击点位置

    public LayerMask blockinglayer_push; //第二种障碍物层,是一堆可推动的障碍物的层
    public LayerMask blockinglayer_thing; //Item层

    /// <summary>
    /// True while skill markers are shown. attack_range sets it when at least one face is valid,
    /// and Destroy_eyeView clears it.
    /// </summary>
    public bool is_skill;   //是否进入了技能使用状态

    public SpriteRenderer player_sprite;
    public AudioSource audio;
    public AudioClip audio_move;
    public AudioClip audio_attack;
    public AudioClip audio_die;
    public AudioClip audio_open_box;
    public AudioClip audio_be_attack;
    public AudioClip audio_door;
    public AudioClip audio_drink;
    public AudioClip audio_get;

    /// <summary>
    /// Counted down once per turn_timer call. When it reaches 0, opacity, the collider and the map
    /// stealth mark are restored.
    /// </summary>
    public int stealth_turn;  //潜行回合
    /// <summary>
    /// Each turn while this is above 0 costs one power. With no power left, poison kills.
    /// </summary>
    public int poisoning_turn;  //中毒回合
    /// <summary>
    /// Counted down in turn_timer, and the UI state icon 1 is refreshed each time.
    /// </summary>
    public int unrivalled_turn; //无敌回合

    public bool stealth_flag;  //潜行标志


    /// <summary>
    /// One entry per valid face: x and y are the target position and z holds the face index 0–5,
    /// which select matches against the clicked face.
    /// </summary>
    public List<Vector3> select_list = new List<Vector3>(); //选中范围
    /// <summary>
    /// Set in Awake; any later playerMove instance destroys itself.
    /// </summary>
    public static playerMove instan=null;
    /// <summary>
    /// Power acts as both skill currency and health. The UI image is updated only for 0–7.
    /// </summary>
    public int power=7;     //能量
    public int text_i;      //正在显示哪个

    /// <summary>
    /// An index into thing_collect for the item shown in the UI. It is -1 when nothing lies under
    /// the player.
    /// </summary>
    private int thing_index = -1;   //正在显示哪个物体，未选择时-1

    private RaycastHit2D[] thing_collect;           //选中物体集合

    /// <summary>
    /// Set by out_thing and cleared by check_thing. While it is set, thing_pre and thing_next do
    /// nothing.
    /// </summary>
    private  bool out_thing_flag=false;     //是否是退出选中物体，是就为退出状态

    /// <summary>
    /// A full reset for a new game. It places the player on tile id, restores power to 7, clears
    /// every status and re-enables the collider and map stealth mark.
    /// </summary>
    public void player_init(int id) {
        gameObject.SetActive(true);
        is_skill = false;
        map_id = id;
        transform.position = map.map_instance.get_position_by_id(map_id); //初始化位置
        click_point_init();  //移动箭头点初始化
        power = 7;
        power_img_update();
        stealth_turn = 0;
        dis_stealth_fun();
        poisoning_turn = 0;
        unrivalled_turn = 0;
        thing_index = -1;
        state_return();
    }
    /// <summary>
    /// A lighter reset used between levels. Position, skill mode, stealth and item selection are
    /// reset, but power, poison and invulnerability carry over.
    /// </summary>
    public void player_init_by_next(int id) {    //重开时有bug修复函数
        gameObject.SetActive(true);
        is_skill = false;
        map_id = id;
        transform.position = map.map_instance.get_position_by_id(map_id); //初始化位置
        click_point_init();  //移动箭头点初始化
        stealth_turn = 0;
        thing_index = -1;
        dis_stealth_fun();
    }
    public void click_point_init() {   //点击点初始化
        // An object tagged point must exist in the scene, or the transform access fails.
        point = GameObject.FindGameObjectWithTag("point").transform.position; //移动箭头点初始化
    }
    void Awake()
    {
        // P_moveObj's Awake runs first. A second playerMove then destroys its own GameObject, so
        // instan keeps the first one.
        base.Awake();
        if (instan == null)
        {
            instan = this;
        }
        else if (instan != this)
        {
            Destroy(gameObject);
        }
    }
    void Start() {
        point = GameObject.FindGameObjectWithTag("point").transform.position;
        audio = GetComponent<AudioSource>();
        player_sprite = GetComponent<SpriteRenderer>();
        // The audio and sprite components are cached before the base Start runs.
        base.Start();   //基类初始化

    }
    public void player_turn_active(){   //角色的动作
        // Input is ignored while an animated move or push is still running.
        if (is_action)   //运动时不能进行操作
            return;
        if (Input.GetMouseButtonDown(0) && GameManage.instance.playerturn == true)
        {
            Vector3 pl_point = Camera.main.WorldToScreenPoint(transform.position);    //获得人物位置
            // A click that is farther from the player than the point object is ignored, so only
            // clicks close to the player choose a direction.
            if (Vector3.Distance(Input.mousePosition, pl_point) > Vector3.Distance(point, pl_point))   //鼠标的位置太远了，在角色4倍距离外的随便一个点上
                return;
            Face = MovePoint(Input.mousePosition, pl_point);   //得到面朝方向
            if (is_skill) //进入了技能选择模式
            {
                // Returns the index in select_list of the marker for Face, or -1 if that face had
                // no valid target.
                int select_num = select(Face); //技能方向   1向上 2右上 3右下 4下 5左下 6左上
                if (select_num == -1)  //没选
                {
                    // Clicking a face without a marker cancels aiming: the markers are removed and
                    // the skill manager deselects.
                    Destroy_eyeView();
                    transform.GetComponent<SKILL_manager>().Deselect();
                    return;
                }
                Destroy_eyeView();
                // The markers are removed before the skill runs. The target passed on is the
                // stored x and y of that face's marker.
                transform.GetComponent<SKILL_manager>().skill_enable(new Vector2(select_list[select_num].x,select_list[select_num].y),Face);

            }
            else
            {
                Vector3 dir = facepoint(Face);
                move_action(dir.x, dir.y);   //移动
            }
        }
    }

    public void end_of_round()  //回合结束，处理各个动作和设置回合为AI回合
    {
        // The round does not end at once. The coroutine keeps yielding until is_action is false.
        StartCoroutine(wait_end_turn());   //wait_end_turn直到is_action结束后执行
    }

    protected IEnumerator wait_end_turn()     //执行所有角色事件
    {
        while (is_action)
            yield return null;
        // The exit check runs only after the move has landed, and the player-turn flag is cleared
        // after it.
        check_by_turn();
        GameManage.instance.playerturn = false;   //回合转变
    }

    protected IEnumerator wait_end_action(GameObject obj){   //推动体结束运动后将角色的状态改为飞is_action,这时Ai才能行动及改变回合状态
        // Keeps the player's is_action true until the pushed object stops moving, so input and
        // wait_end_turn hold until then.
        while (obj.GetComponent<movObj>().is_action)
            yield return null;
        is_action = false;
    }

    protected void move_action(float xdir,float ydir) {    //移动事件处理
        Vector2 start_pos = transform.position;
        Vector2 end_pos = start_pos + new Vector2(xdir, ydir);
        // start_pos is reused as a point 0.1 units diagonal from the target, so the short cast
        // only probes what sits on the destination tile.
        start_pos = end_pos + new Vector2(0.1f, 0.1f);
        RaycastHit2D hit = Physics2D.Linecast(end_pos, start_pos, blockinglayer | Exit); //碰撞检测  障碍物只有墙体

        // On an empty tile or exit, the move goes ahead when the map allows entering the new id.
        // If the map refuses but the tile is an exit, the player still moves there, but map_id is
        // not updated.
        if (hit.transform==null || hit.transform.tag == "exit")               //没检测到障碍物
        {
            audio.clip = audio_move;
            audio.Play();
            int new_map_id = map.map_instance.get_map_id_by_face(map_id, Face);
            // When the map refuses an ordinary empty tile, nothing happens and the turn is not
            // spent.
            if (map.map_instance.is_move(new_map_id, false))
            {
                map.map_instance.update_map_id_by_move(map_id, new_map_id);
                map_id = new_map_id;
                move(end_pos);
                end_of_round();    //回合结束运行事件
            }
            else if(hit.transform != null && hit.transform.tag != null && hit.transform.tag == "exit")    //检测到出口了
            {
                move(end_pos);   //角色移动
                end_of_round();
            }
        }
        else if (hit.transform.tag=="Enemy"|| hit.transform.tag == "die_enemy"|| hit.transform.tag == "can_push_thing")                      //有碰到可推动障碍物或者敌人,攻击
        {
            if (hit.transform.tag == "Enemy")
            {
                // Only live enemies are checked for state. Dead enemies and pushable objects are
                // always acted on.
                Enemy enemy = hit.transform.GetComponent<Enemy>();
                if (enemy.danger || enemy.warn)    //敌人处于警戒状态时不能攻击
                    return;
            }
            audio.clip = audio_attack;
            audio.Play();
            attemp_move(end_pos);
            end_of_round();    //回合结束运行事件
        }
    }

    public void update_map_id(int new_map_id) {   //更新坐标专享门
        // The map occupancy has to move before map_id changes, because the update needs the old
        // id.
        map.map_instance.update_map_id_by_move(map_id, new_map_id);
        map_id = new_map_id;
    }
    private void OnTriggerEnter2D(Collider2D other)   //覆盖的碰撞检测事件
    {
        switch (other.tag){
            case "Enemy":                             //碰到敌人
                // Touching an Enemy trigger stuns that enemy; other tags are ignored.
                other.GetComponent<Enemy>().stun();
                break;
        }
    }



    /// <summary>
    /// Returns the world point len steps along face from the player. For example, len 2 gives the
    /// position plus twice facepoint(face).
    /// </summary>
    public Vector2 get_pos_by_face_and_len(int face,int len) {     //视距辅助函数
        Vector3 dir = facepoint(face);
        Vector2 start_pos = transform.position;
        Vector2 end_pos = start_pos+new Vector2(dir.x, dir.y)*len;
        return end_pos;
    }
    /// <summary>
    /// The cast runs from 0.3 of a step out to len steps out, which keeps the player's own position
    /// out of it, and returns the first hit on the given layers.
    /// </summary>
    public RaycastHit2D get_gameobject_by_line(int len,LayerMask blockinglayer_attack,int face) {      //获取直接指定长度的第一个指定方向障碍物

        Vector3 dir = facepoint(face);
        Vector3 dir_check = facepoint(face)*0.3f;
        Vector2 start_pos = transform.position;
        Vector2 end_pos = start_pos + new Vector2(dir.x, dir.y) * len;
        start_pos = start_pos + new Vector2(dir_check.x, dir_check.y);
        RaycastHit2D hit = Physics2D.Linecast(start_pos, end_pos, blockinglayer_attack); //碰撞检测  障碍物只有墙体
           return hit;
    }

    /// <summary>
    /// Only the target tile is probed, from len steps out to 0.3 of a step past it, so nothing
    /// between the player and the target is tested. skill_door and skill_fly rely on this to pass
    /// over obstacles.
    /// </summary>
    public RaycastHit2D get_gameobject_by_check_pos(int len, LayerMask blockinglayer_attack, int face)
    {    /*将传入的len先前走多，但是只返回检测len格子*/
        Vector3 dir = facepoint(face);
        Vector3 dir_check = facepoint(face) * 0.3f;
        Vector2 start_pos = transform.position;
        start_pos = start_pos + new Vector2(dir.x, dir.y) * len;
        Vector2 end_pos = start_pos + new Vector2(dir_check.x, dir_check.y);
        RaycastHit2D hit = Physics2D.Linecast(start_pos, end_pos, blockinglayer_attack); //碰撞检测  障碍物只有墙体
        return hit;

    }

    //################################################

    //############技能相关##############################
    public bool attack_range(Vector3[] select_face) {   //视距选择 超出范围的选定方向视距为-1
        // Calling this while already aiming turns aiming off: the markers are cleared and false is
        // returned.
        if (is_skill==true)
        {
            Destroy_eyeView();
            return false;
        }           //技能使用状态
        select_list.Clear();
        // Faces equal to (-1,-1,-1) were marked invalid by the skill and get no marker.
        Vector3 saver = new Vector3(-1, -1, -1);
        for (var i = 0; i <= 5; i++)
        {
            Vector3 sava = select_face[i];  //最后一个坐标保存方向
            if (sava != saver)    //设置标志
            {
                if (is_skill == false)is_skill = true;
                GameObject eye_select = Instantiate(Eye_obj, sava, Quaternion.identity);  //产生目标指示符
                eye_select.transform.parent = transform;
                eyeView.Add(eye_select);
                // z carries the face index so that select can map a clicked face back to this
                // marker.
                select_list.Add(new Vector3(sava.x, sava.y, i));
            }

        }
        // True only if at least one face produced a marker.
        return is_skill;

    }
    /// <summary>
    /// Hides the base method so that the aiming flag is cleared whenever markers are removed.
    /// </summary>
    public new void Destroy_eyeView() {   //视距失效
        is_skill = false;
        base.Destroy_eyeView();
    }


    private int select(int face)
    {  //技能释放
        for (int i = 0; i < select_list.Count; i++)if (face == select_list[i].z)return i;
        return -1;

    }
    //#############################################
    public override bool push_obj(GameObject obj, int face)  //推动周围物体
    {
        
        // is_action is set first so that input and the round end wait. It stays true until
        // wait_end_action sees the pushed object stop, or it is reset at once when the push is
        // blocked.
        is_action = true;
        Vector2 start_pos = obj.gameObject.transform.position;
        Vector3 dir = facepoint(face);
        Vector2 end_pos = start_pos + new Vector2(dir.x, dir.y);
        start_pos = end_pos + new Vector2(0.1f, 0.1f);
        // Probes the tile beyond the object against blockinglayer_push. Any hit means the object
        // cannot move.
        RaycastHit2D hit = Physics2D.Linecast(end_pos, start_pos, blockinglayer_push); //碰撞检测  
        if (hit.transform== null)
        {
            Vector3 end = obj.gameObject.transform.position+dir;
            obj.GetComponent<movObj>().push_move(face,end);               //移动
            StartCoroutine(wait_end_action(obj));    //随后结束移动
            // dir is reused to hold the object's position right after push_move. When that differs
            // from the player's position, the player steps one tile along face, updates the map
            // and checks for items there.
            dir = obj.gameObject.transform.position;
            if (dir!= transform.position)              //如果移动了角色则角色跟随
            {
                int new_map_id = map.map_instance.get_map_id_by_face(map_id, face);
                map.map_instance.update_map_id_by_move(map_id, new_map_id);
                map_id = new_map_id;
                move(dir);
                check_thing();
            }
            return  true;
        }
        else
        {
            is_action = false;
            return false;
        }
    }
    public void power_img_update() {  //子弹UI的数量表示
        // Only values 0–7 update the UI; any other power leaves the previous image.
        if (power >= 0 && power < 8)
        {
            UiManager.UiManager_instance.set_Bullet_num_image(power);
        }
    }

    public void checkDie() {
        // On death the saved level is reset, the death clip plays and GameManage is told to stop.
        del_save();
        audio.clip = audio_die;
        audio.Play();
        GameManage.instance.Stop = true; //死亡检测

    }
    public void stealth_fun() {         //潜行
        Color pl_color = player_sprite.color;
        // Half opacity is the visible sign of stealth. dis_stealth_fun sets it back to 1.
        pl_color.a = 0.5f;
        player_sprite.color = pl_color;
    }
    public void dis_stealth_fun()
    {         //潜行取消
        Color pl_color = player_sprite.color;
        pl_color.a = 1;
        player_sprite.color = pl_color;

    }
    public void stealth(int turn_num) {           //潜行时间开始
        stealth_fun();
        stealth_turn = turn_num;
    }
    public void state_change() {          //角色状态检测,潜行状态不影响敌人的寻路
        // While stealthed, the collider is off and the tile is marked as stealth on the map.
        if (stealth_turn > 0)             //也可以在集装箱处与敌人碰撞
        {
            polycoll.enabled = false;  //碰撞取消
            map.map_instance.set_stealth(map_id);  //地图设置
        }
    }
    public void state_return() {        //结束潜行
        polycoll.enabled = true;  //碰撞恢复
        map.map_instance.dis_stealth(map_id);  //地图设置
    }
    //#################检测身上有的所有状态
    public void turn_timer() {                   //回合计时器 用来检测角色身上的所有特殊状态

        // Each active status is decremented once per call. When stealth reaches 0, opacity, the
        // collider and the map mark are restored.
        if (stealth_turn > 0)
        {                         //潜行回合
            stealth_turn--;
            if (stealth_turn == 0)
            {
                dis_stealth_fun();  //计数为0，潜行结束
                state_return();
            }
        }
        if (poisoning_turn > 0)
        {                    //中毒回合
            // Poison costs 1 power per turn and only counts down while power is available. For
            // example, with power 1 and poison 3, power drops to 0 and poison to 2, and the next
            // call finds power 0 and calls checkDie.
            if (power > 0)
            {                               //中毒掉血
                power--;
                audio.clip = audio_be_attack;
                audio.Play();
                UiManager.UiManager_instance.show_game_note("因中毒失去能量！");
                power_img_update();
                poisoning_turn--;
                // State slot 0 is poison and slot 1 is invulnerability, matching the show_state
                // and disShow_state calls.
                UiManager.UiManager_instance.state_turn_update(0,poisoning_turn);
                if (poisoning_turn <= 0)
                {
                    UiManager.UiManager_instance.disShow_state(0);
                }
            }
            else {
                checkDie();        //没血了角色死亡
            }
        }
        if (unrivalled_turn > 0)
        {                     //无敌回合
            unrivalled_turn--;
            UiManager.UiManager_instance.state_turn_update(1, unrivalled_turn);
            if (unrivalled_turn <= 0)
            {
                UiManager.UiManager_instance.disShow_state(1);
            }

        }
    }



    public void check_thing() {
        thing_index = -1;
        Vector2 pos = transform.position;
        Vector2 end_pos = pos + new Vector2(0.1f, 0.1f);
        // The tiny cast collects every item-layer collider under the player, not just the first
        // one.
        RaycastHit2D[] collect_obj = Physics2D.LinecastAll(pos, end_pos, blockinglayer_thing); //碰撞检测
        thing_collect = collect_obj;
        // A new check clears the exit-from-selection state.
        out_thing_flag=false;
        
        if (collect_obj.Length > 0) {
            thing_index = 0;
            UiManager.UiManager_instance.show_thing(collect_obj[0]);
        }
        else {  //没选取物体
            // An empty RaycastHit2D is passed when nothing is underfoot, which the UI receives as
            // the nothing-to-show case.
            UiManager.UiManager_instance.show_thing(new RaycastHit2D());
        }

    }

    public  void out_thing() {                      //退出选中物体
        out_thing_flag = true ;
        
    }

    public bool is_out_thing(){                     //是否是退出选中物体
        return out_thing_flag ;

    }

    public void thing_pre() {                       //切换至上一个物体
        if(out_thing_flag == true)
        {
             return ;
        }
        // Stops at the first item, with no wrap-around.
        if (thing_index > 0) {
            thing_index--;
            UiManager.UiManager_instance.show_thing(thing_collect[thing_index]);
        }
    }

    public void thing_next() {                      //切换至下一个物体
        if (out_thing_flag == true)
        {
            return;
        }
        // Nothing lies under the player, or check_thing has not run yet.
        if (thing_index<0) {
            return;
        }
        // Stops at the last item, with no wrap-around.
        if (thing_index < thing_collect.Length-1) {
            thing_index++;
            UiManager.UiManager_instance.show_thing(thing_collect[thing_index]);
        }
    }


    public void check_by_turn() {
        /*回合检测点*/
        Vector2 pos = transform.position;
        Vector2 end_pos = pos + new Vector2(0.1f, 0.1f);
        // Only the exit layer is probed, on the player's own tile.
        RaycastHit2D collect_obj = Physics2D.Linecast(pos, end_pos, Exit); //玩家碰撞检测
        if (collect_obj.transform != null)
        {
            // Standing on an exit plays the door sound, pauses the game, flags the next level and
            // keeps the player turn off.
            door();
            GameManage.instance.pause = true;  //游戏暂停
            GameManage.instance.is_next = true;
            GameManage.instance.playerturn = false;
            
    }
}
    public void poisoning(int turn) {         //收到中毒状态影响
        audio.clip = audio_be_attack;
        audio.Play();
        UiManager.UiManager_instance.show_game_note_if_add("陷阱！", "中毒！");
        // A new poison replaces the remaining count instead of adding to it.
        poisoning_turn = turn;
        UiManager.UiManager_instance.show_state(0,turn);
    }
    public void dis_poisoning()                 //取消中毒状态
    {
        poisoning_turn = 0;
        UiManager.UiManager_instance.disShow_state(0);
    }
    public void unrivalled(int turn) {
        // The invulnerability count is also replaced, not added to.
        unrivalled_turn = turn;
        UiManager.UiManager_instance.show_state(1, turn);
    }
    //--------------------------------持久化
    public void player_data_save() {                //能量和所有状态持久化
        // Only power and the poison and invulnerability counts are saved; stealth and position are
        // not.
        PlayerPrefs.SetInt("power_save", power);
        PlayerPrefs.SetInt("poisoning_turn_save", poisoning_turn);
        PlayerPrefs.SetInt("unrivalled_turn_save", unrivalled_turn);
        

    }
    public void player_data_load() {              //读取能量和状态 
        // PlayerPrefs.GetInt returns 0 for a missing key, so loading with no save gives power 0
        // and no statuses.
        power = PlayerPrefs.GetInt("power_save");
        poisoning_turn = PlayerPrefs.GetInt("poisoning_turn_save");
        unrivalled_turn = PlayerPrefs.GetInt("unrivalled_turn_save");
        power_img_update();
        // show_state is called even when a count is 0.
        UiManager.UiManager_instance.show_state(0, poisoning_turn);
        UiManager.UiManager_instance.show_state(1, unrivalled_turn);
    }
    public void del_save() {                    //清空剧情数据
        // Only lever_save is reset; power and status keys stay in PlayerPrefs.
        PlayerPrefs.SetInt("lever_save",0);
        Debug.Log("del_save");
    }
    //-------------------------------
    public void open_box() {                //撬锁声响
        audio.clip = audio_open_box;
        audio.Play();
    }
    public void door() {                //绿钥匙声响
        audio.clip = audio_door;
        audio.Play();
    }
    public void drink(){                //药水声响
        audio.clip = audio_drink;
        audio.Play();
    }
    public void get_thing() {          //拾取道具声响
        audio.clip = audio_get;
        audio.Play();
    }

}

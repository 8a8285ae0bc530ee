/*
 * Runs one guard on a six-direction grid. Awake adds it to GameManage.Enemy_list, and its facings
 * come from a random list walked back and forth. EyeView places eye markers on visible neighbour
 * cells, and check_view probes those markers for the player or a dead guard, so EyeView must run
 * before it. Alert level lives in danger, warn and view_W, and is switched by danger_active,
 * to_warn_active and to_normal_active.
 */
using System.Collections.Generic;
using UnityEngine;

//实现接口 有方向，能看见视野，移动
public class Enemy : P_moveObj
{


    /// <summary>
    /// View half-width in the alert states; danger_active, warn_active and to_warn_active all copy
    /// it into view_W.
    /// </summary>
    public int warn_view_w = 1;//敌人警告视野宽度
    /// <summary>
    /// check_view arms an attack when the marker that saw the player is at most this many steps
    /// away.
    /// </summary>
    public int attake_len = 1;//可攻击到player的最小距离
    /// <summary>
    /// Random facings 0 to 5, walked back and forth by get_new_face_list_p; needs at least two
    /// entries, since turning around jumps to index Length - 2 or 1.
    /// </summary>
    public int[] face_list = new int[3];//卫兵状态用列表表示方向

  
    public bool go_start = true;
    /// <summary>
    /// Kept parallel to eyeView: entry i is how many cells marker i lies from the guard, which
    /// check_view walks to find the player's cell.
    /// </summary>
    public List<int> eyeView_len = new List<int>();//对应眼睛长度
    public GameObject eyeviewPoint;
    public Sprite die_sprite;//敌人死亡图片
    public SpriteRenderer Enemy_sprite;
    public int view_W;
    public int normal_view_w;
    public GameObject eyeYpoint;
    public bool danger;
    public bool warn;
    public int warn_times;

    public LayerMask blockinglayer_eye; //检测是否看见player图层
    public LayerMask eye_blockinglayer; //检测是否看见player图层
 
    public Vector3 danger_position ;
    public bool die_flag = true;


    /// <summary>
    /// Marker prefabs by state: 0 normal, 1 warn, 2 danger; needs three entries.
    /// </summary>
    public GameObject[] Eye_obj_state;
    public int time_stun;//眩晕时间
    public bool is_die;
    public GameObject die_enemy;
    public int face_list_p;
    /// <summary>
    /// Cell where the player was last seen or reported; reaching it while in danger makes action4
    /// give up the chase.
    /// </summary>
    public int danger_map_id;
    int last_map_id;
    public int start_map_id;
    Animator enemy_anim;
    public int order_obj_map_id;
    public bool is_attack;
    bool L_F = true;
    /// <summary>
    /// Needs GameManage.instance to exist already; checkDie takes the guard back out of Enemy_list.
    /// </summary>
    protected void Awake()//GameManage注册enemy，用来检测是否failed
    {
       
        base.Awake();
        GameManage.instance.Enemy_list.Add(this);
        enemy_anim = GetComponent<Animator>();
        Enemy_sprite = GetComponent<SpriteRenderer>();

    }
    protected new void Start()
    {

        base.Start();
        is_die = false;
        die_flag = true;
        face_list_init();
    }
    void face_list_init()
    {
        for (int i = 0; i < face_list.Length; i++)
        {
            face_list[i] = Random.Range(0, 6); 
        }
        face_list_p = 0;
        L_F = true;
    }
    /// <summary>
    /// Steps face_list_p one way and bounces at the ends. With three entries and p at 0, successive
    /// calls give list[1], list[2], (list[1]+3)%6, (list[0]+3)%6, then list[1] again; adding 3 of 6
    /// directions points the opposite way on the return pass.
    /// </summary>
    int get_new_face_list_p()
    {

      
        if (L_F)
        {
            face_list_p++;
            if (face_list_p >= face_list.Length)
            {
                face_list_p = face_list.Length - 2;
                L_F = false;
            }
        }
        else
        {
            face_list_p--;
            if (face_list_p < 0)
            {
                face_list_p = 1;
                L_F = true;
            }
        }
        if (L_F)
        {
            return face_list[face_list_p];
        }
        else
        {
            return (face_list[face_list_p] + 3) % 6;
        }
    }


    public void init(int id)
    {//初始化方向,方向列表
        map_id = id;
        start_map_id = map_id;
        Face = get_new_face_list_p();

    }


    /// <summary>
    /// Markers are children of the guard and would ride along, so they go first; clearing
    /// is_can_move makes repeat calls do nothing until it is set again.
    /// </summary>
    public  void moving()//移动
    {
        if (is_can_move)//验证是否能移动
        {
            Destroy_eyeView();
            Vector3 near_point = map.map_instance.get_position_by_id(map_id);
            Vector2 end_v = new Vector2(near_point.x, near_point.y);
            move(end_v);
            is_can_move = false;
        }
    }

    protected bool check_player(float xdir, float ydir)//方向向量
    {



        Vector2 start = new Vector2(xdir, ydir);
        Vector2 end = start + new Vector2(0.1f, 0.1f);

        RaycastHit2D hit;

        hit = Physics2D.Linecast(start, end, blockinglayer);
        if (hit.transform != null)
        {
            if (hit.transform.tag == "Player")
            {
                return true;
            }
        }
        return false;

    }                 //检测撞上是否是player

    /// <summary>
    /// Needs is_attack and order_obj_map_id from check_view; the player dies unless unrivalled_turn
    /// is positive, and is_can_move is cleared so moving won't move the guard afterwards.
    /// </summary>
    public virtual void enemy_attake_player(){//符合条件则攻击
        if (is_attack)
        {

            Destroy_eyeView();
            Vector3 near_point = map.map_instance.
                     get_position_by_id(order_obj_map_id);
            attemp_move(new Vector2(near_point.x, near_point.y));//攻击player

            if (playerMove.instan.unrivalled_turn <= 0)//神秘化回合
            {
                playerMove.instan.checkDie();
            }
            is_attack = false;
            is_can_move = false;
        }
    }
    public  void eye()//巡逻行走  //对应Enemy_action
    {
       //如果没有发现敌人
        if (!danger)
        {
            Face = get_new_face_list_p();
            EyeView(Face);//产生眼睛特效

            if (check_view())//产生眼睛视野
            {
                danger_active();
            }
        }


        // Redraws in every case, so a guard already in danger keeps its facing, and one that just
        // spotted the player shows the wider view and new facing set by danger_active.
        EyeView(Face);

    }
    public  void policing()//原地巡逻  //对应Enemy_action
    {
      
        if (check_view())
        {
            danger_active();

        }
        else
        {
            // When move_by_id fails, the current list entry is replaced with the first open
            // direction so later passes use it; the facing advances either way.
            if (!move_by_id(Face,false))
            {
                face_list[face_list_p] = get_new_face_for_list();//转身
            }
        }
        Face = get_new_face_list_p();//面朝

        EyeView(Face);//产生眼睛特效
    }
    int get_new_face_for_list()
    {
        for(int i = 0; i < 6; i++)
        {
            int new_block_id = map.map_instance.get_map_id_by_face(map_id, i);
            if (map.map_instance.is_road(new_block_id))
            {
                return i;
            }
        }
        return -1;
    }

 

    protected override void EyeView(int face)//眼睛八卦面
    {
        if (time_stun > 0) { return; }
        if (eyeviewPoint == null)
        {
            // The facing pointer is made once and then only rotated, by -60 degrees per face, so
            // face 2 is -120.
            eyeviewPoint = GameObject.Instantiate(eyeYpoint, this.transform.position, Quaternion.Euler(new Vector3(0f, 0f, -60 * face)));
            eyeviewPoint.transform.parent = transform;
        }
        else
        {
            eyeviewPoint.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, -60 * face));
        }
        Destroy_eyeView();

        // Directions wrap with (i+6)%6: face 0 with view_W 1 gives 5, 0, 1; a view_W of 3 or more
        // repeats a direction.
        for (int i = face - view_W; i <= face + view_W; i++)
        {

            Vector3 face_v = facepoint((i + 6) % 6);//bounds枚举转方向向量
            Vector2 start = transform.position;
            Vector2 end = start + new Vector2(face_v.x, face_v.y);//线 End first 
            // The guard's own collider is off so the cast from its centre can't hit itself; a wall
            // on the way skips that marker.
            polycoll.enabled = false;
            RaycastHit2D hit = Physics2D.Linecast(start, end, blockinglayer_eye);//虚线查看堵塞 人物检测到障碍物
            polycoll.enabled = true;
            if (hit.transform != null)
            {//检测眼睛视野壁障
                if (hit.transform.tag == "wall")
                {
                    continue;
                }//视野遮挡

            }
            //根据此敌人面朝下标 产生眼睛显示
            creat_eye(this.transform.position + face_v);//敌人 加上 朝向向量  = 下一个眼睛点
            eyeView_len.Add(1);//眼睛长度
        }
    }

    /// <summary>
    /// Each marker must get its eyeView_len entry right after this call, since check_view reads
    /// both lists by the same index.
    /// </summary>
    protected void creat_eye(Vector3 position)//此id对应的眼睛的移动坐标
    {

 

        GameObject temporary_eye = GameObject.Instantiate(Eye_obj, position,
            Quaternion.identity);//生成view
        temporary_eye.transform.parent = transform;//设置代父对象为当前父对象
        eyeView.Add(temporary_eye);
    }

    /// <summary>
    /// The guard leaves Enemy_list before anything else; with die_flag an obstacle takes its map
    /// id, then the map is told of the death and the object is destroyed.
    /// </summary>
    public void checkDie()
    {
        GameManage.instance.Enemy_list.Remove(this);
        set_die(die_flag);
        Enemy_sprite.sprite = die_sprite;
       
        if (die_flag) {
            //敌人变成障碍物
            GameObject obj = GameObject.Instantiate(this.die_enemy, this.transform.position, this.transform.rotation);
            obj.GetComponent<die_enemy>().map_id = map_id;
            obj.transform.parent = map.map_instance.manager_ememy;
        }
        map.map_instance.resource_generate1(1, map_id);//生成回合 1
        map.map_instance.update_map_id_by_die(map_id);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Returns true only on a player hit; the first such hit ends the scan, while dead-guard hits
    /// just raise warn, unless already in danger, and the scan goes on.
    /// </summary>
    public bool check_view()//检测是否有mov碰撞物体 眼睛检测到墙壁确不停止
    {

        polycoll.enabled = false;
        bool is_view_player = false;//记录是否
        //检测眼睛视野sprite
        for (int i = 0; i < eyeView.Count; i++)
        {
            Vector3 start = eyeView[i].transform.position;
            Vector3 end = start + new Vector3(0.1f, 0.1f, 0f);



            RaycastHit2D hit = Physics2D.Linecast(start, end, blockinglayer_eye);
            if (hit.transform != null)
            {
                if (hit.transform.tag == "Player")//检测眼睛是否检测到player
                {

                    Debug.DrawLine(end, start, Color.red, 2.0f);
                    danger = true;//enmy处于敌人出现状态
                    is_view_player = true;
                    danger_position = eyeView[i].transform.position;
                   
                    //计算从眼睛产生到敌人所在地点的距离
                    int is_start_map_id = map_id;
                    // Steps eyeView_len[i] cells from the guard toward the marker, so a length-2
                    // marker gives two get_map_id_by_face steps to reach the player's cell.
                    for(int j=0; j < eyeView_len[i]; j++)
                    {
                        is_start_map_id = map.map_instance.get_map_id_by_face(is_start_map_id,
                            MovePoint(danger_position, transform.position));//towards 向量

                    }
                    danger_map_id = is_start_map_id;
                    if (eyeView_len[i] <= attake_len) {
                        is_attack = true;
                        order_obj_map_id = is_start_map_id;
                    }
                    GameManage.instance.is_player_be_find = true;//敌人发现
                    GameManage.instance.plater_position = danger_position;
                    GameManage.instance.player_id = danger_map_id;
                    break;
                }//危险对象
                else if (hit.transform.tag == "die_enemy")
                {
                    if (!danger) { to_warn_active(); }//只有处于警告状态才能刷新视野上限
                    GameManage.instance.is_warn = true;
                }



            }
        }
        polycoll.enabled = true;
        return is_view_player;
    }

    public void danger_active()
    {
        view_W = warn_view_w;//视野宽度
        Eye_obj = Eye_obj_state[2];//视野颜色
        // Turning is skipped when the danger point is the guard's own position, where no direction
        // exists.
        if (danger_position != transform.position)
        {
            Face = MovePoint(danger_position, transform.position);//在原地变换朝向
        }


    }
    public void warn_active()
    {
        view_W = warn_view_w;
        warn = true;
        // With 5, action4 counts 4, 3, 2, 1, and its fifth call reaches 0 and calls
        // to_normal_active.
        warn_times = 5;
        Eye_obj = Eye_obj_state[1];
    }

    public void to_warn_active()
    {//结束回归state

        view_W = warn_view_w;
        warn = true;
        warn_times = 5;
        danger = false;
        go_start = true;
        Eye_obj = Eye_obj_state[1];
    }
    public void to_normal_active()
    {//结束回归state

        view_W = normal_view_w;
        warn = false;
        danger = false;
        go_start = true;
        Eye_obj = Eye_obj_state[0];
    }
    public void receive_normal()
    {
        go_start = true;
        to_warn_active();

    }
    public void receive_danger(Vector3 position,int id)
    {
        danger = true;
        go_start = false;
        danger_position = position;
        danger_map_id = id;
        danger_active();

    }
    public void receive_warn()
    {

        to_warn_active();
    }





    /////////必经之路每个敌人的action///////
    public void action1()
    {
        // Cleared before the dead and stun checks, so an attack armed by an earlier check_view
        // does not carry into this step.
        is_attack = false;
        if (is_die) { return; }
        if (time_stun > 0) { return; }//眩晕无法动作
        if (check_view())
        {
            danger_active();
            EyeView(Face);
          
            // Markers drawn for the new facing are removed at once, so none remain after this
            // step.
            Destroy_eyeView();
        }
      

    }//动作1
    public void action2()
    {
        if (is_die) { return; }
        if (time_stun > 0) { return; }//眩晕无法动作
        policing();
       


    }//动作2
    public void action3()
    {
        if (is_die) { return; }
        if (time_stun > 0) { return; }//眩晕无法动作
     
        // Facing comes from the map's path finding; whether the step succeeds is ignored.
        Face = map.map_instance.get_path_finding_id(map_id);
        move_by_id(Face, false);
      

    }//动作3

    public void action4()
    {
        if (is_die) { return; }

        if (warn_times > 0)
        {
            warn_times--;
            if (warn_times <= 0)
            {
                to_normal_active();//靠近重回巡逻
            }
        }
        if ((danger &&
            time_stun <= 0))
        {
            // A chasing, unstunned guard standing on the sighted cell ends the chase, tells
            // GameManage the player is lost and drops to warn.
            if (map_id == danger_map_id)
            {

                GameManage.instance.is_player_be_find = false;//敌人失去
                GameManage.instance.tell_normal = true;//通知普通兵

                to_warn_active();
            }

        }//回归普通状态
        else if ((go_start) && (map_id == start_map_id))
        {
            go_start = false;
        }//回归路线 提交

        //time_stun 起作用
        if (time_stun > 0)
        {
            time_stun--;//眩晕时间-1
            map.map_instance.dis_stealth(map_id);
     
            if (time_stun <= 0)//宣布恢复动作  time_stun <= 0
            {
                is_can_be_push = false;
                if (map_id != last_map_id) { to_warn_active(); }//被动flag  如果恢复时位置发生变化
                if (enemy_anim != null) { enemy_anim.enabled = true; }
                EyeView(Face);//产生眼睛特效
                if (check_view())//产生眼睛视野
                {
                    danger_active();
                    EyeView(Face);
                }//恢复后检测是否发现敌人
            }

            return;
        }
        EyeView(Face);//产生眼睛特效
        if (check_view())//产生眼睛视野
        {
            danger_active();
            EyeView(Face);
        }//执行完

    }//动作4
   
    bool is_player_in_danger()
    {
        for (int i = Face - view_W; i <= Face + view_W; i++)
        {

            int Iw = (i + 6) % 6;
            Vector3 face_v = facepoint(Iw);
            Vector2 start = transform.position;
            Vector2 end = start + new Vector2(face_v.x, face_v.y);
            if (danger_map_id == map.map_instance.get_map_id_by_face(map_id, Iw))
            {
                polycoll.enabled = false;
                RaycastHit2D hit = Physics2D.Linecast(start, end, blockinglayer);
                polycoll.enabled = true;
                if (hit.transform != null)
                {//直线穿过不会被阻挡

                    if (hit.transform.tag == "Player")
                    {
                        return true;
                    }


                }
            }

        }
        return false;
    }

    public void stun()
    {

        Destroy(eyeviewPoint.gameObject);
        time_stun = 5;
        last_map_id = map_id;
        is_can_be_push = true;
        if (enemy_anim != null) { enemy_anim.enabled = false; }
        Destroy_eyeView();
    }
    /// <summary>
    /// eyeviewPoint must still exist here; dereferencing it after stun destroyed it, or before any
    /// EyeView made it, throws.
    /// </summary>
    public void set_die(bool d_flag)
    {
        is_die = true;
        die_flag = d_flag;
        Destroy(eyeviewPoint.gameObject);
        Enemy_sprite.sprite = null;

        Destroy_eyeView();
    }
    public bool is_can_push()
    {
        if (is_die || time_stun > 0)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// For subclasses: the probe runs from 0.3 of a step beyond the side cell, along the main
    /// facing, back to that cell, so only walls near it block the marker.
    /// </summary>
    protected void eye_view_fun(int face,int i)
    {
        Vector3 face_v = facepoint((i + 6) % 6);//bounds枚举转方向向量
        Vector3 end_v = facepoint(face) * 0.3f;
        Vector2 start = transform.position;
        Vector2 end = start + new Vector2(face_v.x, face_v.y);
        start = (end + new Vector2(end_v.x, end_v.y));//实际虚线视野线视角
        polycoll.enabled = false;
        RaycastHit2D hit = Physics2D.Linecast(start, end, blockinglayer_eye);
        polycoll.enabled = true;
        if (hit.transform != null)
        {//检测眼睛视野壁障
            if (hit.transform.tag == "wall")
            {
                return;
            }

        }
        creat_eye(this.transform.position + face_v);//敌人 加上 朝向向量  = 下一个眼睛点
        eyeView_len.Add(1);//眼睛长度
    }//产生眼睛

    protected override void Destroy_eyeView()
    {

        for (int i = 0; i < eyeView.Count; i++)
        {
            Destroy(eyeView[i]);
        }
        eyeView.Clear();
        eyeView_len.Clear();
    }

}

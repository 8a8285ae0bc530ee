/*
 * Builds a staggered hexagonal grid and holds its per-cell state. creatdun fills wOf (cell codes)
 * and gridposittion (world positions) in one index space, row * map_W + column, then carves a
 * connected route and instantiates tiles. Spawners draw cells from the road, enemy_pool and
 * wall_pool lists that this produces, and movers update wOf through the move and stealth methods.
 * A breadth-first pass writes per-cell directions back to a start cell, and clear_map resets
 * everything before the next creatdun.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class map : MonoBehaviour
{
    // 单例模式
    public static map map_instance = null;
    // 地图格子类型
    const int map_road = 2;
    /// <summary>
    /// is_move blocks any code divisible by 4 (the three walls, people and exit), so only road (2)
    /// and road1 (1) are passable.
    /// </summary>
    const int map_road1 = 1;
    const int map_people = 8;
    const int map_wall = 0;
    const int map_wall1 = 12;
    const int map_wall2 = 4;
    const int map_exit = 16;

    /// <summary>
    /// Start sizes the path arrays from these once, so they must match the cell count that creatdun
    /// produces.
    /// </summary>
    public int map_W = 16;
    public int map_H = 16;
    // 地图寻路
    public int[] map_path_finding=null;
    /// <summary>
    /// map_path_finding holds per cell the face to step through toward the start cell: -1 at the
    /// start and -2 if not reached. map_path_len holds the cost, which is 0 at the start, +1 per
    /// road step and +9 onto an occupied cell.
    /// </summary>
    public int[] map_path_len;

    // 地图墙边 object
    public GameObject resource_box;
    public GameObject[] resource_obj;
    public GameObject[] floorbrick;
    public GameObject[] wall_edge;
    public GameObject[] enemy_obj;
    public GameObject[] action_thing_obj;
    public GameObject[] exit;
    public GameObject[] entrance;
    public GameObject[] wall;

    // 物体长度宽度
    public float obj_w = 0.56f;
    public float obj_h = 0.5f;
    
    // 地图列表
    private List<Vector3> gridposittion = new List<Vector3>();
    public List<int> wOf = new List<int>();
    public List<int> road = new List<int>();
    public Transform managergobj;
    public Transform manager_ememy;
    public Transform manager_resource;
    public Transform manager_thing;
    public Transform manager_action_thing;
    //player position
    Vector3 player_position = new Vector3(0, 0, 0);
    Vector3 exit_position = new Vector3(0, 0, 0);
    int index_player = 0;
    int index_exit = 0;
    // 辅助生成地图的栈
    List<int> stack_wall = new List<int>();
    /// <summary>
    /// stack_wall holds carve candidates beside the cell that graph_connect expanded last, and
    /// stack_floor holds road cells still to expand.
    /// </summary>
    Stack<int> stack_floor = new Stack<int>();
    Queue<int> queue_path = new Queue<int>();
    // 辅助生成敌人的列表
    List<int> enemy_pool = new List<int>();
    List<int> wall_pool = new List<int>();
    // 地图寻路，地图初始化
    void Awake()
    {
        if (map_instance == null)
        {
            map_instance = this;
        }
        else if (map_instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        map_path_finding = new int[map_W * map_H];
        map_path_len = new int[map_W * map_H];
        init_map_path(map_path_finding);
        init_map_path(map_path_len);
    }
    public void init()
    {
        manager_resource = new GameObject("manager_resource").transform;
        
    }
    public void init_map_path(int [] arry)
    {
        for(int i=0;i<arry.Length;i++)
        {
            arry[i]=-2;
        }
    }
    /// <summary>
    /// Only directions are reset. This must run before each creat_map_path_finding, because
    /// mark_face_fun skips every cell whose direction is not -2.
    /// </summary>
    public void init_map_path_finding()
    {
        init_map_path(map_path_finding);
    }
    /// <summary>
    /// An unmarked road or occupied neighbour gets the opposite face, (face + 3) % 6, which points
    /// back to its parent, gets the parent's cost plus 1 or 9, and is queued. For example, a
    /// neighbour reached through face 1 stores 4. Walls, road1 and exit cells are never expanded.
    /// </summary>
    void mark_face_fun(int map_id,int face,int w,int listcount)
    {
        int facemap = get_map_id_by_face(map_id, face);
        if (facemap >= listcount || map_path_finding[facemap] != -2)
        {
            return;
        }
        if (wOf[facemap]== map_road || wOf[facemap]==map_people)
        {
            map_path_finding[facemap] = (face + 3) % 6;
            if(wOf[facemap]==map_people)
            {
                map_path_len[facemap] = w+9;
            }
            else{
                map_path_len[facemap] =w+ 1;
            }
            queue_path.Enqueue(facemap);
        }
    }
    // 绕过其他人,通过地图坐标选择路线
    public void select_path(int map_id)
    {
        // Picks the face toward the marked neighbour with the lowest cost; for example, costs 3, 5
        // and 12 pick the cost-3 one. Then it sets this cell's cost to 9999 so that it loses to
        // normally marked cells. With no marked neighbour the direction becomes -2.
        int selected_face = -2;
        int minlen = 10000;
        for (int i = 0; i < 6; i++)
        {
            int facemap = get_map_id_by_face(map_id, i);
            // 之前选择的路线，是空的话一定大于-2
            if(map_path_finding[facemap]>=-1)
            { 
                if(map_path_len[facemap]<minlen)
                {
                    minlen = map_path_len[facemap];
                    selected_face = i;
                }
            }
        }
        map_path_finding[map_id]=selected_face;
        map_path_len[map_id]=9999;
    }
    void mark_face(int map_id,int w)
    {
        // In FIFO order, a neighbour reachable from several cells keeps what the first one gave
        // it.
        int listcount = map_path_finding.Length;
        mark_face_fun(map_id, 0, w, listcount);
        mark_face_fun(map_id, 1, w, listcount);
        mark_face_fun(map_id, 2, w, listcount);
        mark_face_fun(map_id, 3, w, listcount);
        mark_face_fun(map_id, 4, w, listcount);
        mark_face_fun(map_id, 5, w, listcount);
    }
    //使用广度优先搜索生成寻路起点到地图的方向
    public void creat_map_path_finding(int player_id)
    {
        // Cells are expanded in queue order until the queue empties, so each marked cell points
        // one step nearer player_id.
        map_path_finding[player_id]=-1;
        map_path_len[player_id]=0;
        queue_path.Enqueue(player_id);
        while(true)
        {
            if(queue_path.Count>0)
            {
                int nowmap=queue_path.Dequeue();
                int w = map_path_len[nowmap];
                mark_face(nowmap, w);
            }
            else
            {
                break;
            }
        }
    }
    public int get_path_finding_id(int map_id)
    {
        return map_path_finding[map_id];
    }
    // 生成地图框架
    public void creatdun(int flag)
    {

        // The order matters. Smoothing runs before the border is walled, and start and exit are
        // opened after walling. graph_connect carves walls before boardstep reads wOf. The lists
        // are appended to, so clear_map must come before another call.
        initialiselist();
        born();
        wallborn();
        set_playerAndExit_position();
        graph_connect();
        boardstep(flag);

    }
    void set_playerAndExit_position()
    {
        //最后一行第一个(限制地图起点）
        index_player = map_W + 1;
        player_position = gridposittion[index_player];
        wOf[index_player] = map_road1;
        //第一行最后一个（限制地图终点）
        index_exit = wOf.Count - map_W - 2;
        wOf[index_exit] = map_road1;
        exit_position = gridposittion[index_exit];


    }
    public void resource_generate(int n)
    {
        // Uses a new parent on every call and takes up to n distinct random road cells, removing
        // each one so later calls cannot reuse it.
        manager_resource = new GameObject("manager_resource").transform;
        for (int n1 = 0; n1 < n; n1++)
        {
            if (road.Count <= 0)
                return;
            GameObject re = resource_box;
            int pos = Random.Range(0, road.Count);
            int num = road[pos];
            road.RemoveAt(pos);
            GameObject resourse_ins = Instantiate(re, gridposittion[num], transform.rotation);
            resourse_ins.transform.parent = manager_resource;

        }
    }
    //奥术塔位置生成
    public void resource_generate1(int n, int pos)
    {
        // Stacks n random resource_obj prefabs on the single cell pos, reusing any existing
        // parent; road and wOf are left unchanged.
        if (manager_resource == null)
        {
            manager_resource = new GameObject("manager_resource").transform;
        }
            for (int n1 = 0; n1 < n; n1++)
            {
                int num = Random.Range(0, resource_obj.Length);
                GameObject re = resource_obj[num];
                GameObject resourse_ins = Instantiate(re, gridposittion[pos], transform.rotation);
                resourse_ins.transform.parent = manager_resource;

            }
    }
    
    public int get_a_position_for_player()
    {
        return index_player;
    }
    Vector3 get_a_position_for_exit()
    {
        return exit_position;
    }
    // 地图主要部分函数
    void initialiselist()//根据地图样式初始化列表
    {
        // Each cell starts as wall with probability 0.45, otherwise road1. Row j is shifted right
        // by (j + 1) * obj_w / 2. With the defaults, index 18 (row 1, column 2) sits at (1.68,
        // 0.5), which makes +map_W-1 and +map_W the upper-left and upper-right neighbours.
        float Yobj = 0;
        for (int j = 0; j < map_H; j++)
        {
            Yobj += obj_w / 2;
            for (int i = 0; i < map_W; i++)
            {
                float r = Random.value;
                if (r < 0.45)
                    wOf.Add(map_wall);
                else
                    wOf.Add(map_road1);
                gridposittion.Add(new Vector3(i * obj_w + Yobj, j * obj_h, 0));

            }
        }
    }
    void wallborn()
    {
        // Sets the top and bottom rows and the side columns to wall1, which blocks movement and
        // gets the edge tile.
        int n = map_W;
        int listcount = wOf.Count;
        for (int i = 0; i < wOf.Count; i++)
        {
            if (i < n || i >= listcount - n)
                wOf[i] = map_wall1;
            if (i % n == 0 || (i + 1) % n == 0)
                wOf[i] = map_wall1;
        }
    }
    void born()
    {
        // Two in-place passes over interior cells. A wall with fewer than 4 wall neighbours
        // becomes road1, and road1 with more than 4 road1 neighbours becomes wall. Later cells see
        // earlier changes from the same pass.
        int n = map_W;
        for (int j = 0; j < 2; j++)//边缘处理
        {

            for (int i = 0; i < wOf.Count; i++)
            {
                if ((i >= n) && (i < wOf.Count - n))
                {
                    if ((i % n != 0) && ((i + 1) % n != 0))
                    {
                        if (wOf[i] == map_wall)
                        {

                            int en = wallcount(wOf, i, 0);

                            if (en < 4)
                            {
                                wOf[i] = map_road1;
                            }

                        }
                        else
                        {
                            int ec = wallcount(wOf, i, 1);

                            if (ec > 4)
                            {
                                wOf[i] = map_wall;
                            }

                        }

                    }

                }
            }
        }
    }
    int wallcount(List<int> list, int i, int flag)
    {
        // Counts the six hex neighbours holding flag, skipping out-of-list indexes; cells in the
        // first or last column count 0.
        int c = 0;
        int n = map_W;
        int n1 = n - 1;
        int listcount = list.Count;
        if (i % n != 0 && (i + 1) % n != 0)
        {
            if (i - 1 >= 0 && list[i - 1] == flag)
            {
                c++;
            }
            if (i + n1 < listcount && list[i + n1] == flag)
            {
                c++;
            }
            if (i + n < listcount && list[i + n] == flag)
            {
                c++;
            }
            if (i + 1 < listcount && list[i + 1] == flag)
            {
                c++;
            }
            if (i - n1 >= 0 && list[i - n1] == flag)
            {
                c++;
            }
            if (i - n >= 0 && list[i - n] == flag)
            {
                c++;
            }
        }
        return c;
    }
    public int get_map_id_by_face(int now_map_id,int face)
    {
        // Faces run 0 left, 1 upper-left, 2 upper-right, 3 right, 4 lower-right, 5 lower-left.
        // With map_W 16, cell 40 gives 39, 55, 56, 41, 25 and 24, and an unknown face gives -1.
        int n = map_W;
        int n1 = n - 1;
        switch (face)
        {
            case 0:
                return now_map_id - 1;
            case 1:
                return now_map_id + n1;
            case 2:
                return now_map_id + n;
            case 3:
                return now_map_id + 1;
            case 4:
                return now_map_id - n1;
            case 5:
                return now_map_id - n;
            default:
                return -1;
        }
    }
    //判断是否撞墙
    public bool is_move(int map_id,bool move_flag)
    {
        // With move_flag set, a plain wall (code 0) counts as enterable.
        if (map_id < 0)
            return false;
        int m_i = wOf[map_id];
        if(move_flag)
        {
            Debug.Log(m_i);
            if (m_i == map_wall)
                return true;
        }
        // 无效 墙 其他人
        if(m_i%4==0)
        {
            return false;
        }
        return true;

    }
    //实际执行移动后的数组更新
    public void update_map_id_by_move(int old_map_id,int new_map_id)
    {
        // The entered cell blocks other movers and adds 9 to path costs through it.
        wOf[old_map_id] = map_road;
        wOf[new_map_id] = map_people;
    }
    // 令玩家暂时 隐身
    public void set_stealth(int map_id)
    {
        // A road code hides the occupant from is_move and path costs until dis_stealth restores
        // it.
        wOf[map_id] = map_road;
    }
    public void dis_stealth(int map_id)
    {
        wOf[map_id] = map_people;
    }
    public void update_map_id_by_die(int old_map_id)
    {
        wOf[old_map_id] = map_road;
    }
    void boardstep(int flag)
    {
        // flag chooses the floor, edge, exit and entrance prefabs. Wall cells take wall[flag * 2]
        // or wall[flag * 2 + 1], so flag 1 gives wall[2] or wall[3].
        managergobj = new GameObject("managergobj").transform;
        int n = wOf.Count;
        int wall_index = flag;
        GameObject a = floorbrick[wall_index];
        GameObject b = wall_edge[wall_index];
        for (int i = 0; i < n; i++)
        {
            GameObject post = a;
            if (wOf[i] == map_wall)
            {
                wall_index = Random.Range(0 + flag * 2, 2 + flag * 2);

                GameObject f = wall[wall_index];
                post = f;

                // A floor-tagged wall prefab makes its cell road, though it is not added to road
                // or enemy_pool; other walls feed set_monitor.
                if (f.transform.tag == "floor")
                {
                    wOf[i] = map_road;
                }
                if (f.transform.tag != "floor")
                {
                    wall_pool.Add(i);
                }
            }
            else
            {
                if (wOf[i] == map_wall1)
                {
                    post = b;
                }

            }

            GameObject obj = Instantiate(post, gridposittion[i], transform.rotation);
            obj.transform.parent = managergobj;
        }
        Vector3 pos = get_a_position_for_exit();
        GameObject exit_ins = Instantiate(exit[flag], pos, transform.rotation);
        exit_ins.transform.parent = managergobj;
        wOf[index_exit] = map_exit;
        //生成玩家位置
        pos = player_position;
        GameObject player_ins = Instantiate(entrance[flag], pos, transform.rotation);
        player_ins.transform.parent = managergobj;
    }

    void mark_road_fun(int i,int listcount)
    {
        // A road1 cell is switched to road before being pushed, so it is never pushed twice. Any
        // other non-border cell becomes a carve candidate.
        if (i < listcount&&wOf[i] == map_road1)
        {
            wOf[i] = map_road;
            stack_floor.Push(i);
        }
        else
        {
            if (i>=map_W&&i<=listcount-map_W)
            {
                if(i%map_W!=0&&((i+1)%map_W!=0))
                {
                    stack_wall.Add(i);
                }
            }
        }
    }
    void mark_road(int i)
    {
        int map_w = map_W;
        int map_h = map_w - 1;
        int listcount = wOf.Count;
        mark_road_fun(i+map_h,listcount);
        mark_road_fun(i+map_w,listcount);
        mark_road_fun(i-map_w,listcount);
        mark_road_fun(i+1,listcount);
        mark_road_fun(i-1,listcount);
        mark_road_fun(i-map_h,listcount);

    }
    void graph_connect()
    {
        // Depth-first fill from the start cell. When no road cell is left to expand, a random wall
        // beside the last expanded cell is carved and the fill continues from it. Cells past index
        // 4 * map_W also go into enemy_pool.
        int index = index_player;
        wOf[index] = map_road;
        stack_floor.Push(index);
        while (true)
        {
            if (stack_floor.Count > 0)
            {
                index = stack_floor.Pop();
                road.Add(index);
                if(index>4*map_W)
                {
                    enemy_pool.Add(index);
                }
            }
            else
            {
                if (stack_wall.Count > 0)
                {
                    //防止地图死路
                    int pos = Random.Range(0, stack_wall.Count);
                    index = stack_wall[pos];
                    if (wOf[index] == map_wall)//已是道路的格子不重复加入
                    {
                        road.Add(index);
                        if(index>4*map_W)
                        {
                            enemy_pool.Add(index);
                        }
                    }
                    wOf[index] = map_road;
                }
                else
                {
                    break;
                }
            }
            // After the exit is reached, the remaining stack is drained and expanded, so the rest
            // of the reachable region is still added.
            if(index==index_exit)
            {
                while (stack_floor.Count > 0)
                {
                    index = stack_floor.Pop();
                    road.Add(index);
                    if(index>4*map_W)
                    {
                        enemy_pool.Add(index);
                    }
                    stack_wall.Clear();
                    mark_road(index);
                    
                }
                break;
            }
            stack_wall.Clear();
            mark_road(index);

        }
        road.Remove(index_player);
        road.Remove(index_exit);
    }
    public void set_enemy(int n,List<Enemy> enemy_list,int flag)
    {
        // Each enemy comes from enemy_obj[flag * 3] to enemy_obj[flag * 3 + 2] and takes a
        // distinct enemy_pool cell, marked people before Enemy.init gets the index.
        manager_ememy = new GameObject("managerenemy").transform;
        for (int n1 = 0; n1 < n; n1++)
        {
            if (enemy_pool.Count <= 0)
                return;
            int pos = Random.Range(flag * 3, flag * 3 + 3);

            GameObject enemy = enemy_obj[pos];
            
            pos = Random.Range(0, enemy_pool.Count);
            int num = enemy_pool[pos];
            wOf[num] = map_people;
            enemy_pool.RemoveAt(pos);

            GameObject enemy_ins = Instantiate(enemy, gridposittion[num], transform.rotation);
            Enemy E = enemy_ins.GetComponent<Enemy>();
            E.init(num);
            enemy_ins.transform.parent = manager_ememy;
        }
    }
    public void set_monitor(int n,int flag)
    {
        // Monitors take distinct wall_pool cells, which keep their wall code.
        manager_action_thing = new GameObject("action_thing_list").transform;
        for (int n1 = 0; n1 < n; n1++)
        {
            if (wall_pool.Count <= 0)
                return;
            GameObject post = action_thing_obj[flag];

            int pos = Random.Range(0, wall_pool.Count);
            int num = wall_pool[pos];
            wall_pool.RemoveAt(pos);

            GameObject eye_ins = Instantiate(post, gridposittion[num], transform.rotation);
            eyeObj eye = eye_ins.GetComponent<eyeObj>();
            eye.init(num);
            eye_ins.transform.parent = manager_action_thing;
        }
    }

    //清理地图
    public void clear_map()
    {
        // Emptying the lists lets creatdun append a fresh grid. The skill parent is replaced by a
        // new empty object so skill objects can still be parented.
        wOf.Clear();
        gridposittion.Clear();
        stack_wall.Clear();
        queue_path.Clear();
        road.Clear();
        enemy_pool.Clear();
        wall_pool.Clear();
        init_map_path_finding();
        if (manager_resource != null)
        {
            Destroy(manager_resource.gameObject);
        }
        if ( managergobj != null)
        {
            Destroy(managergobj.gameObject);
        }
        if ( manager_ememy != null)
        {
            Destroy(manager_ememy.gameObject);
        }
        
        if (manager_action_thing != null)
        {
            Destroy(manager_action_thing.gameObject);
        }
        if (SKILL_manager.skill_instance.manager_skill_obj != null)
        {
            Destroy(SKILL_manager.skill_instance.manager_skill_obj.gameObject);
            SKILL_manager.skill_instance.manager_skill_obj = new GameObject("manager_skill_obj").transform;
        }
    }

    public Vector3 get_position_by_id(int map_id)
    {
        return gridposittion[map_id];
    }
    public bool is_road(int map_id)
    {
        if (wOf[map_id] == map_people||wOf[map_id]==map_road)
            return true;
        return false;
    }
    public Vector3 facepoint(int face)
    {
        // With the defaults, face 2 gives (0.28, 0.5); an unknown face gives zero.
        Vector3 et = new Vector3(0, 0, 0);
        switch (face)
        {
            case 0:
                et = new Vector3(-obj_w, 0, 0);
                break;
            case 1:
                et = new Vector3(-obj_w / 2, obj_h, 0);
                break;
            case 2:
                et = new Vector3(obj_w / 2, obj_h, 0);
                break;
            case 3:
                et = new Vector3(obj_w, 0, 0);
                break;
            case 4:
                et = new Vector3(obj_w / 2, -obj_h, 0);
                break;
            case 5:
                et = new Vector3(-obj_w / 2, -obj_h, 0);
                break;
        }
        return et;
    }
}

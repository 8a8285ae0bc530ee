/*
 * Base for objects that occupy one map cell and glide between cells. move_by_id updates the map
 * singleton's cell codes and map_id without moving anything. The coroutines then step the
 * Rigidbody2D toward a world point while is_action is true. Subclasses hook into Destroy_eyeView
 * before a full move and EyeView after it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
// the father class of object which can be move on the map ,two types :Enemy and Player 
public class movObj : MonoBehaviour
{
    protected Rigidbody2D rb2d;
    protected float inversemovetime;
    public bool is_action;
    public LayerMask blockinglayer;
    public CircleCollider2D  polycoll;
    /// <summary>
    /// The cell index in map.map_instance's grid, kept in step by move_by_id.
    /// </summary>
    public int map_id;
    public bool is_can_move;
    public bool is_can_be_push;
    public int Face;
    //obj’s width and heigth
    public float obj_w = 0.56f;
    public  float obj_h = 0.5f;
    //for smooth move time
    public float movetime = 0.001f;
    protected virtual void Awake()
    {
        rb2d = GetComponent<Rigidbody2D>();
        polycoll = GetComponent<CircleCollider2D>();
    }
    protected virtual void Start()
    {
        inversemovetime = 1f / movetime;
    }
    //smooth move to end position from current position
    protected void move(Vector3 end)
    {
        StartCoroutine(Smooth_move(end));
    }
    protected void attemp_move(Vector3 end)
    {
        StartCoroutine(attemp_Smoothmove(end));
    }
    protected IEnumerator Smooth_move(Vector3 end)
    {
        // Steps at most inversemovetime * deltaTime per frame until the squared distance is at
        // most float.Epsilon, then snaps to end and redraws the view for Face.
        is_action = true;
        Destroy_eyeView();
        float sqrtremainingdistance = (transform.position - end).sqrMagnitude;
        while (sqrtremainingdistance > float.Epsilon)
        {
            Vector3 newposition = Vector3.MoveTowards(rb2d.position, end, inversemovetime * Time.deltaTime);
            rb2d.MovePosition(newposition);
            sqrtremainingdistance = (transform.position - end).sqrMagnitude;

            yield return null;
        }
        transform.position = end;
        EyeView(Face);
        is_action = false;
    }
    protected IEnumerator attemp_Smoothmove(Vector3 end)
    {
        // Goes to end and back, restoring the start point exactly; the map state and the view are
        // left unchanged.
        is_action = true;
        Vector3 player_position=transform.position;
        float sqrtremainingdistance = (transform.position - end).sqrMagnitude;
        while (sqrtremainingdistance > float.Epsilon)
        {
            Vector3 newposition = Vector3.MoveTowards(rb2d.position, end, inversemovetime * Time.deltaTime);
            rb2d.MovePosition(newposition);
            sqrtremainingdistance = (transform.position - end).sqrMagnitude;
            yield return null;
        }
        sqrtremainingdistance = (transform.position - player_position).sqrMagnitude;
        while (sqrtremainingdistance > float.Epsilon)
        {
            Vector3 newposition = Vector3.MoveTowards(rb2d.position, player_position, inversemovetime * Time.deltaTime);
            rb2d.MovePosition(newposition);
            sqrtremainingdistance = (transform.position - player_position).sqrMagnitude;
            yield return null;
        }
        transform.position = player_position;
        is_action = false;
    }
    //经典6方位判断
    protected virtual int MovePoint(Vector3 position, Vector3 playerPosition)
    {
        // Splits directions into six 60-degree sectors with slopes of ±0.577 (tan 30°). An offset
        // of (0.28, 0.5) gives 2. Straight up or down, sector edges and zero offset give -1.
        int face = -1;
        if ((position.y - playerPosition.y) > (-0.577f) * (position.x - playerPosition.x) && (position.y - playerPosition.y) < 0.577f * (position.x - playerPosition.x))
        {
            face = 3;
        }
        else
        {
            if ((position.y - playerPosition.y) > 0.577f * (position.x - playerPosition.x) && (position.y - playerPosition.y) < (-0.577f) * (position.x - playerPosition.x))
            {
                face = 0;
            }
            else
            {
                if ((position.y - playerPosition.y) > (-0.577f) * (position.x - playerPosition.x) && position.x < playerPosition.x)
                {
                    face = 1;
                }
                else
                {
                    if ((position.y - playerPosition.y) > (0.577f) * (position.x - playerPosition.x) && position.x > playerPosition.x)
                    {
                        face = 2;
                    }
                    else
                    {
                        if ((position.y - playerPosition.y) < (0.577f) * (position.x - playerPosition.x) && position.x < playerPosition.x)
                        {
                            face = 5;
                        }
                        else
                        {
                            if ((position.y - playerPosition.y) < (-0.577f) * (position.x - playerPosition.x) && position.x > playerPosition.x)
                            {
                                face = 4;
                            }
                        }
                    }
                }
            }
        }
        return face;
    }
    //获得指定方位，和 当前方位出的 平移位置
    protected Vector3 facepoint(int face)
    {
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
    //功能性函数 等待当前动作执行完畢
    protected virtual IEnumerator wait_end_action()
    {
        while (is_action)
        { 
            yield return new WaitForSeconds(0.1f);
        }
        is_action = false;
    }

    //user send dir,to change map info ,and move self information
    public virtual bool move_by_id(int face,bool move_flag)
    {
        // Success moves map_id and the cell codes only; callers start the animation. With
        // move_flag, a wall target clears this cell and keeps map_id, yet still returns true.
        int nextpos = map.map_instance.get_map_id_by_face(map_id, face);
        if (map.map_instance.is_move(nextpos,move_flag))
        {
            if(move_flag)
            {
                //推动敌人否有判断是否移动成功
                if(!map.map_instance.is_move(nextpos, false))
                {
                    map.map_instance.update_map_id_by_die(map_id);
                    is_can_move = true;
                    return true;
                }
                else
                {
                    map.map_instance.update_map_id_by_move(map_id, nextpos);
                    map_id = nextpos;
                    is_can_move = true;
                    return true;
                }
            }
            map.map_instance.update_map_id_by_move(map_id, nextpos);
            map_id = nextpos;
            is_can_move = true;
            return true;
        }
        return false;
    }

    public void push_move(int face,Vector3 end)
    { 
        if(move_by_id(face,true))
        {
            StartCoroutine(Smooth_move(end));
        }
    }
    //delete eyeview
    virtual protected void Destroy_eyeView()
    {
    }
    //draw eye view
    virtual protected void EyeView(int face)
    {
    }
    //new add for push any thing

    public virtual bool push_obj(GameObject obj, int face)
    {
        return false;
    }

}

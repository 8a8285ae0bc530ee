/*
 * Ice tile that slides a movObj stepping onto it one cell further along the object's facing. The
 * trigger records the object and its Face. The next action call checks the cell beyond for
 * anything on blockinglayer_push, calls push_move, and starts a coroutine that holds is_action
 * true until the pushed object's own is_action clears, which is_Action reports.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ice_smooth : MonoBehaviour, Dynamic_env
{
    public bool is_push;//是否可推动
    public GameObject push_obj;
    public int face;
    public bool is_action;//物体动作结束判定
    public bool is_on;
    public LayerMask blockinglayer_push;
    public LayerMask blockinglayer;
    protected void Awake()
    {
        GameManage.instance.action_thing.Add(this.transform.gameObject);
        is_push = false;
        is_action = false;

    }
    void OnTriggerEnter2D(Collider2D other)
    {
        // A tile the player stood on at init ignores all triggers until the next init, and a tile
        // already pushing or waiting to push ignores new arrivals.
        if (is_on) { return; }
        if (is_action || is_push) { return; }
        movObj mov = other.transform.GetComponent<movObj>();
        if (mov != null)
        {
            is_push = true;
            push_obj = other.gameObject;
            face = mov.Face;
        }
    }
    IEnumerator wait_end_action()
    {
        movObj can_mov_obj = push_obj.transform.GetComponent<movObj>();

        while (can_mov_obj.is_action)
        {
            yield return null;
        }//一段动作是否完成
        is_action = false;
        is_push = false;
    }
    bool Dynamic_env.action()
    {
        if (!is_push || push_obj.gameObject == null) { return false; }
        is_action = true;
        //目标地方是否预约
        Vector2 start = push_obj.transform.position;
        Vector3 face_v = map.map_instance.facepoint(face);//bounds枚举转方向向量
        Vector2 near_point = start + new Vector2(face_v.x, face_v.y);
        Vector3 end_v = map.map_instance.facepoint(face) * 0.3f;
        start = (near_point + new Vector2(end_v.x, end_v.y));
        // The probe covers only the short stretch from the neighbour cell to 0.3 of a step beyond
        // it; any hit cancels the slide and resets both flags.
        RaycastHit2D hit = Physics2D.Linecast(near_point, start, blockinglayer_push);
        Vector3 position;
        if (hit.transform == null)
        {//移动位置没有预约
            position = (push_obj.transform.position + face_v);
            push_obj.GetComponent<movObj>().push_move(face, position);


            if (push_obj.transform.tag == "Player")
            {
                UiManager.UiManager_instance.show_game_note_if_add("冰滑！", "冰滑！");
            }
            StartCoroutine(wait_end_action());
            // is_push is cleared now so a repeat action call won't push again, while is_action
            // stays set until the coroutine ends.
            is_push = false;
            return true;
        }
        else
        {
            is_action = false;
            is_push = false;
            return false;
        }


    }


    bool Dynamic_env.is_Action()
    {
        return is_action;
    }

    void Dynamic_env.init()
    {
        is_push = false;
        is_action = false;
        Vector2 start = transform.position;
        Vector2 end = start + new Vector2(0.1f, 0.1f);
        RaycastHit2D hit = Physics2D.Linecast(start, end, blockinglayer);
        if (hit.transform!=null && hit.transform.tag == "Player") {
            is_on = true;
            return;
        }
        is_on = false;
    }
}

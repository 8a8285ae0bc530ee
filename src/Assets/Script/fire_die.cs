/*
 * Fire hazard registered with GameManage: a touching guard is set dead through set_die, and on the
 * first action after each init it picks a random direction and probes that neighbour cell for the
 * player.
 */
using UnityEngine;
using System;

public class fire_die : MonoBehaviour, Dynamic_env
{

    private bool turn;
    private bool is_attake;
    public GameObject Eye_obj;
    public LayerMask blockinglayer;
    private GameObject eyeview;
    protected void Awake()
    {
        GameManage.instance.action_thing.Add(this.transform.gameObject);

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Enemy")
        {
            other.transform.GetComponent<Enemy>().is_die = true;
            other.transform.GetComponent<Enemy>().set_die(true);

        }

       
    }




    bool Dynamic_env.action()
    {
        if (turn) { return false; }
        int face = UnityEngine.Random.Range(0, 6);//随机生成方向
        Vector3 face_v = map.map_instance.facepoint(face);//bounds枚举转方向向量
        Vector2 start = transform.position;
        start = start + new Vector2(face_v.x, face_v.y);
        // Two-step attack: a first hit only places a marker there and arms is_attake; next time
        // the probe is taken at that marker instead of a random cell, killing the player if still
        // present, otherwise removing the marker and disarming.
        if (is_attake) { start = eyeview.transform.position; }
        else { Destroy(eyeview); }
        Vector2 end = start + new Vector2(0.1f, 0.1f);
        RaycastHit2D hit = Physics2D.Linecast(start, end, blockinglayer);
        if (hit.transform != null && hit.transform.tag == "Player")
        {
            if (is_attake) {
                playerMove.instan.checkDie();
            }
            else
            {
                eyeview = GameObject.Instantiate(Eye_obj, this.transform.position + face_v,
                   Quaternion.identity);//生成view
                eyeview.transform.parent = transform;
                is_attake = true;
            }
        }
        else
        {

            Destroy(eyeview);
            is_attake = false;   
        }
   

        turn = true;
        return false;
    }

    bool Dynamic_env.is_Action()
    {
        return false;
    }

    void Dynamic_env.init()
    {
        turn = false;
    }
}

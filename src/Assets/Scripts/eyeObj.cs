/*
 * Gives an animal hex-grid vision. facepoint turns one of six directions (0–5) into an offset, and
 * MovePoint picks the direction from one point to another. EyeView spreads view marker objects in
 * a fan around a facing and skips directions blocked by walls. check_view linecasts to each marker
 * to spot the player or a dead enemy, switches the animal to warn state and reports into
 * GameManage. The state methods swap the view width and the marker prefab used by the next
 * EyeView.
 */
using System.Collections.Generic;
using UnityEngine;

public class eyeObj : MonoBehaviour
{
    public GameObject eyeviewPoint;
    public GameObject eyePointObj;
    public int Face;//表情

    public List<GameObject> eyeView = new List<GameObject>();//动物视线
    public int view_W;//动物视野范围
    public int normal_view_w;//动物视野范围
    public bool danger;//动物发现玩家
    public bool warn;//动物发现异常
    public int warn_times;

    /// <summary>
    /// Neighbour offsets: side neighbours lie at ±obj_w, diagonal ones at (±obj_w/2, ±obj_h).
    /// </summary>
    public float obj_w = 0.56f;
    public float obj_h = 0.5f;
    public LayerMask blockinglayer_eye;//动物视线挡住
    public LayerMask blockinglayer_eye_check;//动物视线挡住

    public Vector3 danger_position;
    public int danger_map_id;

    /// <summary>
    /// Index 0 is the normal marker prefab, index 1 the warn one.
    /// </summary>
    public GameObject[] Eye_obj_state;
    public int map_id;
    public GameObject Eye_obj;

    public CircleCollider2D polycoll;
    public int warn_view_w = 1;


    protected virtual void Awake()
    {
        polycoll = GetComponent<CircleCollider2D>();
    }

    public void init(int id)
    {
        this.map_id = id;
        Eye_obj = Eye_obj_state[0];
    }
    /// <summary>
    /// Direction 0 is left, 3 right, 1 and 2 upper left and right, 5 and 4 lower left and right;
    /// any other value gives a zero offset.
    /// </summary>
    protected Vector3 facepoint(int face)
    {
        Vector3 temp = new Vector3(0, 0, 0);
        switch (face)
        {
            case 0:
                temp = new Vector3(-obj_w, 0, 0);
                break;
            case 1:
                temp = new Vector3(-obj_w / 2, obj_h, 0);
                break;
            case 2:
                temp = new Vector3(obj_w / 2, obj_h, 0);
                break;
            case 3:
                temp = new Vector3(obj_w, 0, 0);
                break;
            case 4:
                temp = new Vector3(obj_w / 2, -obj_h, 0);
                break;
            case 5:
                temp = new Vector3(-obj_w / 2, -obj_h, 0);
                break;
        }
        return temp;
    }
    /// <summary>
    /// Lines of slope ±0.577 through playerPosition split the plane into six sectors; e.g. position
    /// (1,0) from (0,0) gives face 3. A point exactly on a boundary returns -1.
    /// </summary>
    protected virtual int MovePoint(Vector3 position, Vector3 playerPosition)
    {
        int face = -1;
        if (position.y - playerPosition.y > (-0.577f) * (position.x - playerPosition.x) &&
            position.y - playerPosition.y < (0.577f) * (position.x - playerPosition.x))
        {
            face = 3;
        }
        else if (position.y - playerPosition.y > (0.577f) * (position.x - playerPosition.x) &&
            position.y - playerPosition.y < (-0.577f) * (position.x - playerPosition.x))
        {
            face = 0;
        }
        else if (position.y - playerPosition.y > (-0.577f) * (position.x - playerPosition.x) &&
            position.x < playerPosition.x)
        {
            face = 1;
        }
        else if (position.y - playerPosition.y > (0.577f) * (position.x - playerPosition.x) &&
            position.x > playerPosition.x)
        {
            face = 2;
        }
        else if (position.y - playerPosition.y < (0.577f) * (position.x - playerPosition.x) &&
            position.x < playerPosition.x)
        {
            face = 5;
        }
        else if (position.y - playerPosition.y < (-0.577f) * (position.x - playerPosition.x) &&
            position.x > playerPosition.x)
        {
            face = 4;
        }
        return face;
    }
    /// <summary>
    /// Draws the fan from face - view_W to face + view_W, wrapped by (i+6)%6; e.g. face 0 with
    /// view_W 1 covers 5, 0, 1. Each ray starts 0.3 of the way toward the facing, and any direction
    /// whose ray hits a "wall" gets no marker. Old markers are destroyed first.
    /// </summary>
    protected void EyeView(int face)
    {

        if (eyeviewPoint == null)
        {
            eyeviewPoint = Instantiate(eyePointObj, transform.position,
            Quaternion.Euler(new Vector3(0, 0, -60 * face)));

            eyeviewPoint.transform.parent = transform;
        }
        else
        {
            eyeviewPoint.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -60 * face));
        }
        Destroy_eyeView();
        for (int i = face - view_W; i <= face + view_W; i++)
        {
            Vector3 facepos = facepoint((i + 6) % 6);
            Vector3 facepos2 = facepoint(face) * 0.3f;
            Vector2 pos = transform.position;
            Vector2 end = pos + new Vector2(facepos.x, facepos.y);
            pos += new Vector2(facepos2.x, facepos2.y);

            RaycastHit2D hit = Physics2D.Linecast(pos, end, blockinglayer_eye);
            if (hit.transform != null)
            {
                if (hit.transform.tag == "wall")
                {
                    continue;
                }
            }

            GameObject temp = Instantiate(Eye_obj, transform.position + facepos, Quaternion.identity);
            temp.transform.parent = transform;
            eyeView.Add(temp);
        }
    }

    public bool check_view()
    {
        // The animal's own collider is turned off during the linecasts so the rays don't hit it,
        // and turned back on afterward.
        polycoll.enabled = false;
        bool play_is_in_view = false;
        for (int i = 0; i < eyeView.Count; i++)
        {
            RaycastHit2D hit = Physics2D.Linecast(transform.position, eyeView[i].transform.position, blockinglayer_eye_check);
            if (hit.transform != null)
            {
                if (hit.transform.tag == "Player")
                {
                    play_is_in_view = true;
                    // to_warn_active sets danger false, so danger must be set after this call.
                    to_warn_active();
                    danger = true;
                    danger_position = eyeView[i].transform.position;
                    // Arguments are marker then animal, giving the direction from the animal to
                    // the marker, whose neighbouring cell becomes danger_map_id.
                    danger_map_id = map.map_instance.get_map_id_by_face(map_id, MovePoint(danger_position, transform.position));
                    GameManage.instance.is_player_be_find = true;
                    GameManage.instance.plater_position = danger_position;
                    GameManage.instance.player_id = danger_map_id;
                    break;
                }
                else if (hit.transform.tag == "die_enemy")
                {
                    // A dead-enemy sighting doesn't break the loop, so a later marker can still
                    // find the player.
                    play_is_in_view = true;
                    //将该动物的视野转化为较低
                    to_warn_active();
                    GameManage.instance.is_warn = true;
                }
            }

        }
        polycoll.enabled = true;
        return play_is_in_view;
    }
    protected void Destroy_eyeView()
    {

        for (int i = 0; i < eyeView.Count; i++)
        {
            Destroy(eyeView[i]);
        }
        eyeView.Clear();

    }

    public void to_warn_active()
    {

        // The swapped marker prefab takes effect only at the next EyeView.
        view_W = warn_view_w;
        warn = true;
        warn_times = 5;
        danger = false;
        Eye_obj = Eye_obj_state[1];
    }
    public void to_normal_active()
    {
        view_W = normal_view_w;
        warn = false;
        danger = false;
        Eye_obj = Eye_obj_state[0];
    }

    public void receive_normal()
    {
        // Goes through to_warn_active, so the animal ends in warn state with warn_times reset to
        // 5.
        to_warn_active();
    }
}

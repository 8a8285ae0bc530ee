/*
 * Guard variant that draws its side markers with eye_view_fun and builds the straight-ahead marker
 * with its own forward probe. Its attack override is empty, so an is_attack set by check_view
 * leads to no move and no kill here.
 */
using UnityEngine;

//火神兵
public class Enemy1 : Enemy
{
    protected override void EyeView(int face)//眼睛八卦面
    {
        if (time_stun > 0) { return; }
        if (eyeviewPoint == null)
        {
            eyeviewPoint = GameObject.Instantiate(eyeYpoint, this.transform.position,
                Quaternion.Euler(new Vector3(0f, 0f, -60 * face)));
            eyeviewPoint.transform.parent = transform;
        }
        else
        {
            eyeviewPoint.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, -60 * face));
        }
        Destroy_eyeView();


        //侧面
        Vector3 face_v = facepoint(face);//面朝
        Vector2 start = transform.position;
        Vector3 end_v = facepoint(face) * 0.3f;//眼睛起始坐标长度

        for (int i = face - view_W; i <= face + view_W; i++)
        {
            if (i == face) { continue; }//中间使用直线眼睛代替
            eye_view_fun(face, i);//两侧眼睛
        }
        // The loop runs once, with m = 1, giving a single marker one cell ahead with length 1; the
        // probe goes from 0.3 of a step past that cell back to it, and a wall there leaves the
        // centre empty.
        for (int m = 1; m < 2; m++)
        {//生成直线敌人视野检测Player前方
            Vector2 end = start + new Vector2(face_v.x, face_v.y);
            start = (end + new Vector2(end_v.x, end_v.y));
            polycoll.enabled = false;
            RaycastHit2D hit = Physics2D.Linecast(start, end, blockinglayer_eye);
            polycoll.enabled = true;
            if (hit.transform != null)
            {//前面第二个眼睛碰撞到障碍物时停止生成
                if (hit.transform.tag == "wall")
                {
                    break;
                }

            }

            //创建生成伪眼睛最大可视长度

            creat_eye(new Vector3(end.x, end.y, 0));
            eyeView_len.Add(m);
            start = end;
        }
    }

    public override  void enemy_attake_player()//符合条件则攻击
    {

    }//攻击
}

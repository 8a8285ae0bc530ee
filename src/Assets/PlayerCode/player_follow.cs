/*
 * Moves this object toward the player transform each physics step, keeping its own z. On each axis
 * it moves only while the gap exceeds that axis's margin, and then covers a fraction of the gap
 * equal to XSmooth or YSmooth times deltaTime.
 */
using UnityEngine;
//相机跟随玩家移动
public class player_follow : MonoBehaviour

{
    //获取玩家
    public Transform player;
    //摄像机与玩家的距离
    public float XMagin = 1f;
    public float YMagin = 1f;
    public float XSmooth = 8f;
    public float YSmooth = 8f;


    bool checkXMagin()
    {
        return Mathf.Abs(transform.position.x - player.position.x) > XMagin;
    }
    bool checkYMagin()
    {
        return Mathf.Abs(transform.position.y - player.position.y) > YMagin;
    }
    //fixed和主动作更新的不同的是，是否在一帧循环后更新摄像机位置
    //摄像机跟着player
    void FixedUpdate()
    {
        FollowPlayer();
    }
    void FollowPlayer()
    {
        float targetX = transform.position.x;
        float targetY = transform.position.y;
        if (checkXMagin())
            targetX = Mathf.Lerp(transform.position.x, player.position.x, XSmooth * Time.deltaTime);
        if (checkYMagin())
            targetY = Mathf.Lerp(transform.position.y, player.position.y, YSmooth * Time.deltaTime);
        
            transform.position = new Vector3(targetX, targetY, transform.position.z);
    }

}

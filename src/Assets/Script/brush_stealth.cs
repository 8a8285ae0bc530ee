/*
 * Bush tile that probes its own spot for the player on each action call. A hit hides the player,
 * marks the map cell stealthy and sets stealth_flag; otherwise a bush that hid the player restores
 * visibility once the player has left.
 */
using UnityEngine;

public class brush_stealth : MonoBehaviour, Dynamic_env
{



    private bool is_on;
    private bool turn;
    public LayerMask blockinglayer;

    protected void  Awake()
    {
        GameManage.instance.action_thing.Add(this.transform.gameObject);

    }


    bool Dynamic_env.action()
    {
        Vector2 start = transform.position;
        Vector2 end = start + new Vector2(0.1f, 0.1f);
        RaycastHit2D hit = Physics2D.Linecast(start, end, blockinglayer);
        if (hit.transform != null && hit.transform.tag == "Player")
        {
            playerMove.instan.polycoll.enabled = false;
            UiManager.UiManager_instance.show_game_note("草丛隐身！");
            playerMove.instan.stealth_fun();
            map.map_instance.set_stealth(playerMove.instan.map_id);
            is_on = true;
            playerMove.instan.stealth_flag = true;

        }
        else
        {
            // The exit fires only on the first call after init and only while no bush has set
            // stealth_flag since init cleared it, so entering a bush whose action already ran
            // keeps the player hidden.
            if (is_on && !turn)
            {
                if (!playerMove.instan.stealth_flag)
                {
                    UiManager.UiManager_instance.show_game_note("出草丛！");
                    playerMove.instan.dis_stealth_fun();
                    is_on = false;
                }

            }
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
        playerMove.instan.stealth_flag = false;
    }
}

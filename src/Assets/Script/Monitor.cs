/*
 * Turning watcher registered with GameManage: on the first action after each init it checks its
 * view, redraws, and checks again; is_Action always reports false.
 */
using UnityEngine;


public class Monitor : eyeObj, Dynamic_env
{

    private bool turn;

    protected void Awake()
    {
        base.Awake();
        GameManage.instance.action_thing.Add(this.transform.gameObject);

    }



    public void monitoring()
    {

        if (check_view())
        {
            EyeView(Face % 6);
        }

        Destroy_eyeView();
        // Post-increment draws the current facing, then moves Face one step on.
        EyeView(Face++ % 6);
        if (check_view())
        {
            EyeView(Face % 6);
        }

    }

    bool Dynamic_env.action()
    {
        if (!turn) { monitoring(); }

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

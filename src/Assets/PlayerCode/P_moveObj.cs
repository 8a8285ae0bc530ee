using System.Collections.Generic;
using UnityEngine;

public abstract class P_moveObj : movObj
{
    public GameObject Eye_obj;
    public List<GameObject> eyeView = new List<GameObject>();
    protected virtual void Awake()
    {
        base.Awake();
    }
    /// <summary>
    /// Returns true as soon as the slide starts, not when it ends. Any blockinglayer hit in the
    /// short diagonal probe at the target cancels the move.
    /// </summary>
    protected virtual bool Move(float xdir, float ydir)
    {
        Vector2 start = transform.position;

        // Calculate end position based on the direction parameters passed in when calling Move.
        Vector2 end = start + new Vector2(xdir, ydir);

        // Cast a short line at the end position checking collision on blockingLayer.
        RaycastHit2D hit = Physics2D.Linecast(end, end+new Vector2(0.1f,0.1f), blockinglayer);

        // Check if anything was hit
        if (hit.transform == null)
        {
            move(end);
            return true;
        }
        // If something was hit, return false, Move was unsuccesful.
        return false;
    }
    protected override void Destroy_eyeView()
    {
        for (int i = 0; i < eyeView.Count; ++i)
        {
            Destroy(eyeView[i]);
        }
        // Clearing after destroying keeps no destroyed objects in the list.
        eyeView.Clear();
    }
}

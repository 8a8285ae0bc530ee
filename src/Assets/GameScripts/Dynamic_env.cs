/*
 * Contract for environment objects that can be initialised, asked whether they are active, and
 * made to act.
 */
using UnityEngine;

public interface Dynamic_env
{
    bool is_Action();
    bool action();
    void init();
}

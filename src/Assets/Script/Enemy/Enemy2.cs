using UnityEngine;

//土夯
public class Enemy2 : Enemy
{
    
}

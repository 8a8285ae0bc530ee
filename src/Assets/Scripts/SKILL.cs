/*
 * A MonoBehaviour that only holds inspector references: a view-marker prefab, a pointer object and
 * a list for spawned view markers.
 */
using System.Collections.Generic;
using UnityEngine;
//技能原类-----------------------------技能类型父类，每个技能自己继承重写
//-----------------------------------------技能类型父类
public class SKILL : MonoBehaviour
{
    public GameObject Eye_obj;   //视距图片初始化
    public GameObject eyeYpoint;  //指针
    public List<GameObject> eyeView = new List<GameObject>();
}

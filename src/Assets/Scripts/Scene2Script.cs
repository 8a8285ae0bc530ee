/*
 * An IMGUI page that reads the story text saved under a typed id from PlayerPrefs, falling back to
 * DefaultValue. It reads once in Start and again whenever the show button is pressed. A second
 * button loads scene s1.
 */
using UnityEngine;

public class Scene2Script : MonoBehaviour
{
    private string str="剧情";
    private string str_id="id1";

    void Start()
    {
        // Start reads id1, the initial value of str_id.
        str = PlayerPrefs.GetString(str_id, "DefaultValue");//根据id读取保存的剧情 若无此id 则会返回默认值 “DefaultValue”
    }

    void OnGUI()
    {
        GUILayout.Label("Unity3D数据存储示例程序", GUILayout.Height(25));
        GUILayout.Label("剧情id", GUILayout.Height(25));
        // Editing the id does not refresh the text; only the show button reads again.
        str_id = GUILayout.TextField(str_id, GUILayout.Height(25));
        // The text is shown inside the label rather than in an editable field, so it cannot be
        // changed on this page.
        GUILayout.Label("剧情：" + str, GUILayout.Height(25));
        if (GUILayout.Button("显示", GUILayout.Height(25)))
        {
            str = PlayerPrefs.GetString(str_id, "DefaultValue");//根据id读取保存的剧情 若无此id 则会返回默认值 “DefaultValue”
        }
        if (GUILayout.Button("返回场景", GUILayout.Height(25)))
        {
            Application.LoadLevel("s1");
        }
    }
}

/*
 * An IMGUI form that takes a story id and story text, saves the text in PlayerPrefs under that id
 * when submitted, and then loads scene s2.
 */
using UnityEngine;

public class Scene1Script : MonoBehaviour {
    private string str = "剧情" ;
    private string str_id = "id1";


    void OnGUI()
    {
        GUILayout.Label("Unity3D数据存储示例程序",GUILayout.Height(25));
        GUILayout.Label("剧情id",GUILayout.Height(25));
        // TextField returns the edited text, which is why the field is reassigned every frame.
        str_id = GUILayout.TextField(str_id, GUILayout.Height(25));
        GUILayout.Label("剧情：",GUILayout.Height(25));
        str = GUILayout.TextField(str, GUILayout.Height(25));
        if (GUILayout.Button("提交数据", GUILayout.Height(25)))
        {
            // Saving under an existing id replaces the earlier text for that id.
            PlayerPrefs.SetString(str_id, str);//以id为key值将剧情保存到预设值
            Application.LoadLevel("s2");
        }

        
    }
}

/*
 * Shows a paged panel of every skill's sprite and description, six per page, from SKILL_manager's
 * list. Opening computes the page count and draws page 1. The previous and next buttons work only
 * after a page has been drawn, which button_flag tracks.
 */
using UnityEngine;
using UnityEngine.UI;

public class skill_des : MonoBehaviour
{
    public Image[] skill_des_image = new Image[6];
    public Text[] skill_des_text = new Text[6];
    public GameObject skill_des_note;
    public Sprite skill_des_sprite_deult;
    int skill_num;
    int des_index;
    /// <summary>
    /// Must equal the length of the image and text arrays, since show_des_page indexes both from 0
    /// to this value.
    /// </summary>
    private int page_max_num = 6;
    int max_page_num;
    private bool button_flag=false;
     void Start()
    {
        skill_des_note.SetActive(false);
    }
    public void skill_des_note_open()
    {
        skill_num = SKILL_manager.skill_instance.skill_list.Length;
        des_index = 1;
        // Ceiling division: 13 skills gives 1 + 13/6 = 3 pages, and 12 gives 0 + 2 = 2. With no
        // skills it is 0, so page 1 shows only cleared slots.
        if (skill_num % page_max_num > 0)
        {
            max_page_num = 1;
        }
        else
        {
            max_page_num = 0;
        }
        max_page_num += skill_num / page_max_num;
        button_flag = false;
        skill_des_note.SetActive(true);
        show_des_page(des_index);
    }
    public void skill_des_note_close()
    {
        skill_des_note.SetActive(false);
    }
    public void note_pre()
    {
        if (button_flag&&des_index>1)
        {
            des_index--;
            button_flag = false;
            show_des_page(des_index);
        }
    }
    public void note_next()
    {
        if (button_flag && des_index<max_page_num)
        {
            des_index++;
            button_flag = false;
            show_des_page(des_index);
        }
    }
    private void note_des_clear( int i)
    {
        skill_des_image[i].sprite = skill_des_sprite_deult;
        skill_des_text[i].text = string.Empty;
    }
    private void show_des_page(int page)
    {
        // Pages are numbered from 1. Page 2 starts at skill index 6, and slots beyond the last
        // skill fall back to the default sprite with empty text.
        int sum_page = (page-1) * page_max_num;
        for (int i = 0; i< page_max_num;i++)
        {
            if (sum_page + i < skill_num)
            {
                skill_des_image[i].sprite = SKILL_manager.skill_instance.skill_list[sum_page + i].img_sprite;
                skill_des_text[i].text = SKILL_manager.skill_instance.skill_list[sum_page + i].skill_description();
             }
            else
            {
                note_des_clear(i);
            }
        }
        button_flag = true;
    }
}

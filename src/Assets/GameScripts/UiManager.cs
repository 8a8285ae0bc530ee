/*
 * Drives the game's on-screen interface through one scene-wide instance held in
 * UiManager_instance. It switches the start, pause, game-over, next-level and win panels, and it
 * shows the bullet image and two status icons with turn counters. It also manages three rows of
 * skill slots: a four-slot box, three one-off slots and two reward slots. Each row pairs an Image
 * array with an array of skill ids, where -1 means empty. Skill sprites and descriptions are read
 * from SKILL_manager.skill_instance.skill_list, indexed by skill id. UI_Home_init ends by calling
 * Init, which resets the bullet image, box and status icons, and box slot ids are written to and
 * read back from PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
/// <summary>
/// ui manager
/// </summary>
public class UiManager : MonoBehaviour {
    /// <summary>
    /// singleton
    /// </summary>
    public static UiManager UiManager_instance = null;

    /// <summary>
    /// bullet image
    /// </summary>
    public Sprite[] Bullet_num_image = null;
    /// <summary>
    /// Found by tag in Get_UI rather than assigned in the inspector.
    /// </summary>
    private Image Bullet_num_UI;
    private GameObject box_UI;

    [Header("=====Box_space_ui=====")]
    public Sprite box_space_sprite_deult;
    /// <summary>
    /// skill_space and space_skill_num are parallel: slot i shows the sprite of the skill whose id
    /// is stored at space_skill_num[i].
    /// </summary>
    public Image[] skill_space = new Image[4];
    public int[] space_skill_num = new int[4];
    /// <summary>
    /// True while the box panel is shown; Box_open_or_close updates the visuals first and then
    /// flips this flag.
    /// </summary>
    public bool Box_is_open;// check is open flag
    public int box_space_use;   // use space

    [Header("=====One_offkill_ui")]
    public Sprite OF_skill_space_sprite_deult;
    /// <summary>
    /// Same pairing as the box row: the image and the stored id share an index, and -1 marks a free
    /// slot.
    /// </summary>
    public Image[] OF_skill_space = new Image[3];
    public int[] space_OF_skill_num = new int[3];
    public int OF_skil_space_use;

    [Header("=====Reward====")]
    public Sprite reward_space_sprite_deult;
    public int reward_space_use;

    /// <summary>
    /// when dead and win, ui show
    /// </summary>
    [Header("=====Show_ui=====")]
    //game over text
    public GameObject overgame_text;
    /// <summary>
    /// rebegin and adventure
    /// </summary>
    public GameObject rebegin;
    public GameObject begin;
    public GameObject UI_continue;
    //begin image
    public GameObject begin_img1;
    // next or win image
    public GameObject next_img;
    public GameObject suc_img;
    public GameObject UI_note;//通用UI提示
    public Text UI_game_note;
    public GameObject UI_Pause_show;// pause image

    /// <summary>
    /// bag
    /// </summary>
    [Header("=====Bag_ui=====")]
    public Image bag_ui;
    public Sprite bag_open_sprite;
    public Sprite bag_close_sprite;

    [Header("=====State_lab_ui")]
    public Image[] UI_state = new Image[2];
    public bool[] UI_state_flag = new bool[2];
    public Sprite[] UI_state_sprite = new Sprite[2];
    public Image[] UI_state_turn = new Image[2];
    /// <summary>
    /// Indexed directly by a turn count, so counters can only show 0 to 9.
    /// </summary>
    public Sprite[] UI_num = new Sprite[10];

    [Header("=====thing_box")]
    public Image thing_box_UI;
    public GameObject thing_obj;
    /// <summary>
    /// An empty string means nothing is selected; show_select_note then shows nothing.
    /// </summary>
    public string thing_obj_tag;

    public Sprite sprite_out_thing;

    private void Awake()    // init
    {
        // The first instance registers itself; any later copy destroys its own GameObject.
        if (UiManager_instance == null)
        {
            UiManager_instance = this;
        }
        else if (UiManager_instance != this)
        {
            Destroy(gameObject);
        }
        // Runs in Awake so Bullet_num_UI and box_UI are set before Init or the box toggle use
        // them; FindGameObjectWithTag only finds active objects, so both tagged objects must be
        // active at load.
        Get_UI();
    }
    private void Get_UI()   // init find ui
    {
        Bullet_num_UI = GameObject.FindGameObjectWithTag("UI_Bullet_num").GetComponent<Image>();
        box_UI = GameObject.FindGameObjectWithTag("UI_Box");
    }
    public void UI_game_begin_init()   // game begin, set ui
    {
        begin.SetActive(false);
        begin_img1.SetActive(false);
        rebegin.SetActive(false);
        overgame_text.SetActive(false);
        next_img.SetActive(false);
        suc_img.SetActive(false);
        UI_continue.SetActive(false);
        UI_note.SetActive(false);
        UI_game_note.text = string.Empty;
        UI_Pause_show.SetActive(false);
    }
    public void UI_Home_init()   // init, set ui
    {
        // first
        begin_img1.SetActive(true);
        begin.SetActive(true);
        rebegin.SetActive(false);
        overgame_text.SetActive(false);
        next_img.SetActive(false);
        suc_img.SetActive(false);
        UI_note.SetActive(false);
        UI_Pause_show.SetActive(false);
        UI_game_note.text = string.Empty;


        // GetInt returns 0 for a missing key, so Continue appears only when a positive saved level
        // exists.
        int num = PlayerPrefs.GetInt("lever_save");
        if (num > 0)   // if have game process
        {
            UI_continue.SetActive(true);
        }
        else
        {
            UI_continue.SetActive(false);
        }
        // Init runs last, after the panels are set, so it can hide the box and clear slots and
        // states.
        Init();
    }
    /// <summary>
    /// Must be started with StartCoroutine; WaitForSeconds counts scaled time, so the panels stay
    /// hidden while Time.timeScale is 0.
    /// </summary>
    public IEnumerator UI_Pause() // when game over, ui show after 0.5 s
    {
        yield return new WaitForSeconds(0.5f);
        rebegin.SetActive(true);
        overgame_text.SetActive(true);
    }

    /// <summary>
    /// interface
    /// </summary>
    public void Game_pase(bool is_show)
    {
        UI_Pause_show.SetActive(is_show);
    }
    public void Init()
    {
        Bullet_num_UI.sprite = Bullet_num_image[0]; //set the bullet image to normal

        // Setting true first makes the toggle below always end hidden: true -> close sprite, box
        // hidden, flag becomes false.
        Box_is_open = true;
        Box_open_or_close();
        clear_box();
        box_space_use = 0;

        disShow_state(0);
        disShow_state(1);
    }
    public void next_show()  // show next image, prepare for turn the level
    {
        next_img.SetActive(true);
    }
    public void next_del()
    {
        next_img.SetActive(false);
    }
    public void suc_show()  // adventure win, show image
    {
        suc_img.SetActive(true);
        rebegin.SetActive(true);
    }
    public Text[] reward_description = new Text[2];

    public void set_Bullet_num_image(int num)
    {
        // Only 0 to 7 is accepted, so Bullet_num_image needs at least eight sprites; other values
        // leave the image unchanged.
        if (num > 7 || num < 0)
        {
            return;
        }
        Bullet_num_UI.sprite = Bullet_num_image[num];
    }
    /// <summary>
    /// Box
    /// </summary>

    public void Box_open_or_close() // box show or hide
    {
        if (!Box_is_open)
        {
            bag_ui.sprite = bag_open_sprite;
            box_UI.SetActive(true);
        }
        else
        {
            bag_ui.sprite = bag_close_sprite;
            box_UI.SetActive(false);
        }
        Box_is_open = !Box_is_open;
    }
    public bool box_spacing(skill_obj skill)    // insert
    {
        // Fills the first free slot, scanning from 0; returns false when all four slots are taken
        // and changes nothing.
        for (int i = 0; i < space_skill_num.Length; i++)    // all grid
        {
            if (space_skill_num[i] == -1)    // is -1, idle
            {
                skill_space[i].sprite = skill.img_sprite;    // set the skill image
                space_skill_num[i] = skill.id;   // set the skill num
                return true;
            }
        }
        return false;
    }
    private void clear_box()   // clear the box date
    {
        for (int i = 0; i < skill_space.Length; i++) // all the grid
        {
            skill_space[i].sprite = box_space_sprite_deult;
            space_skill_num[i] = -1;
        }
    }
    public void box_space_clear(int i)
    {
        skill_space[i].sprite = box_space_sprite_deult;
        space_skill_num[i] = -1;
    }


    // one_off_skill space
    public bool OF_skill_spacing(int skill_id, int space_id)
    {
        // Only space_id is range-checked; skill_id is used directly as a skill_list index.
        if (space_id >= space_OF_skill_num.Length || space_id < 0)
        {
            return false;
        }
        OF_skill_space[space_id].sprite = SKILL_manager.skill_instance.skill_list[skill_id].img_sprite;   // set the skill image
        space_OF_skill_num[space_id] = SKILL_manager.skill_instance.skill_list[skill_id].id;  // set the skill num
        return true;
    }
    public void OF_skill_space_clear(int i)  // 清空
    {
        // Empty one-off slots reuse the box's default sprite.
        OF_skill_space[i].sprite = box_space_sprite_deult;
        space_OF_skill_num[i] = -1;
    }
    /// <summary>
    /// reward show function
    /// </summary>

    public Image[] reward_space = new Image[2];
    public int[] reward_space_num = new int[2];
    public bool reward_spacing(int skill_id, int space_id)
    {
        if (space_id >= reward_space_num.Length || space_id < 0)
        {
            return false;
        }
        reward_space[space_id].sprite = SKILL_manager.skill_instance.skill_list[skill_id].img_sprite;   // set the skill image
        reward_space_num[space_id] = SKILL_manager.skill_instance.skill_list[skill_id].id;  // set the skill num
        // Also writes the description into the matching reward_description entry, so that array
        // must be as long as reward_space.
        reward_description[space_id].text = SKILL_manager.skill_instance.skill_list[skill_id].skill_description();
        return true;
    }


    /// <summary>
    /// ui thing function
    /// </summary>
    public void show_thing(RaycastHit2D thing_gameobj)
    {
        // A RaycastHit2D that hit nothing has a null transform, which clears the thing box.
        if (thing_gameobj.transform != null)
        {
            // The hit object needs a SpriteRenderer for its sprite to be copied.
            thing_box_UI.sprite = thing_gameobj.transform.GetComponent<SpriteRenderer>().sprite;
            thing_obj = thing_gameobj.transform.gameObject;
            thing_obj_tag = thing_gameobj.transform.tag;

            show_select_note();
        }
        else
        {
            dis_show_thing();
        }
    }
    public void show_select_note()
    {
        int index = -1;
        switch (UiManager_instance.thing_obj_tag)
        {
            case "":
                break;

            case "resource_bullet":         // white bullet
                index = (int)skillList_id_down.white_bullet_down;
                break;

            case "resource_boom":           // boom bullet
                index = (int)skillList_id_down.boom_bullet_down;
                break;

            // A box shows a fixed warning note instead of a skill description, so index stays -1.
            case "resource_box":            // box open
                show_game_note("宝藏箱子！可能是陷阱，谨慎打开！");
                break;

            case "resource_stealth":        // stealth
                index = (int)skillList_id_down.stealth_down;
                break;

            case "resource_dis_poisoning":  // dis poisoning
                index = (int)skillList_id_down.dis_poisoning;
                break;

            case "resource_unrivalled":     // unrivalled
                index = (int)skillList_id_down.unrivalled_down;
                break;

            case "resource_attack_fury":    // attack fury
                index = (int)skillList_id_down.attack_fury_down;
                break;

            case "resource_fly":               // fly
                index = (int)skillList_id_down.fly_down;
                break;

            case "resource_die":            // die
                index = (int)skillList_id_down.die_down;
                break;

            case "resource_stun":           // stun
                index = (int)skillList_id_down.stun_down;
                break;
        }
        // For example, tag "resource_boom" maps to boom_bullet_down, and that skill's description
        // is shown through show_game_note_if_add.
        if (index > -1)
        {
            show_game_note_if_add("丢下！", SKILL_manager.skill_instance.skill_list[index].skill_description());
        }
    }
    public void dis_show_thing()
    {
        thing_box_UI.sprite = box_space_sprite_deult;
        thing_obj = null;
        thing_obj_tag = string.Empty;
    }
    public void show_out_thing()
    {
        // Shows sprite_out_thing instead of the default empty sprite, and clears the selection in
        // the same way as dis_show_thing.
        thing_box_UI.sprite = sprite_out_thing;
        thing_obj = null;
        thing_obj_tag = string.Empty;
    }
    /// <summary>
    /// state turn ui
    /// </summary>
    public void show_state(int num, int turn)
    {
        // A turn of zero or less clears the icon; for example, show_state(1, 3) sets
        // UI_state_sprite[1] and counter UI_num[3].
        if (turn <= 0)
        {
            disShow_state(num);
            return;
        }
        this.UI_state[num].sprite = this.UI_state_sprite[num];
        this.UI_state_turn[num].sprite = UI_num[turn];
    }
    public void state_turn_update(int num, int turn)
    {
        // Unlike show_state, a zero turn here shows the 0 sprite rather than clearing the icon.
        UI_state_turn[num].sprite = UI_num[turn];
    }
    public void disShow_state(int num)
    {
        this.UI_state[num].sprite = box_space_sprite_deult;
        this.UI_state_turn[num].sprite = box_space_sprite_deult;
    }

    /// <summary>
    /// data save
    /// </summary>
    public void UI_data_save()
    {
        // An empty slot is saved as -1, and UI_data_load skips -1.
        PlayerPrefs.SetInt("space1_save", space_skill_num[0]);
        PlayerPrefs.SetInt("space2_save", space_skill_num[1]);
        PlayerPrefs.SetInt("space3_save", space_skill_num[2]);
        PlayerPrefs.SetInt("space4_save", space_skill_num[3]);
    }
    public void UI_data_load()
    {

        int[] id = new int[4] { PlayerPrefs.GetInt("space1_save"), PlayerPrefs.GetInt("space2_save")
                                    ,PlayerPrefs.GetInt("space3_save"),PlayerPrefs.GetInt("space4_save") };
        for (int i = 0; i < id.Length; i++)
        {
            // Restored skills go to the first free slots, so the box should already be cleared by
            // Init; a skill's times count rises only when box_spacing finds room for it.
            if (id[i] > -1 && box_spacing(SKILL_manager.skill_instance.skill_list[id[i]]))
                SKILL_manager.skill_instance.skill_list[id[i]].times++;
        }
    }
    /// <summary>
    /// note function
    /// </summary>
    public void show_note()
    {
        // Ignored unless GameManage reports the game as running.
        if (!GameManage.instance.game_action)
        {
            return;
        }
        UI_note.SetActive(true);
    }
    public void dis_show_note()
    {
        UI_note.SetActive(false);
    }
    public void show_game_note(string str)
    {
        UI_game_note.text = str;
    }
    public void show_game_note_add(string str)
    {
        UI_game_note.text = UI_game_note.text + str;
    }
    public void show_game_note_if_add(string str1, string str2)
    {
        // When the note is exactly str1, str2 is appended after it; otherwise str2 replaces the
        // text. Calling twice gives str1+str2 and then str2 alone, so the prefix never stacks.
        if (UI_game_note.text == str1)
        {
            UI_game_note.text = UI_game_note.text + str2;
        }
        else
        {
            UI_game_note.text = str2;
        }
    }
}

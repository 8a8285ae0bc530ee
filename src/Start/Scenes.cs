/*
 * Registers four named scenes with Engine and builds the main one entirely in code, standing in
 * for scene and prefab data. BuildMain makes prefabs through Engine.Prefab and Dress, which give
 * each a tag, a layer, an optional sprite and an optional small circle collider. It then wires
 * those prefabs into the map, the enemies, the player and its skills, and the camera. BuildCanvas
 * runs last and needs the GameManage and playerMove from BuildMain, because its buttons call their
 * methods. Every sprite comes from one static cache keyed by name, so equal names share one Sprite
 * across all builds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What the Unity editor would hold: each scene and the main scene's prefabs, built in code.
/// Sprites are blank placeholders named by one character (world) or by what they show (UI).
/// </summary>
public static class Scenes
{
    // layers
    public const int Wall = 8, Floor = 9, Unit = 10, Item = 11, Exit = 12, Hazard = 13;
    // sorting orders: tiles, view marks, things on the floor, units, projectiles, skill targets
    const int Tile = 0, Mark = 1, Thing = 2, Body = 3, Shot = 4, Target = 5;

    /// <summary>
    /// One Sprite per name, kept for the life of the process, so rebuilding the scene reuses the
    /// same objects.
    /// </summary>
    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    /// <summary>
    /// Each entry pairs a scene name with a builder delegate. Only "main" builds the full game. The
    /// other three each create one GameObject carrying a single script.
    /// </summary>
    public static void AddAll()
    {
        Engine.AddScene("main", BuildMain);
        Engine.AddScene("s1", () => new GameObject("Scene1").AddComponent<Scene1Script>());
        Engine.AddScene("s2", () => new GameObject("Scene2").AddComponent<Scene2Script>());
        Engine.AddScene("story", () => new GameObject("story").AddComponent<xmlSave>());
    }

    /// <summary>
    /// Sets one bit per layer number, so Mask(Wall, Hazard, Unit) = 256 | 8192 | 1024 = 9472. No
    /// layers gives 0.
    /// </summary>
    static int Mask(params int[] layers)
    {
        int mask = 0;
        foreach (int layer in layers) mask |= 1 << layer;
        return mask;
    }

    static Sprite Sprite(string name)
    {
        // Creates the Sprite on first request only, so later calls with the same name return the
        // identical object.
        if (!sprites.TryGetValue(name, out var sprite)) sprites[name] = sprite = new Sprite { name = name };
        return sprite;
    }

    /// <summary>
    /// A null sprite adds no SpriteRenderer, which makes the object invisible, as with eye_pointer.
    /// The collider flag decides whether any CircleCollider2D is added, and trigger sets its
    /// isTrigger.
    /// </summary>
    static GameObject Dress(GameObject g, string tag, int layer, string sprite, int order, bool trigger, bool collider = true)
    {
        g.tag = tag;
        g.layer = layer;
        if (sprite != null)
        {
            var renderer = g.AddComponent<SpriteRenderer>();
            renderer.sprite = Sprite(sprite);
            renderer.sortingOrder = order;
        }
        if (collider)
        {
            var circle = g.AddComponent<CircleCollider2D>();
            circle.radius = 0.1f;
            circle.isTrigger = trigger;
        }
        return g;
    }

    /// <summary>
    /// Uses the same rules as Dress, but on an object from Engine.Prefab. By default it adds a
    /// solid collider.
    /// </summary>
    static GameObject Prefab(string name, string tag, int layer, string sprite, int order, bool trigger = false, bool collider = true)
    {
        return Dress(Engine.Prefab(name), tag, layer, sprite, order, trigger, collider);
    }

    /// <summary>
    /// Only objects given a Rigidbody2D here are meant to move, such as units and projectiles.
    /// Tiles and magic marks never get one.
    /// </summary>
    static GameObject Mover(GameObject g)
    {
        g.AddComponent<Rigidbody2D>();
        return g;
    }

    /// <summary>
    /// Every enemy is tagged "Enemy" on the Unit layer and draws at Body order. Movement and sight
    /// are both blocked by walls, hazards and units. eyes[0] is the starting mark, and the full
    /// array holds all its view states. Both view widths and the attack length are 1. The shot is
    /// handed on only when T is fire_Enemy3 or water_Enemy3; other kinds ignore it.
    /// </summary>
    static GameObject EnemyPrefab<T>(string name, string sprite, GameObject[] eyes, GameObject pointer, GameObject corpse, GameObject shot = null) where T : Enemy, new()
    {
        var g = Mover(Prefab(name, "Enemy", Unit, sprite, Body));
        var enemy = g.AddComponent<T>();
        enemy.blockinglayer = Mask(Wall, Hazard, Unit);
        enemy.blockinglayer_eye = Mask(Wall, Hazard, Unit);
        enemy.Eye_obj = eyes[0];
        enemy.Eye_obj_state = eyes;
        enemy.eyeYpoint = pointer;
        enemy.die_enemy = corpse;
        enemy.die_sprite = Sprite("x");
        enemy.view_W = enemy.normal_view_w = enemy.warn_view_w = 1;
        enemy.attake_len = 1;
        if (enemy is fire_Enemy3 fire) fire.Instantiate_obj = shot;
        if (enemy is water_Enemy3 water) water.Instantiate_obj = shot;
        return g;
    }

    /// <summary>
    /// Adds the skill as another component on the player. The clip is named after the sprite, so
    /// "gun" gives an AudioClip named "gun".
    /// </summary>
    static T Skill<T>(GameObject player, int id, string sprite, int length, int mask) where T : skill_obj, new()
    {
        var skill = player.AddComponent<T>();
        skill.id = id;
        skill.img_sprite = Sprite(sprite);
        skill.attack_len = length;
        skill.blockinglayer_attack = mask;
        skill.clip = new AudioClip { name = sprite };
        return skill;
    }

    /// <summary>
    /// Parents the new object under parent. Each optional argument adds its component only when it
    /// is non-null, and a click adds a Button that calls that listener.
    /// </summary>
    static GameObject Ui(string name, GameObject parent, string sprite = null, string text = null, UnityAction click = null, string tag = null)
    {
        var g = new GameObject(name);
        g.transform.parent = parent.transform;
        if (tag != null) g.tag = tag;
        if (sprite != null) g.AddComponent<Image>().sprite = Sprite(sprite);
        if (text != null) g.AddComponent<Text>().text = text;
        if (click != null) g.AddComponent<Button>().onClick.AddListener(click);
        return g;
    }

    /// <summary>
    /// Returns sprites named "0" to count-1, so Digits(8) gives "0" to "7" and index i shows digit
    /// i.
    /// </summary>
    static Sprite[] Digits(int count)
    {
        var digits = new Sprite[count];
        for (int i = 0; i < count; i++) digits[i] = Sprite(i.ToString());
        return digits;
    }

    static void BuildMain()
    {
        // Wall | Hazard | Unit, the same 9472 as above. It is shared by the player's movement and
        // most skills.
        int blocking = Mask(Wall, Hazard, Unit);

        // view marks and pointers
        var eyes = new[] { Prefab("eye_normal", "Untagged", 0, "+", Mark, collider: false),
                           Prefab("eye_warn", "Untagged", 0, "?", Mark, collider: false),
                           Prefab("eye_danger", "Untagged", 0, "!", Mark, collider: false) };
        // No sprite and no collider: a bare position marker.
        var pointer = Prefab("eye_pointer", "Untagged", 0, null, Mark, collider: false);
        var target = Prefab("skill_target", "Untagged", 0, "*", Target, collider: false);

        // tiles
        var water = Prefab("water", "wall", Hazard, "~", Tile, trigger: true);
        // Water sits on the Hazard layer with a trigger collider, so units enter it instead of
        // being stopped by it.
        water.AddComponent<water_die>();
        var grass = Prefab("grass", "floor", Floor, "\"", Tile);
        // Grass is Floor with a solid collider. Its stealth script looks only at the Unit layer.
        grass.AddComponent<brush_stealth>().blockinglayer = Mask(Unit);
        var fire = Prefab("fire", "wall", Hazard, "^", Tile, trigger: true);
        var burning = fire.AddComponent<fire_die>();
        // The warning mark has no collider, so it is never hit by the linecasts that use these
        // masks.
        burning.Eye_obj = Prefab("fire_warn", "Untagged", 0, "!", Target, collider: false);   // over the player it warns
        burning.blockinglayer = Mask(Unit);
        var ice = Prefab("ice", "floor", Floor, "=", Tile, trigger: true);
        var smooth = ice.AddComponent<ice_smooth>();
        // Ice detects units, and its push check is stopped by walls, hazards and units alike.
        smooth.blockinglayer = Mask(Unit);
        smooth.blockinglayer_push = blocking;

        // things
        var corpse = Mover(Prefab("corpse", "die_enemy", Unit, "x", Body));
        // The corpse is a movable Unit body and can be pushed.
        corpse.AddComponent<die_enemy>().is_can_be_push = true;
        // Enemy shots and the player's bullet are moving triggers at Shot order.
        var fireShot = Mover(Prefab("fire_enemy3_skill", "Untagged", 0, "o", Shot, trigger: true));
        fireShot.AddComponent<fire_enemy3_skill>();
        var waterShot = Mover(Prefab("water_enemy3_skill", "Untagged", 0, "o", Shot, trigger: true));
        waterShot.AddComponent<water_enemy3_skill>();
        var bullet = Mover(Prefab("bullet", "Untagged", 0, "o", Shot, trigger: true));
        bullet.AddComponent<Bullet>();
        // The three magic marks have no Rigidbody2D, so they stay where they are created.
        var magicFire = Prefab("magic_fire", "Untagged", 0, "&", Thing, trigger: true);
        magicFire.AddComponent<Animator>();
        magicFire.AddComponent<magic_fire>();
        var magicDie = Prefab("magic_die", "Untagged", 0, "@", Thing, trigger: true);
        magicDie.AddComponent<magic_die>();
        var magicStun = Prefab("magic_stun", "Untagged", 0, "%", Thing, trigger: true);
        magicStun.AddComponent<magic_stun>();
        // The tag array and the sprite array run in parallel with itemSkills below: entry i of
        // each describes the same item.
        string[] itemTags = { "resource_bullet", "resource_boom", "resource_stealth", "resource_dis_poisoning", "resource_unrivalled",
                              "resource_attack_fury", "resource_fly", "resource_die", "resource_stun" };
        string[] itemSprites = { "e", "f", "s", "a", "u", "k", "y", "d", "z" };
        var items = new GameObject[itemTags.Length];
        // Each item's name and tag are the same string, on the Item layer.
        for (int i = 0; i < items.Length; i++) items[i] = Prefab(itemTags[i], itemTags[i], Item, itemSprites[i], Thing);

        // the manager: GameManage and the map with its prefabs
        var manager = new GameObject("manager");
        var game = manager.AddComponent<GameManage>();
        var cave = manager.AddComponent<map>();
        // Each kind of map piece has two variants. The level tests expect the second variant, such
        // as floor2, from the fifth cave onward.
        cave.floorbrick = new[] { Prefab("floor", "floor", Floor, ".", Tile), Prefab("floor2", "floor", Floor, ",", Tile) };
        cave.wall_edge = new[] { Prefab("wall_edge", "wall", Wall, "#", Tile), Prefab("wall_edge2", "wall", Wall, "H", Tile) };
        // The map picks its special tiles from this array in the order water, grass, fire, ice.
        cave.wall = new[] { water, grass, fire, ice };
        cave.exit = new[] { Prefab("exit", "exit", Exit, ">", Thing), Prefab("exit2", "exit", Exit, ">", Thing) };
        // Entrances have layer 0 and no collider, so no mask used here ever detects them.
        cave.entrance = new[] { Prefab("entrance", "floor", 0, "<", Thing, collider: false), Prefab("entrance2", "floor", 0, "<", Thing, collider: false) };
        // There are six enemy prefabs, and Enemy1 appears at both index 1 and index 5. Only the
        // two enemy3 kinds receive a shot prefab.
        cave.enemy_obj = new[] {
            EnemyPrefab<Enemy>("Enemy", "E", eyes, pointer, corpse), EnemyPrefab<Enemy1>("Enemy1", "F", eyes, pointer, corpse),
            EnemyPrefab<Enemy2>("Enemy2", "G", eyes, pointer, corpse), EnemyPrefab<fire_Enemy3>("fire_Enemy3", "R", eyes, pointer, corpse, fireShot),
            EnemyPrefab<water_Enemy3>("water_Enemy3", "W", eyes, pointer, corpse, waterShot), EnemyPrefab<Enemy1>("Enemy1", "F", eyes, pointer, corpse) };
        var monitor = Prefab("Monitor", "Untagged", 0, "M", Body);
        // The Monitor has two view states only, normal and warn. Walls and hazards block its
        // sight, and it looks for units.
        var watcher = monitor.AddComponent<Monitor>();
        watcher.eyePointObj = pointer;
        watcher.Eye_obj_state = new[] { eyes[0], eyes[1] };
        watcher.view_W = watcher.normal_view_w = watcher.warn_view_w = 1;
        watcher.blockinglayer_eye = Mask(Wall, Hazard);
        watcher.blockinglayer_eye_check = Mask(Unit);
        // Both action things are the same monitor prefab.
        cave.action_thing_obj = new[] { monitor, monitor };
        cave.resource_box = Prefab("resource_box", "resource_box", Item, "$", Thing);
        cave.resource_obj = items;

        // the player, its skills and the target mark
        var player = Mover(Dress(new GameObject("player"), "Player", Unit, "P", Body, trigger: true));
        player.AddComponent<AudioSource>();
        var move = player.AddComponent<playerMove>();
        move.blockinglayer = blocking;
        // Only Exit-layer objects count as a way out.
        move.Exit = Mask(Exit);
        // Pushing tests walls and units. Items are found separately through blockinglayer_thing.
        move.blockinglayer_push = Mask(Wall, Unit);
        move.blockinglayer_thing = Mask(Item);
        move.Eye_obj = target;
        move.audio_move = new AudioClip { name = "move" };
        move.audio_attack = new AudioClip { name = "attack" };
        move.audio_die = new AudioClip { name = "die" };
        move.audio_open_box = new AudioClip { name = "open_box" };
        move.audio_be_attack = new AudioClip { name = "be_attack" };
        move.audio_door = new AudioClip { name = "door" };
        move.audio_drink = new AudioClip { name = "drink" };
        move.audio_get = new AudioClip { name = "get" };
        // SKILL_manager sits on the player next to every skill component built below.
        var skills = player.AddComponent<SKILL_manager>();
        // The gun reaches 2 cells and is stopped by walls and units.
        var gun = Skill<skill_gun>(player, 0, "gun", 2, Mask(Wall, Unit));
        gun.tag = "Enemy";
        gun.Instantiate_obj = bullet;
        var boom = Skill<skill_boom>(player, 3, "boom", 1, blocking);
        boom.Instantiate_obj = magicFire;
        var die = Skill<skill_die>(player, 10, "die", 1, blocking);
        die.Instantiate_obj = magicDie;
        var stun = Skill<skill_stun>(player, 11, "stun", 1, blocking);
        stun.Instantiate_obj = magicStun;
        // The list order matches each skill's id, 0 to 11, so skill_list[id] is the skill with
        // that id. For example, skill_list[8] is skill_fly, which the tests use as the fly scroll.
        skills.skill_list = new skill_obj[] {
            gun, Skill<skill_door>(player, 1, "door", 2, Mask(Floor)), Skill<skill_push>(player, 2, "push", 1, Mask(Unit)), boom,
            Skill<skill_stealth>(player, 4, "stealth", 1, blocking), Skill<skill_dispoisoning>(player, 5, "antidote", 1, blocking),
            Skill<skill_unrivalled>(player, 6, "unrivalled", 1, blocking), Skill<skill_attack_fury>(player, 7, "fury", 1, Mask(Unit)),
            Skill<skill_fly>(player, 8, "fly", 2, Mask(Floor)), Skill<skill_power>(player, 9, "power", 1, blocking), die, stun };
        // bag items: the skill of each item
        skillList_id_down[] itemSkills = { skillList_id_down.white_bullet_down, skillList_id_down.boom_bullet_down, skillList_id_down.stealth_down,
            skillList_id_down.dis_poisoning, skillList_id_down.unrivalled_down, skillList_id_down.attack_fury_down, skillList_id_down.fly_down,
            skillList_id_down.die_down, skillList_id_down.stun_down };
        // This must run after skill_list is set. Each enum value is used as an index. For i = 0,
        // white_bullet_down (9) selects skill_list[9], which is skill_power, and gives it the
        // resource_bullet item. Both arrays have nine entries.
        for (int i = 0; i < items.Length; i++) skills.skill_list[(int)itemSkills[i]].resource_obj = items[i];

        // the camera and the point that bounds a click (screen pixels, some 4 cells right of the centre)
        var camera = new GameObject("camera") { tag = "MainCamera" };
        // The camera sits at z = -10, in front of the sprites at z = 0.
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        // The camera follows the player's transform.
        camera.AddComponent<player_follow>().player = player.transform;
        var point = new GameObject("point") { tag = "point" };
        // The position is in screen pixels, not world units. With a hypothetical 100 pixels per
        // unit, x = ScreenWidth / 2 + 4 × 0.56 × 100 = ScreenWidth / 2 + 224.
        point.transform.position = new Vector3(Engine.ScreenWidth / 2 + 4 * 0.56f * Engine.PixelsPerUnit, Engine.ScreenHeight / 2, 0);

        // The canvas needs game and move for its button listeners, so it comes last.
        BuildCanvas(game, move);
    }

    /// <summary>
    /// Puts UiManager, SKILL_fun and skill_des on one canvas object. Each panel's buttons are
    /// children of that panel, and every listener is bound here.
    /// </summary>
    static void BuildCanvas(GameManage game, playerMove move)
    {
        var canvas = new GameObject("canvas");
        var ui = canvas.AddComponent<UiManager>();
        var fun = canvas.AddComponent<SKILL_fun>();
        var book = canvas.AddComponent<skill_des>();

        // Many UiManager fields receive GameObjects whose Image, Text or Button depends on which
        // arguments were given.
        ui.begin_img1 = Ui("title", canvas, sprite: "title");
        ui.begin = Ui("begin", canvas, click: game.begin_game);
        ui.UI_continue = Ui("continue", canvas, click: game.cotinue_Game);
        ui.rebegin = Ui("rebegin", canvas, click: game.rebegin_game);
        ui.overgame_text = Ui("game_over", canvas, text: "游戏结束！");
        ui.suc_img = Ui("victory", canvas, sprite: "victory");
        // The energy image goes into no field. It carries only the tag UI_Bullet_num and starts on
        // sprite "0".
        Ui("energy", canvas, sprite: "0", tag: "UI_Bullet_num");
        // Energy uses digits 0 to 7, while UI_num has all ten digits.
        ui.Bullet_num_image = Digits(8);
        ui.UI_num = Digits(10);
        // All three default slot sprites are the same cached "empty" sprite.
        ui.box_space_sprite_deult = ui.OF_skill_space_sprite_deult = ui.reward_space_sprite_deult = Sprite("empty");
        ui.UI_game_note = Ui("game_note", canvas, text: "").GetComponent<Text>();
        ui.thing_box_UI = Ui("thing_box", canvas, sprite: "empty").GetComponent<Image>();
        ui.sprite_out_thing = Sprite("drop");
        Ui("thing_prev", canvas, click: move.thing_pre);
        Ui("thing_next", canvas, click: move.thing_next);
        Ui("get", canvas, click: fun.get_thing);
        UnityAction[] bar = { fun.OF_skill_apace1, fun.OF_skill_apace2, fun.OF_skill_apace3 };
        // This indexes into existing arrays, so OF_skill_space must already hold at least three
        // slots. Slot i calls bar[i].
        for (int i = 0; i < 3; i++) ui.OF_skill_space[i] = Ui("skill" + (i + 1), canvas, sprite: "empty", click: bar[i]).GetComponent<Image>();
        Ui("fire", canvas, click: fun.FireSkill);
        Ui("push", canvas, click: fun.PushSkill);
        Ui("door", canvas, click: fun.DoorSkill);
        // The bag button starts on bag_closed. The two sprites below are the pair it swaps
        // between.
        ui.bag_ui = Ui("bag", canvas, sprite: "bag_closed", click: fun.BOX_open).GetComponent<Image>();
        ui.bag_open_sprite = Sprite("bag_open");
        ui.bag_close_sprite = Sprite("bag_closed");
        // Index 0 is poison and index 1 is unrivalled in all three state arrays. Each pair is an
        // icon plus a "_turns" image.
        string[] states = { "poison", "unrivalled" };
        for (int i = 0; i < 2; i++)
        {
            ui.UI_state[i] = Ui(states[i], canvas, sprite: "empty").GetComponent<Image>();
            ui.UI_state_turn[i] = Ui(states[i] + "_turns", canvas, sprite: "empty").GetComponent<Image>();
            ui.UI_state_sprite[i] = Sprite(states[i]);
        }
        Ui("skip", canvas, click: game.skip);
        Ui("pause", canvas, click: game.game_pase_fun);
        Ui("exit", canvas, click: game.game_exit);
        Ui("note", canvas, click: ui.show_note);
        Ui("book", canvas, click: book.skill_des_note_open);

        // The bag panel is tagged UI_Box, and its four slots and close button are its children.
        var bag = Ui("bag_panel", canvas, tag: "UI_Box");
        UnityAction[] slots = { fun.Box_space1, fun.Box_space2, fun.Box_space3, fun.Box_space4 };
        for (int i = 0; i < 4; i++) ui.skill_space[i] = Ui("slot" + (i + 1), bag, sprite: "empty", click: slots[i]).GetComponent<Image>();
        Ui("bag_close", bag, click: fun.BOX_close);

        // The reward panel has no image or text of its own, only the two reward buttons and their
        // descriptions.
        ui.next_img = Ui("next_panel", canvas);
        UnityAction[] rewards = { fun.reward_sec1, fun.reward_sec2 };
        for (int i = 0; i < 2; i++)
        {
            ui.reward_space[i] = Ui("reward" + (i + 1), ui.next_img, sprite: "empty", click: rewards[i]).GetComponent<Image>();
            ui.reward_description[i] = Ui("reward" + (i + 1) + "_text", ui.next_img, text: "").GetComponent<Text>();
        }

        // The resume button is a child of the pause panel.
        ui.UI_Pause_show = Ui("pause_panel", canvas, sprite: "paused");
        Ui("resume", ui.UI_Pause_show, click: game.game_pause_dis_fun);

        // The note panel's text is the instructions; the close button is its child.
        ui.UI_note = Ui("note_panel", canvas, text: "点击相邻格子移动；撞晕未警觉的敌人；走到出口进入下一关。");
        Ui("note_close", ui.UI_note, click: ui.dis_show_note);

        book.skill_des_note = Ui("book_panel", canvas);
        book.skill_des_sprite_deult = Sprite("empty");
        // Each book page has six entries, image i paired with text i.
        for (int i = 0; i < 6; i++)
        {
            book.skill_des_image[i] = Ui("book" + (i + 1), book.skill_des_note, sprite: "empty").GetComponent<Image>();
            book.skill_des_text[i] = Ui("book" + (i + 1) + "_text", book.skill_des_note, text: "").GetComponent<Text>();
        }
        Ui("book_prev", book.skill_des_note, click: book.note_pre);
        Ui("book_next", book.skill_des_note, click: book.note_next);
        Ui("book_close", book.skill_des_note, click: book.skill_des_note_close);
    }
}

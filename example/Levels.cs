/*
 * Lays out every level of the build list, and the prefabs that scripts load, entirely in code.
 * Start resets the pads, registers the wall layer name and hands Build to Engine.Begin, which
 * calls it with each level's index as that level loads. Build first re-creates the player and
 * bullet prefabs, then matches the level's name to lay out the join screen, a floor grid with
 * walls, HUD and game flow, or the results screen. Obj, Sprite, Sound, Box and Wall create objects
 * at pixel positions and attach components. A sprite lists every name it may show.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the part of the engine's scenes and prefabs: lays out each level of the build list, and the
/// prefabs the scripts load, in code with the game's own scripts. Art is blank: a sprite is its name.
/// Units are pixels; a floor tile is 32 wide.
/// </summary>
public static class Levels
{
    public static readonly string[] Names = { "PlayerSelect", "Level1", "Level2", "Results" };

    const int CollidableWall = 8;
    const int Tile = 32;

    static readonly string[] Banners = { "blank", "Blue_wins", "Green_wins", "Red_wins", "Yellow_wins" };

    /// <summary>
    /// Starts a run at level 0 with every pad disconnected.
    /// </summary>
    public static void Start()
    {
        XInputDotNetPure.GamePad.Reset();
        // Registers 8 under this name, so a lookup of "CollidableWall" by layer name gives the
        // layer that Wall puts on each wall.
        Engine.NameLayer(CollidableWall, "CollidableWall");
        Engine.Begin(Names, Build);
    }

    static void Build(int level)
    {
        // Runs on every load because AddPrefab takes the objects out of the scene and replaces any
        // earlier entry with the same path. Engine only enables laid-out components that are still
        // in the scene, so prefab components get no OnEnable here.
        Prefabs();
        // A name with no case lays out nothing.
        switch (Names[level])
        {
            case "PlayerSelect": PlayerSelect(); break;
            case "Level1": GameLevel(12, 8); break;
            case "Level2": GameLevel(10, 10); break;
            case "Results": Results(); break;
        }
    }

    static void PlayerSelect()
    {
        Sprite(Obj("Title"), "title").gameObject.AddComponent<Wiggler>();

        foreach (Player p in Enum.GetValues<Player>())
        {
            GameObject slot = Obj("Join" + p);
            Sprite(slot, Colour(p) + "_join");
            Sound(slot, "select");
            PlayerJoinedUIComponent join = slot.AddComponent<PlayerJoinedUIComponent>();
            join.Player = p;
            // Each slot gets four child sprites, Pad1 to Pad4, in order, so pads[0] is Pad1.
            tk2dSprite[] pads = Enumerable.Range(1, 4).Select(i => Sprite(Obj("Pad" + i, slot), "pad" + i)).ToArray();
            join.Pad1 = pads[0];
            join.Pad2 = pads[1];
            join.Pad3 = pads[2];
            join.Pad4 = pads[3];
        }

        LevelStarter starter = Obj("LevelStarter").AddComponent<LevelStarter>();
        starter.MinimumPlayerCount = 2;
        starter.CountdownSeconds = 3;
        starter.CountdownText = Obj("StartText").AddComponent<tk2dTextMesh>();
    }

    static void GameLevel(int width, int height)
    {
        // Centres the camera on the grid. Tile centres run from 0 to (width - 1) * 32, so a 12 by
        // 8 grid puts the camera at (176, 112).
        Obj("Camera", null, (width - 1) * Tile / 2f, (height - 1) * Tile / 2f, -10).AddComponent<tk2dCamera>();

        for (int x = 0; x != width; x++)
        {
            for (int y = 0; y != height; y++)
            {
                GameObject tile = Obj("Tile " + x + "," + y, null, x * Tile, y * Tile);
                Sprite(tile, "floor", "blue_floor", "green_floor", "red_floor", "yellow_floor");
                // Each tile is a 32 by 32 trigger without a body, so Engine reports a tile only
                // when an object with a body overlaps it.
                Box(tile, Tile, Tile, true);
                tile.AddComponent<ColourTile>();
            }
        }

        // Thick walls just outside the floor's edges.
        float right = width * Tile - Tile / 2, top = height * Tile - Tile / 2, wall = 2 * Tile;
        // For a 12 by 8 grid: right is 368, top is 240 and wall is 64. This wall is centred at x
        // -48, so it spans -80 to -16 and meets the floor's left edge. Its height of 384 reaches a
        // wall's thickness past the floor at each end, which closes the corners.
        Wall("WallLeft", -Tile / 2 - wall / 2, (top - Tile / 2) / 2, wall, top + Tile / 2 + 2 * wall);
        Wall("WallRight", right + wall / 2, (top - Tile / 2) / 2, wall, top + Tile / 2 + 2 * wall);
        // For 12 wide, this wall is centred at x 176 and is 512 wide, so it spans -80 to 432 and
        // covers both side walls.
        Wall("WallBottom", (right - Tile / 2) / 2, -Tile / 2 - wall / 2, right + Tile / 2 + 2 * wall, wall);
        Wall("WallTop", (right - Tile / 2) / 2, top + wall / 2, right + Tile / 2 + 2 * wall, wall);

        GameObject countDown = Obj("CountDown");
        // The sprite lists all four frames that the clip below shows at one frame per second.
        Sprite(countDown, "3", "2", "1", "paint");
        countDown.AddComponent<tk2dSpriteAnimator>().clips.Add(new tk2dSpriteAnimator.Clip { name = "CountDown", frames = new[] { "3", "2", "1", "paint" }, fps = 1 });
        CountDown count = countDown.AddComponent<CountDown>();
        count.m_Count = Sound(countDown, "count");
        count.m_Go = Sound(countDown, "go");

        GameObject winner = Obj("WinnerText");
        winner.AddComponent<WinnerText>();
        // After "blank", the banners follow the Player order, so entry (int)p + 1 belongs to
        // player p.
        Sprite(Obj("Banner", winner), Banners);

        GameObject hud = Obj("HUD");
        GameObject bar = Obj("UIBar", hud);
        Sprite(bar, "blank", "UIbar_2UP", "UIbar_3UP", "UIbar_4UP");
        bar.AddComponent<UIBar>();

        GameObject clock = Obj("Clock", hud);
        clock.AddComponent<tk2dTextMesh>();
        Sound(clock, "beep");
        TimeLimit limit = clock.AddComponent<TimeLimit>();
        limit.m_CountdownColor = new Color(1, 1, 1, 1);
        limit.m_WarningColor = new Color(1, 0, 0, 1);

        foreach (Player p in Enum.GetValues<Player>())
        {
            GameObject panel = Obj("Score" + p, hud);
            panel.AddComponent<PlayerScore>().m_Player = p;
            panel.AddComponent<RoundCount>();
            Obj("Percent", panel).AddComponent<tk2dTextMesh>();
            // Three round sprites per player panel.
            for (int i = 1; i <= 3; i++)
            {
                Sprite(Obj("Round" + i, panel), "round").gameObject.AddComponent<RoundSprite>();
            }
        }

        Obj("GameFlow").AddComponent<GameFlow>();
    }

    static void Results()
    {
        GameObject champion = Obj("Champion");
        // After "blank", the names follow the Player order, lowercased as Colour gives them.
        Sprite(champion, "blank", "blue", "green", "red", "yellow");
        champion.AddComponent<ChampionSprite>();
        Sprite(Obj("WinnerText", champion), Banners);

        foreach (Player p in Enum.GetValues<Player>())
        {
            GameObject panel = Obj("Result" + p);
            panel.AddComponent<PlayerFinalResult>().m_PlayerIndex = p;
            Obj("Rounds", panel).AddComponent<tk2dTextMesh>();
            Obj("Tiles", panel).AddComponent<tk2dTextMesh>();
        }

        Obj("ResultsScreenFlow").AddComponent<ResultsScreenFlow>();
    }

    static void Prefabs()
    {
        // One spawn corner each, inside both floors.
        int[,] spawns = { { 1, 1 }, { 1, 6 }, { 8, 1 }, { 8, 6 } };

        foreach (Player p in Enum.GetValues<Player>())
        {
            string colour = Colour(p);
            GameObject player = Obj("Player" + p, null, spawns[(int)p, 0] * Tile, spawns[(int)p, 1] * Tile);
            Sprite(player, colour + "_idle", colour + "_walk");
            tk2dSpriteAnimator animator = player.AddComponent<tk2dSpriteAnimator>();
            animator.clips.Add(new tk2dSpriteAnimator.Clip { name = "Idle", frames = new[] { colour + "_idle" }, fps = 1, loop = true });
            animator.clips.Add(new tk2dSpriteAnimator.Clip { name = "Walking", frames = new[] { colour + "_walk" }, fps = 1, loop = true });
            player.AddComponent<Rigidbody>();
            // A solid 24 by 24 box with a body. It triggers against tiles and bullets but, not
            // being a trigger, never against a wall.
            Box(player, 24, 24, false);

            PlayerController controller = player.AddComponent<PlayerController>();
            controller.m_Player = p;
            controller.LThumbstickDeadZone = 0.2f;
            controller.RThumbstickDeadZone = 0.25f;
            controller.Acceleration = 20;
            controller.Deceleration = 0.2f;
            controller.MaximumSpeed = 160;
            controller.MaximumSpeedAiming = 80;
            controller.MaximumSpeedStunned = 40;
            controller.AimSeconds = 0.3f;
            controller.ReloadSeconds = 1;
            controller.Knockback = 60;
            controller.RecoverySeconds = 2;

            player.AddComponent<TilePainter>().m_ReplacementSpriteName = colour + "_floor";
            player.AddComponent<MoveSound>();
            Sound(player, "step");
            Sound(player, "step2");
            Obj("Halo", player).AddComponent<Light2D>().LightRadius = 64;
            // Removes the player and its Halo child from the scene, so only copies made from the
            // prefab play.
            Engine.AddPrefab("Player" + p, player);
        }

        GameObject bullet = Obj("Bullet");
        bullet.AddComponent<Rigidbody>();
        // Both the bullet and the tiles are triggers, and the bullet has a body, so each tile it
        // crosses is reported as well.
        Box(bullet, 8, 8, true);
        bullet.AddComponent<BulletComponent>();
        Engine.AddPrefab("Bullet", bullet);
    }

    /// <summary>
    /// For example, Red gives "red", which makes sprite names such as "red_floor".
    /// </summary>
    static string Colour(Player p) => p.ToString().ToLower();

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent?.transform;
        g.transform.position = new Vector3(x, y, z);
        return g;
    }

    static tk2dSprite Sprite(GameObject g, params string[] names)
    {
        tk2dSprite sprite = g.AddComponent<tk2dSprite>();
        sprite.names.AddRange(names);
        return sprite;
    }

    static AudioSource Sound(GameObject g, string clip)
    {
        AudioSource source = g.AddComponent<AudioSource>();
        // Every clip lasts 0.3 s, so isPlaying stays true for 0.3 s after each Play.
        source.clip = new AudioClip(clip, 0.3f);
        return source;
    }

    static void Box(GameObject g, float width, float height, bool trigger)
    {
        Collider box = g.AddComponent<Collider>();
        box.size = new Vector3(width, height, 0);
        box.isTrigger = trigger;
    }

    static void Wall(string name, float x, float y, float width, float height)
    {
        GameObject wall = Obj(name, null, x, y);
        // Walls are neither triggers nor bodies, so Engine sends them no trigger messages. The
        // layer is the only thing that marks them.
        wall.layer = CollidableWall;
        Box(wall, width, height, false);
    }
}

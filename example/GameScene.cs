using System.Collections.Generic;
using StandIn;
using UnityEngine;

/// <summary>
/// The game scene, built in code as the Unity scene would hold it: the objects, tags and the
/// wiring of the scripts' public fields. Art and music are blank placeholders.
/// </summary>
public static class GameScene
{
    public const string Name = "Game";

    public static void Register()
    {
        Host.RegisterScene(Name, Build);
    }

    static GameObject Make(string name, Transform parent, float x = 0f, float y = 0f, float z = 0f, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool isTrigger = false)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = isTrigger;
        return box;
    }

    static TextMesh Text(string name, Transform parent, float x, float y, float z, string text = "")
    {
        var mesh = Make(name, parent, x, y, z).AddComponent<TextMesh>();
        mesh.text = text;
        return mesh;
    }

    static T Button<T>(string name, Transform parent, float x, float y, float z) where T : GazeMenuButton
    {
        GameObject go = Make(name, parent, x, y, z, "GazeActivated");
        Box(go, new Vector3(0.6f, 0.6f, 0.2f), true);
        go.AddComponent<Renderer>().material = new Material();
        go.AddComponent<PulsatingBehaviour>().enabled = false;
        return go.AddComponent<T>();
    }

    static AudioSource Music(string name, string clip)
    {
        var source = Make(name, null).AddComponent<AudioSource>();
        source.clip = AudioClip.Create(clip, 16000, 1, 8000, false);
        source.loop = true;
        return source;
    }

    static void Build()
    {
        GameStory.Goals[] goals = { GameStory.Goals.DestroyingHouses, GameStory.Goals.DestroyingCars, GameStory.Goals.DestroyColdHouses,
            GameStory.Goals.DestroyComputerStores, GameStory.Goals.DestroyingTaxis, GameStory.Goals.DestroyIceCreamTrucks };
        string[] names = { "house", "car", "cold house", "computer store", "taxi", "ice cream truck" };

        // The vehicle, with the rider's head, the HUD and the menus riding along.
        GameObject player = Make("SnowMobile", null, 0f, 0.5f, 0f, SnowMobileBehaviour.SNOW_MOBILE_COLLIDER_TAG);
        player.AddComponent<Rigidbody>();
        Box(player, new Vector3(1f, 1f, 2f));
        var snowMobile = player.AddComponent<SnowMobileBehaviour>();

        GameObject bike = Make("Bike", player.transform, tag: "Bike");
        Box(bike, new Vector3(0.8f, 0.8f, 1.6f));
        var fire = bike.AddComponent<FireBehavior>();
        fire.m_ClockFire = Make("Clock Fire", player.transform).AddComponent<ParticleSystem>();
        Make("Star 1", bike.transform, 0f, 1f).AddComponent<Renderer>();
        Make("Star 2", bike.transform, 0f, 1f).AddComponent<Renderer>();

        GameObject head = Make("Main Camera", player.transform, 0f, 1f, 0f, "MainCamera");
        var camera = head.AddComponent<Camera>();
        var gaze = head.AddComponent<GazeActivator>();
        gaze.m_ParentCamera = camera;
        gaze.m_GazePointerIndicator = Make("Gaze Marker", player.transform);

        Transform dash = Make("Dashboard", player.transform, 0f, 0.8f, 1.2f).transform;
        var clock = Text("Clock", dash, -0.4f, 0.3f, 0f).gameObject.AddComponent<ClockBehaviour>();
        var stats = Make("Stats", dash, 0.4f, 0.3f, 0f).AddComponent<LowerWhenDisabledBehaviour>();
        stats.m_DisplaceBy = new Vector3(0f, -0.3f, 0f);
        var score = Make("Score", null).AddComponent<ScoreBehaviour>();
        score.m_ScoreDisplay = Text("Score Text", stats.transform, 0f, 0.1f, 0f, "0$");
        score.m_DamageDisplay = Text("Targets Left", stats.transform, 0f, 0f, 0f);
        var icon = Make("Target Icon", stats.transform, 0.2f, 0f, 0f).AddComponent<SpriteRenderer>();
        score.m_Bulldozer = snowMobile;
        score.m_StatsDisplay = stats;
        Make("Pointer", dash, 0f, 0.2f, 0f).AddComponent<DestructionPointerBehaviour>();
        TextMesh fps = Text("FPS", dash, 0f, 0.5f, 0f);
        fps.gameObject.AddComponent<FpsBehaviour>().m_TextMesh = fps;
        var slippery = Make("Slippery Road", dash, 0f, 0.4f, 0f).AddComponent<Renderer>();
        TextMesh caption = Text("Caption", dash, 0f, 0.7f, 0.5f);
        GameObject calibration = Text("Calibration Message", player.transform, 0f, 1.5f, 2.5f, "Look at the button in front of you").gameObject;

        // The buttons sit around the head: straight ahead, to the sides, and overhead.
        var recenter = Button<RecenterButtonBehaviour>("Recenter Button", player.transform, 0f, 0.3f, 2.5f);
        var start = Button<StartButtonBehaviour>("Start Button", player.transform, 1.5f, 1f, 2.5f);
        start.gameObject.AddComponent<LowerWhenDisabledBehaviour>().m_DisplaceBy = new Vector3(0f, -2f, 0f);
        GameObject startPointer = Make("Start Pointer", player.transform, 0.9f, 1f, 2.5f);
        startPointer.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
        startPointer.AddComponent<Renderer>();
        startPointer.AddComponent<StartButtonIndicator>();
        recenter.m_CalibrationMessage = calibration;
        recenter.m_SnowMobile = player;
        recenter.m_PointerToStartButton = startPointer;
        recenter.m_StartButton = start.gameObject;

        TextMesh endOfLevel = Text("End Of Level", player.transform, -1.5f, 1.5f, 2.5f);
        Button<NextLevelButtonBehaviour>("Next Level Button", endOfLevel.transform, 0f, -0.5f, 0f);
        endOfLevel.gameObject.SetActive(false);
        score.m_EndOfLevelText = endOfLevel;

        GameObject overhead = Make("Overhead Menu", player.transform, 0f, 3f, 1f, "GazeActivated");
        Box(overhead, new Vector3(3f, 0.2f, 1.5f), true);
        overhead.AddComponent<OverheadMenuBehaviour>().m_ParentCamera = camera;
        Button<RestartButtonBehaviour>("Restart Button", overhead.transform, -0.8f, -0.2f, 0f);
        Button<ExitButtonBehaviour>("Exit Button", overhead.transform, 0.8f, -0.2f, 0f);

        // Sound and story.
        var effects = Make("Sound Effects", null).AddComponent<SoundEffectsBehaviour>();
        effects.gameObject.AddComponent<AudioSource>();
        effects.m_BonusSound = AudioClip.Create("bonus", 4000, 1, 8000, false);
        effects.m_CollisionSound = AudioClip.Create("collision", 4000, 1, 8000, false);
        effects.m_PortalSound = AudioClip.Create("portal", 4000, 1, 8000, false);
        var dialog = Make("Story Dialog", null).AddComponent<StroyDialogBehaviour>();
        dialog.gameObject.AddComponent<AudioSource>();
        dialog.m_TextBox = caption;
        dialog.m_SoundEffects = effects;

        AudioSource background = Music("Background Music", "city");
        background.gameObject.AddComponent<MusicPlayerBehaviour>();
        AudioSource truckMusic = Music("Ice Cream Truck Music", "ice cream truck");
        truckMusic.enabled = false;
        GameObject gameOver = Make("Game Over Controller", null);
        gameOver.SetActive(false);

        var story = Make("Game Story", null).AddComponent<GameStory>();
        story.m_TargetIcon = icon;
        var sprites = new List<Sprite>();
        foreach (string name in names) sprites.Add(new Sprite { name = name });
        story.m_SpriteOldHouse = sprites[0];
        story.m_SpriteCar = sprites[1];
        story.m_SpriteColdHouse = sprites[2];
        story.m_ComputerStoreSprite = sprites[3];
        story.m_TaxiSprite = sprites[4];
        story.m_IceCreamTruckSprite = sprites[5];
        story.m_BackgroundMusic = background;
        story.m_MusicForIceCreamTruck = truckMusic;
        story.m_GameOverController = gameOver;

        snowMobile.m_StartButton = start;
        snowMobile.m_Clock = clock;
        snowMobile.m_SoundEffects = effects;
        snowMobile.m_SlipperyRoadIndicator = slippery;
        fire.m_Clock = clock;

        // The road tile: one target spawner per goal type; old houses stand in every part of the story.
        GameObject tile = Host.Prefab("Road Tile");
        tile.tag = "Road";
        Box(tile, new Vector3(24f, 0.2f, 24f)).center = new Vector3(0f, -0.1f, 0f);
        Vector3[] spots = { new Vector3(6f, 0f, 6f), new Vector3(-6f, 0f, -6f), new Vector3(6f, 0f, -6f),
            new Vector3(-6f, 0f, 6f), new Vector3(0f, 0f, -8f), new Vector3(-8f, 0f, 0f) };
        for (int i = 0; i < goals.Length; i++)
        {
            var spawner = Make("Spawner " + names[i], tile.transform, spots[i].x, spots[i].y, spots[i].z).AddComponent<EntitySpawnerBehaviour>();
            spawner.m_PrefabToSpawn = Target(names[i], goals[i]);
            spawner.m_SleepPhysicsOnStart = true;
            spawner.m_SpawnOnlyForTheseGoals = i == 0 ? new GameStory.Goals[0] : new[] { goals[i] };
        }
        var generator = Make("Level Generator", null).AddComponent<LevelGeneratorBehaviour>();
        generator.m_RoadPrefab = tile;
        generator.m_player = snowMobile;
    }

    /// <summary>Four floor pieces, a roof and a sign that goes with them.</summary>
    static GameObject Target(string name, GameStory.Goals type)
    {
        GameObject target = Host.Prefab(name);
        target.AddComponent<DestructableTargetClassifier>().m_TypeOfTarget = type;
        for (int i = 0; i < 5; i++)
        {
            bool floor = i < 4;
            GameObject piece = floor ? Make("Wall " + i, target.transform, i % 2 == 0 ? -0.6f : 0.6f, 0.6f, i < 2 ? -0.6f : 0.6f)
                : Make("Roof", target.transform, 0f, 1.7f, 0f);
            piece.AddComponent<Rigidbody>();
            Box(piece, floor ? new Vector3(1.2f, 1.2f, 1.2f) : new Vector3(2.4f, 1f, 2.4f));
            piece.AddComponent<Renderer>();
            var explode = piece.AddComponent<ExplodeOnGroundBehaviour>();
            explode.m_StandingOnFloor = floor;
            explode.m_ScoreValue = floor ? -250f : -100f;
        }
        GameObject sign = Make("Sign", target.transform, 0f, 3f, 0f);
        sign.AddComponent<Renderer>();
        sign.AddComponent<DestroyWithParentBehaviour>();
        return target;
    }
}

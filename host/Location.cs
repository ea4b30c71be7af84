/*
 * Builds the Location scene in code. It names the physics layers, then sets up the camera with its
 * user and NPC viewports, the shared objects, food, formation sets, ships, corpses, destroy
 * effects, the arena border, the HUD and the user's fleet spawner. Finally it hands off to
 * Simulation for the computer fleets. Each bullet, ship, corpse, fleet, food piece, formation set
 * and effect is first built as a live object and then passed through Template, and the prefab
 * fields are set to that result. The ship and corpse arrays are built once and indexed by ship
 * type, so every fleet template i pairs ship i with corpse i.
 */
using System.IO;
using System.Linq;
using Core.Cameras;
using Core.Diagnostic;
using Core.Effects2D.Shadows;
using Core.UI.Controllers;
using Game;
using Game.Fleets;
using Game.Fleets.Formations;
using Game.Fleets.NPC;
using Game.Fleets.User;
using Game.Foods;
using Game.Simulation;
using Game.Simulation.Events;
using BehaviorDesigner.Runtime;
using UI.HUD;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The Location scene, a round, and the templates (prefabs) its scripts copy.
    /// </summary>
    public static class Location
    {
        /// <summary>
        /// These are layer indices: Layers names them, Collider and the viewports assign them, and
        /// Simulation shifts NPC_VIEWPORT into a mask.
        /// </summary>
        public const int FLEET = 8, SHIP = 9, BULLET = 10, FOOD = 11, USER_VIEWPORT = 12, NPC_VIEWPORT = 13;

        public static void Layers()
        {
            // Player.RegisterScenes also calls this, so the names exist before any scene is built.
            LayerMask.layerNames[0] = "Default";
            LayerMask.layerNames[FLEET] = "Fleet";
            LayerMask.layerNames[SHIP] = "Ship";
            LayerMask.layerNames[BULLET] = "Bullet";
            LayerMask.layerNames[FOOD] = "Food";
            LayerMask.layerNames[USER_VIEWPORT] = "UserViewport";
            LayerMask.layerNames[NPC_VIEWPORT] = "NPCViewport";
        }

        /// <summary>
        /// The object is handed to Engine.MakeTemplate, and whatever comes back is what the prefab
        /// fields hold.
        /// </summary>
        private static T Template<T>(T obj) where T : Object => Engine.MakeTemplate(obj);

        private static void Collider(GameObject g, float radius, int layer, string tag = "Untagged")
        {
            // A collider already brought by the object's script is kept; otherwise a circle is
            // added. A box is sized to the circle's diameter, so radius 0.5 gives a 1 by 1 box.
            var c = g.GetComponent<Collider2D>() ?? g.AddComponent<CircleCollider2D>();
            if (c is CircleCollider2D circle) circle.radius = radius;
            if (c is BoxCollider2D box) box.size = new Vector2(2 * radius, 2 * radius);
            // Every collider made here is a trigger.
            c.isTrigger = true;
            g.layer = layer;
            g.tag = tag;
        }

        private static void Animated(GameObject g, int particles)
        {
            // The object must already hold an Animator, since GetComponent here does not add one.
            // The event calls Finished half a second into the animation.
            g.GetComponent<Animator>().events.Add(new AnimationEvent { time = 0.5f, functionName = "Finished" });
            // With three particles, they sit at local x 0, 0.2 and 0.4.
            for (int i = 0; i < particles; i++)
                Host.Build.Sprite("Particle" + i, g.transform, "Particle", 0.3f, 0.3f).transform.localPosition = new Vector3(i * 0.2f, 0);
        }

        public static Ship ShipTemplate(int type)
        {
            // Each ship type gets its own bullet template. It is built first so that the ship's
            // bulletPrefab can point at it.
            var bullet = Host.Build.Object<Bullet>("Bullet");
            bullet.GetComponent<SpriteRenderer>().sprite = Host.Build.Placeholder("Bullet", 0.3f, 0.3f);
            // A radius of 0.15 matches the 0.3 by 0.3 placeholder sprite set just above.
            Collider(bullet.gameObject, 0.15f, BULLET);
            Template(bullet);

            var ship = Host.Build.Object<Ship>("Ship" + type);
            Collider(ship.gameObject, 0.5f, SHIP, "Ship");
            ship.bulletPrefab = bullet;
            ship.animationId = type;
            ship.bulletSpawnPoint = Host.Build.Object("Gun", ship.transform).transform;
            // The gun sits 0.7 along local x, outside the ship's 0.5 radius. A bullet of radius
            // 0.15 spawned there spans 0.55 to 0.85.
            ship.bulletSpawnPoint.localPosition = new Vector3(0.7f, 0);
            var sprite = Host.Build.Sprite("Sprite", ship.transform, "Ship" + type);
            sprite.gameObject.AddComponent<ShipAnimator>();
            sprite.gameObject.AddComponent<DynamicShadow>().size = 0.2f;
            return Template(ship);
        }

        public static ShipCorpse CorpseTemplate(int type)
        {
            var corpse = Host.Build.Object<ShipCorpse>("Corpse" + type);
            // This relies on ShipCorpse bringing its own Rigidbody2D.
            corpse.GetComponent<Rigidbody2D>().drag = 1f;
            // Corpses share the FOOD layer and the "Food" tag with the food pieces built in
            // BuildScene.
            Collider(corpse.gameObject, 0.5f, FOOD, "Food");
            corpse.corpseAlpha = 0.5f;
            corpse.appearanceDuration = 1f;
            corpse.animationId = type;
            corpse.disappearCooldown = 3f;
            Host.Build.Sprite("Sprite", corpse.transform, "Corpse" + type).gameObject.AddComponent<ShipCorpseRenderer>();
            return Template(corpse);
        }

        /// <summary>A fleet template: body, collider, the fleet script, and its name label with the place badge.</summary>
        public static T FleetTemplate<T>(int type, Ship ship, ShipCorpse corpse) where T : Fleet
        {
            // For example, FleetTemplate<NPCFleet>(2, ...) is named "NPCFleet2".
            var fleet = Host.Build.Object<T>(typeof(T).Name + type);
            // The fleet's own circle has radius 0, so it only gives the fleet a collider on the
            // FLEET layer.
            Collider(fleet.gameObject, 0f, FLEET);
            fleet.shipPrefab = ship;
            fleet.shipCorpsePrefab = corpse;
            var name = Host.Build.Object<FleetNameText>("Name", fleet.transform);
            // The name label sits 1.5 units above the fleet. The badge is its child, and the place
            // text is the badge's child, so all three move together.
            name.transform.localPosition = new Vector3(0, 1.5f);
            name.gameObject.AddComponent<TextMesh>().characterSize = 0.3f;
            name.gameObject.AddComponent<MeshRenderer>();
            var badge = Host.Build.Sprite("PlaceLabel", name.transform, "PlaceLabel", 0.6f, 0.6f).gameObject.AddComponent<FleetPlaceLabel>();
            var place = Host.Build.Object<TextMesh>("PlaceText", badge.transform);
            place.gameObject.AddComponent<MeshRenderer>();
            return Template(fleet);
        }

        /// <summary>
        /// The path is Application.dataPath/Resources/relativePath. File.ReadAllText throws if the
        /// file is absent, which stops the scene build at that point.
        /// </summary>
        private static TextAsset Data(string relativePath) =>
            new TextAsset(File.ReadAllText(Path.Combine(Application.dataPath, "Resources", relativePath)));

        public static void BuildScene()
        {
            // Layers are named before anything is put on a layer.
            Layers();
            var cam = Host.Build.Camera(9f);
            cam.gameObject.AddComponent<ShakingFollowCamera>().shakingDuration = 0.3f;
            cam.GetComponent<ShakingFollowCamera>().shakingMagnitude = 0.3f;
            var scaler = cam.gameObject.AddComponent<CameraScaler>();
            scaler.unitsSize = 32f;
            scaler.scaleType = CameraScaler.ScaleType.Width;
            // Both viewports are children of the camera, so they follow it as it moves.
            var userViewport = Host.Build.Object<CameraViewport>("UserViewport", cam.transform);
            userViewport.gameObject.layer = USER_VIEWPORT;
            userViewport.GetComponent<BoxCollider2D>().isTrigger = true;
            var npcViewport = Host.Build.Object<CameraViewport>("NPCViewport", cam.transform);
            // Only the NPC viewport is given scaleFactor 3; the user viewport keeps its default.
            npcViewport.scaleFactor = 3f;
            npcViewport.gameObject.layer = NPC_VIEWPORT;
            npcViewport.GetComponent<BoxCollider2D>().isTrigger = true;
            // Both viewports lie on the plane the fleets move in, in front of the camera.
            userViewport.transform.localPosition = npcViewport.transform.localPosition = new Vector3(0, 0, 10);

            // Config, the SDK object, the purchases resolver and the sound player come from Menus,
            // so Home and Location hold the same set.
            Menus.BuildCommon();
            Host.Build.Object<GlobalLight>("GlobalLight").direction = LightDirection.LeftDown;
            Host.Build.Object<Statistics>("Statistics");

            var food = Host.Build.Object<Food>("Food");
            Host.Build.Sprite("Sprite", food.transform, "Food", 0.6f, 0.6f).gameObject.AddComponent<FoodAnimator>();
            Collider(food.gameObject, 0.4f, FOOD, "Food");
            var environment = Host.Build.Object<Game.Environment>("Environment");
            // The FoodSpawner and LeaderBoard fetched here must come with the Environment
            // component, since neither is added.
            environment.GetComponent<FoodSpawner>().foodPrefab = Template(food);
            environment.GetComponent<LeaderBoard>().enabled = false;

            var formations = Host.Build.Object<FormationsManager>("FormationsManager");
            // This builds 101 sets for n = 0 to 100. For n = 7, the set is named "Formations007"
            // and reads "Formations/007X/007xA.txt"; the one argument fills both places in the
            // path.
            formations.sets = Enumerable.Range(0, 101).Select(n =>
            {
                var set = Host.Build.Object<FormationSet>(string.Format("Formations{0:000}", n));
                set.formationAssets = new[] { Data(string.Format("Formations/{0:000}X/{0:000}xA.txt", n)) };
                return Template(set);
            }).ToArray();

            // Passing the method group gives each index as the type, so ships[i].animationId is i
            // and corpses[i] likewise.
            var ships = Enumerable.Range(0, Menus.SHIP_TYPES).Select(ShipTemplate).ToArray();
            var corpses = Enumerable.Range(0, Menus.SHIP_TYPES).Select(CorpseTemplate).ToArray();
            Host.Build.Object<FleetSplitter>("FleetSplitter").corpsesPrefabs = corpses;

            var effects = Host.Build.Object<EffectCache>("EffectCache");
            var foodEffect = Host.Build.Object<FoodDestroyEffect>("FoodDestroyEffect");
            // Each effect gets a Finished event and three particles before it becomes a template.
            Animated(foodEffect.gameObject, 3);
            var corpseEffect = Host.Build.Object<CorpseDestroyEffect>("CorpseDestroyEffect");
            Animated(corpseEffect.gameObject, 3);
            var shipEffect = Host.Build.Object<ShipDestroyEffect>("ShipDestroyEffect");
            Animated(shipEffect.gameObject, 3);
            effects.foodDestroyEffectPrefab = Template(foodEffect);
            effects.corpseDestroyEffectPrefab = Template(corpseEffect);
            effects.shipDestroyEffectPrefab = Template(shipEffect);
            // The chained assignment sets all three pool sizes to 20.
            effects.foodDestroyEffectPoolSize = effects.corpseDestroyEffectPoolSize = effects.shipDestroyEffectPoolSize = 20;

            var background = Host.Build.Sprite("Background", null, "Background").gameObject.AddComponent<Background>();
            // Each edge is named after its own art, sized 2 by 2, and given a static shadow of
            // 0.5.
            SpriteRenderer Edge(string name)
            {
                var edge = Host.Build.Sprite(name, background.transform, name, 2f, 2f);
                edge.gameObject.AddComponent<StaticShadow>().size = 0.5f;
                return edge;
            }
            background.topLeftCorner = Edge("TopLeftCorner");
            background.topRightCorner = Edge("TopRightCorner");
            background.bottomLeftCorner = Edge("BottomLeftCorner");
            background.bottomRightCorner = Edge("BottomRightCorner");
            background.leftEdge = Edge("LeftEdge");
            // The left and right edges turn 90 degrees in opposite directions; the corners, top
            // and bottom keep their rotation.
            background.leftEdge.transform.localRotation = Quaternion.Euler(0, 0, 90);
            background.topEdge = Edge("TopEdge");
            background.rightEdge = Edge("RightEdge");
            background.rightEdge.transform.localRotation = Quaternion.Euler(0, 0, -90);
            background.bottomEdge = Edge("BottomEdge");

            var diagnostics = Host.Build.Object<FPSDisplay>("Diagnostics");
            diagnostics.gameObject.AddComponent<TimeDisplay>();

            var hud = Menus.Canvas("HUD");
            // HUD positions are pixels on the 1280 by 720 canvas. The stick's 200 by 200 area is
            // centred at 200, 200, near the bottom left.
            var stick = Host.Build.Ui("Stick", hud, 200, 200, 200, 200);
            stick.AddComponent<Image>();
            Host.Build.Image("StickCenter", stick.transform, 200, 200, 80, 80);
            var stickScript = stick.AddComponent<Stick>();
            // The fire button sits at 1100, 150 and the split button above it at 1100, 330.
            var fire = Host.Build.Image("FireButton", hud, 1100, 150, 160, 160).gameObject.AddComponent<FireButton>();
            // The fire button receives both press and release, while the split button below
            // receives only the press.
            Host.Build.Trigger(fire.gameObject, EventTriggerType.PointerDown, fire.ButtonDown);
            Host.Build.Trigger(fire.gameObject, EventTriggerType.PointerUp, fire.ButtonUp);
            var split = Host.Build.Image("SplitButton", hud, 1100, 330, 120, 120).gameObject.AddComponent<SplitButton>();
            Host.Build.Trigger(split.gameObject, EventTriggerType.PointerDown, split.ButtonDown);
            var danger = Host.Build.Ui<DangerZone>("DangerZone", hud, 640, 500);
            danger.cooldownControl = Host.Build.Text("DangerCooldown", danger.transform);
            var destroyed = Host.Build.Ui<DestroyMessage>("DestroyMessage", hud, 640, 600);
            destroyed.appearanceDuration = 2f;
            var gameOver = Host.Build.Ui<GameOverWidget>("GameOverWidget", hud);
            gameOver.scores = Host.Build.Text("GameOverScores", gameOver.transform);
            // Both game-over buttons are created at the default screen centre.
            Host.Build.Button("RespawnButton", gameOver.transform, gameOver.OnRespawnButtonClick);
            Host.Build.Button("HomeButton", gameOver.transform, gameOver.OnHomeButtonClick);

            var spawner = Host.Build.Object<UserFleetSpawner>("UserFleetSpawner");
            spawner.stick = stickScript;
            // The user fleet for type i is built from ships[i] and corpses[i], the same pairing
            // Simulation uses for NPC fleets.
            spawner.userFleetsPrefabs = Enumerable.Range(0, Menus.SHIP_TYPES).Select(i => FleetTemplate<UserFleet>(i, ships[i], corpses[i])).ToArray();

            // Simulation comes last because it needs the ship and corpse arrays and the NPC
            // viewport built above.
            Simulation(ships, corpses, npcViewport);
        }

        /// <summary>The computer fleets: the simulator with its tree, fleet templates and names, the spawner and the tree source.</summary>
        public static void Simulation(Ship[] ships, ShipCorpse[] corpses, CameraViewport npcViewport)
        {
            var simulator = Host.Build.Object<Simulator>("Simulator");
            simulator.npcFleetPrefabs = Enumerable.Range(0, Menus.SHIP_TYPES).Select(i => FleetTemplate<NPCFleet>(i, ships[i], corpses[i])).ToArray();
            simulator.namesAsset = Data("Names.txt");
            // The three events live on the simulator object. Their probabilities of 60, 10 and 30
            // add up to 100.
            var events = new RandomEvent[] { simulator.gameObject.AddComponent<AddPointsToFleetsEvent>(), simulator.gameObject.AddComponent<KillLeaderFleetEvent>(), simulator.gameObject.AddComponent<KillRandomFleetEvent>() };
            events[0].probability = 60f;
            events[1].probability = 10f;
            events[2].probability = 30f;
            // 1 << NPC_VIEWPORT is 1 << 13 = 8192, a mask holding only the NPCViewport layer.
            simulator.GetComponent<BehaviorTree>().rootTask = Trees.Simulation(events, 1 << NPC_VIEWPORT);

            var spawner = Host.Build.Object<NPCFleetSpawner>("NPCFleetSpawner");
            // The spawner shares the same ship templates and the NPC viewport built in BuildScene.
            spawner.shipsPrefabs = ships;
            spawner.npcViewport = npcViewport;
            var source = Host.Build.Object<NPCFleetBehaviorSource>("NPCFleetBehaviorSource");
            source.noviceTreePrefab = Trees.Npc("NoviceBehavior", Trees.Novice);
            source.normalTreePrefab = Trees.Npc("NormalBehavior", Trees.Normal);
            source.advancedTreePrefab = Trees.Npc("AdvancedBehavior", Trees.Advanced);
        }
    }
}

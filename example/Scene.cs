/*
 * Builds the whole starting scene in one call to Load. It makes a Player object with a camera two
 * levels down, a LevelManager tree of track splines, the UI tree, the Resources table of prefabs,
 * materials and clips, and last a Main object. The static player and ui fields hold the two roots
 * that other code can reach. LoadUI has to run after ui is assigned, because every UI call finds
 * its parent by a path under ui, so each parent must exist before its children. Main is created
 * only after the scene and the Resources table are filled.
 */
using System;
using System.Linq;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;
using FluffyUnderware.Curvy.Generator.Modules;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The game's scene, built in code in place of Unity's scene file: the player, the tracks, the UI
    /// tree that UIManager reads and the start, with blank placeholder assets in Resources.
    /// </summary>
    public static class Scene
    {
        public static GameObject player;
        public static Transform ui;

        public static void Load()
        {
            player = new GameObject("Player", typeof(PlayerController), typeof(SplineController), typeof(PlayerTrigger), typeof(BoxCollider));
            // The camera sits at Player/CamereRoot/Main Camera and is tagged MainCamera, which is
            // how Camera.main finds it.
            Child(Child(player.transform, "CamereRoot").transform, "Main Camera", typeof(Camera), typeof(Skybox)).tag = "MainCamera";

            // 6 bands of 15 levels, each with 3 tracks.
            GameObject levels = new GameObject("LevelManager") { tag = "LevelManager" };
            for (int band = 0; band < 6; band++)
            {
                // Bands are named Band0 to Band5 and tracks Track0 to Track2. Each track holds a
                // Curvy Spline child carrying the road mesh builder and its renderer.
                Transform bandTransform = Child(levels.transform, "Band" + band).transform;
                for (int track = 0; track < 3; track++)
                {
                    GameObject spline = Child(Child(bandTransform, "Track" + track).transform, "Curvy Spline", typeof(CurvySpline), typeof(BuildVolumeMesh), typeof(MeshRenderer));
                    // Track lengths grow by 500 per track index: Track0 is 5000, Track1 5500 and
                    // Track2 6000, the same in every band.
                    spline.GetComponent<CurvySpline>().Length = 5000 + 500 * track;
                }
            }

            LoadUI();
            LoadResources();
            new GameObject("Main", typeof(Main));
        }

        private static void LoadUI()
        {
            // This must be assigned first: UI() parents every node under ui, so a UI call made
            // before this line would have no root.
            ui = new GameObject("UIManager", typeof(RectTransform)) { tag = "UIManager" }.transform;
            UI("blackImage", typeof(Image));
            // The Animator's "animation" trigger plays these two events, at 0.5 s and 1 s. They go
            // out by SendMessage to this GameObject, which also holds the UIManager.
            UI("CurrLevel", typeof(Text), typeof(Animator), typeof(UIManager)).GetComponent<Animator>().clips["animation"] = new[]
            {
                new AnimationEvent { time = 0.5f, functionName = "LevelTextChange" },
                new AnimationEvent { time = 1f, functionName = "LevelChangeComplete" }
            };
            UI("NewDistanceText", typeof(Text));
            // The slash makes this a child of NewDistanceText, so that text has to be created
            // first.
            UI("NewDistanceText/multiple", typeof(Text)).GetComponent<Text>().text = "x1.5";
            // MaxSpeed and Unstoppable get only a RectTransform. They group the images the loop
            // below adds: Speed1 to Speed3 and Image1 to Image3.
            UI("MaxSpeed");
            UI("Unstoppable");
            for (int i = 1; i <= 3; i++)
            {
                UI("MaxSpeed/Speed" + i, typeof(Image));
                UI("Unstoppable/Image" + i, typeof(Image));
            }

            UI("StartPanel");
            UI("StartPanel/BestDistanceText", typeof(Text));
            UI("StartPanel/LogoText", typeof(Text));
            UI("StartPanel/LogoText1", typeof(Text));
            UI("StartPanel/StartBtn", typeof(Image), typeof(Button));
            UI("StartPanel/moregames", typeof(Image), typeof(Button));
            UI("StartPanel/moregames/txt", typeof(Text));
            UI("StartPanel/LevelBtn", typeof(Image), typeof(Button));
            UI("StartPanel/SetBtn", typeof(Image), typeof(Button));

            UI("GamePanel");
            UI("GamePanel/PauseBtn", typeof(Image), typeof(Button));
            UI("GamePanel/LevelSlider", typeof(Slider));
            UI("GamePanel/LeftBtn", typeof(Image), typeof(OnLeftBtn));
            UI("GamePanel/RightBtn", typeof(Image), typeof(OnRightBtn));

            // SetPanel alone starts at scale zero as well as inactive.
            UI("SetPanel").transform.localScale = Vector3.zero;
            // The sensitivity slider ranges from 0.5 to 2.
            Slider sensivity = UI("SetPanel/Slider", typeof(Slider)).GetComponent<Slider>();
            sensivity.minValue = 0.5f;
            sensivity.maxValue = 2f;
            UI("SetPanel/Gravity", typeof(Image), typeof(Button));
            UI("SetPanel/Touch", typeof(Image), typeof(Button));
            UI("SetPanel/Music", typeof(Toggle));
            UI("SetPanel/Sound", typeof(Toggle));
            UI("SetPanel/okBtn", typeof(Image), typeof(Button));

            UI("FirstUsePanel");
            UI("FirstUsePanel/Gravity", typeof(Image), typeof(Button));
            UI("FirstUsePanel/Touch", typeof(Image), typeof(Button));

            UI("PausePanel");
            UI("PausePanel/paused", typeof(Image));
            UI("PausePanel/back", typeof(Text), typeof(Button));
            UI("PausePanel/continue", typeof(Text), typeof(Button));

            UI("AdsPanel");
            UI("AdsPanel/ads", typeof(Image), typeof(Button));
            UI("AdsPanel/backBtn", typeof(Text), typeof(Button));

            UI("LevelPanel");
            // Only the minimum of the level slider is set here, to 1.
            UI("LevelPanel/LevelSlider", typeof(Slider)).GetComponent<Slider>().minValue = 1;
            UI("LevelPanel/LevelSlider/Background", typeof(Image));
            UI("LevelPanel/LevelSlider/maxLevel", typeof(Text));
            UI("LevelPanel/okBtn", typeof(Image), typeof(Button));
            UI("LevelPanel/CurrLevel", typeof(Text));

            // Every panel named in Panels starts inactive. A name with no matching child of ui
            // would make Find return null and this loop throw.
            foreach (string panel in Panels)
            {
                ui.Find(panel).gameObject.SetActive(false);
            }
            // These three start fully transparent: the alpha of every Graphic under each of them
            // is set to 0.
            foreach (string hidden in new[] { "MaxSpeed", "Unstoppable", "NewDistanceText/multiple" })
            {
                foreach (Graphic graphic in ui.Find(hidden).GetComponentsInChildren<Graphic>())
                {
                    graphic.color.a = 0;
                }
            }
        }

        /// <summary>
        /// The top-level panel names, matched by LoadUI against direct children of ui.
        /// </summary>
        public static readonly string[] Panels = { "StartPanel", "GamePanel", "SetPanel", "FirstUsePanel", "PausePanel", "AdsPanel", "LevelPanel" };

        private static void LoadResources()
        {
            // Makes 18 obstacle prefabs in three groups of six. modelType = (i - 1) / 6 + 1, so
            // Obstacle1 to Obstacle6 get 1, Obstacle7 to Obstacle12 get 2, and Obstacle13 to
            // Obstacle18 get 3 (for i = 7, 6 / 6 + 1 = 2).
            for (int i = 1; i <= 18; i++)
            {
                GameObject obstacle = new GameObject("Obstacle" + i, typeof(Obstacle), typeof(SplineController));
                obstacle.GetComponent<Obstacle>().modelType = (i - 1) / 6 + 1;
                // The collider, renderer and Obstacle tag sit on the Root child, not on the
                // obstacle object that follows the spline.
                Child(obstacle.transform, "Root", typeof(MeshRenderer), typeof(BoxCollider)).tag = "Obstacle";
                // Adding to Resources takes the GameObject out of the scene, so it serves only as
                // a prefab.
                Resources.Add("Obstacles/Obstacle" + i, obstacle);
            }
            // The door is tagged Over and carries its collider on its own object, unlike the
            // obstacles.
            Resources.Add("Obstacles/door", new GameObject("door", typeof(SplineController), typeof(MeshRenderer), typeof(BoxCollider)) { tag = "Over" });

            // Each of the three themes i gets the type materials i_1 to i_3 plus its own skybox,
            // road and door material, 18 materials in all.
            for (int i = 1; i <= 3; i++)
            {
                for (int j = 1; j <= 3; j++)
                {
                    Asset("Materials/type" + i + "_" + j, new Material());
                }
                Asset("Materials/skybox" + i, new Material());
                Asset("Materials/road" + i, new Material());
                Asset("Materials/door" + i, new Material());
            }
            foreach ((string clip, float length) in new[] { ("click", 0.2f), ("Speed_Up", 1f), ("collisionObs", 0.5f), ("unstoppable", 1f),
                ("bgm", 120f), ("levelSelect", 0.2f), ("passDoor", 1f), ("levelChange", 1f) })
            {
                // Asset names each clip after its path, so Music/bgm becomes bgm, and each clip
                // keeps the given length. bgm is the long one at 120.
                Asset("Music/" + clip, new AudioClip { length = length });
            }

            // For RoadManager, the endless road.
            foreach (string path in new[] { "SpeedUp", "Obstacle/Obstacle2", "Obstacle/Obstacle3", "Obstacle/Obstacle4" })
            {
                // The object's name is the text after the first slash. IndexOf gives -1 for
                // SpeedUp, so Substring(0) keeps it whole, while Obstacle/Obstacle2 becomes
                // Obstacle2. The Resources path keeps the full string.
                GameObject roadObject = new GameObject(path.Substring(path.IndexOf('/') + 1), typeof(RoadObject), typeof(SplineController));
                Child(roadObject.transform, "Root", typeof(MeshRenderer));
                Resources.Add(path, roadObject);
            }
            GameObject refreshTrigger = new GameObject("RefreshTrigger", typeof(SplineController));
            // The RefreshTrigger script, collider and tag are on the trigger child, beneath an
            // outer object that follows the spline.
            Child(refreshTrigger.transform, "trigger", typeof(RefreshTrigger), typeof(BoxCollider)).tag = "RefreshTrigger";
            Resources.Add("RefreshTrigger", refreshTrigger);
        }

        /// <summary>
        /// Returns the new child so that calls can nest, as in the camera line of Load.
        /// </summary>
        private static GameObject Child(Transform parent, string name, params Type[] components)
        {
            GameObject child = new GameObject(name, components);
            child.transform.SetParent(parent);
            return child;
        }

        /// <summary>
        /// Splits at the last slash: "LevelPanel/LevelSlider/maxLevel" gets parent
        /// ui.Find("LevelPanel/LevelSlider") and name maxLevel, while a path with no slash hangs
        /// directly under ui. RectTransform is put first in the component list so that every UI
        /// node has one.
        /// </summary>
        private static GameObject UI(string path, params Type[] components)
        {
            int slash = path.LastIndexOf('/');
            return Child(slash < 0 ? ui : ui.Find(path.Substring(0, slash)), path.Substring(slash + 1), components.Prepend(typeof(RectTransform)).ToArray());
        }

        /// <summary>
        /// Names the asset after the last path segment, so Materials/type2_3 becomes type2_3, then
        /// stores it under the full path.
        /// </summary>
        private static void Asset(string path, UnityEngine.Object asset)
        {
            asset.name = path.Substring(path.LastIndexOf('/') + 1);
            Resources.Add(path, asset);
        }
    }
}

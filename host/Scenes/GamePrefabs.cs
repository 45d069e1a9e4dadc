using System;
using StandIn;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The prefabs of the race, blank art: the racer, the tutorial's overlay and its trigger, the track chunks
    /// (ground, the marks racers and the camera meet, stars and prop boxes; the magnet, the belts, a spring
    /// and a monster on the first two), the skill objects Character.ReleaseSkill
    /// loads from Skill/, and the pooled projectiles and effects. Each carries the components and children its
    /// scripts look up; the engine's filler makes the rest.
    /// </summary>
    public static class GamePrefabs
    {
        /// <summary>Top of the ground, in a chunk's own coordinates.</summary>
        const float GroundTop = -2f;
        /// <summary>Height of a racer's centre above the ground.</summary>
        const float RacerHeight = 0.7f;

        const int HintLayer = 9;
        const int GroundLayer = 14;

        public static void Register()
        {
            if (Engine.Prefabs.ContainsKey("NoviceTutorial/NoviceTutorial")) return;
            Engine.RegisterPrefab("NoviceTutorial/NoviceTutorial", Make("NoviceTutorial", Tutorial));
            Engine.RegisterPrefab("NoviceTutorial/NoviceTutorial_Collider", Make("NoviceTutorial_Collider", go =>
            {
                go.AddComponent<BoxCollider>().isTrigger = true;
                go.GetComponent<BoxCollider>().size = new Vector3(0.8f, 1.5f, 0.8f);
                go.AddComponent<NovicePractise>();
            }));

            Engine.RegisterPrefab("GameMap/Guide/Start", Chunk("Start", 20f, StartArea));
            Engine.RegisterPrefab("GameMap/Guide/Chunk_Guide1", Chunk("Chunk_Guide1", 115f, GuideLessons));
            Engine.RegisterPrefab("GameMap/Guide/Finish", Chunk("Finish", 30f, FinishLine));
            foreach (string theme in new[] { "FlatLand", "Forest" })
            {
                Engine.RegisterPrefab("GameMap/" + theme + "/Start", Chunk("Start", 20f, StartArea));
                for (int i = 1; i <= 4; i++)
                {
                    int variant = i;
                    Engine.RegisterPrefab("GameMap/" + theme + "/Chunk_" + i, Chunk("Chunk_" + i, 100f, go => Field(go, variant)));
                }
                Engine.RegisterPrefab("GameMap/" + theme + "/Finish", Chunk("Finish", 30f, FinishLine));
            }

            RegisterSkills();
            RegisterPooled();
            RegisterMounts();
        }

        // ---- racer and HUD pieces ---------------------------------------------------------------------------

        /// <summary>A racer: the controller, the race scripts, the LWF layers under People, the name tag and the head.</summary>
        public static CharacterAttribute Racer()
        {
            GameObject racer = Make("Player", go =>
            {
                go.tag = "character";
                CharacterController controller = go.AddComponent<CharacterController>();
                controller.radius = 0.35f;
                controller.height = 2f * RacerHeight;
                go.AddComponent<Character>().characterController = controller;
                go.AddComponent<CharacterAttribute>();
                go.AddComponent<CharacterSpriteAnimationHelperLWF>();
                go.AddComponent<CharacterAnimation>();
                go.AddComponent<PlayerEntity>();
                GameObject people = Child(go, "People");
                Child(people, "DisplayName").AddComponent<TextMesh>().transform.localPosition = new Vector3(0f, 1.2f, 0f);
                Child(people, "BodyAnimatedLWFSprite").AddComponent<LWFPlayerAnimatedSprite>();
                Child(people, "HeadAnimatedLWFSprite").AddComponent<LWFPlayerAnimatedSprite>();
                Child(people, "FaceAnimatedLWFSprite").AddComponent<LWFPlayerAnimatedSprite>();
                GameObject head = Child(people, "Head");
                head.transform.localPosition = new Vector3(0f, RacerHeight, 0f);
                BoxCollider headBox = head.AddComponent<BoxCollider>();
                headBox.isTrigger = true;
                headBox.size = new Vector3(0.4f, 0.1f, 0.4f);
                head.AddComponent<CharacterHead>();
            });
            return racer.GetComponent<CharacterAttribute>();
        }

        /// <summary>The race's managers (countdown and events, the racers' registry, the main player's record) on a
        /// stretch of ground, as the developer test scene instantiates them.</summary>
        public static GameObject RaceRoom()
        {
            return Make("Other", go =>
            {
                GameObject manager = Child(go, "GameManager");
                manager.AddComponent<GameManager>().timeFont = Child(manager, "timeFont").AddComponent<LWFPlayerAnimatedSprite>();
                Child(go, "Racers").AddComponent<CharacterMessage>().gameObject.AddComponent<CharacterAttributeOfMainPlayer>();
                Ground(go, "Ground", -10f, 200f, GroundTop);
            });
        }

        /// <summary>One kill notice: the two heads, their names, the kill banner, the flag and the two lights.</summary>
        public static UICharacterKillInfo KillInfo()
        {
            return Make("CharacterKillInfo", go =>
            {
                Child(Child(go, "KillerSprite"), "BG").AddComponent<tk2dSprite>();
                go.transform.FindChild("KillerSprite").gameObject.AddComponent<tk2dSprite>();
                Child(go, "DeatherSprite").AddComponent<tk2dSprite>();
                Child(go, "KillerNameText").AddComponent<TextMesh>();
                Child(go, "DeatherNameText").AddComponent<TextMesh>();
                Child(go, "KillSprite").AddComponent<tk2dSprite>();
                Child(go, "PlayerArrow").AddComponent<tk2dSprite>();
                Child(go, "LightClip_0").AddComponent<tk2dClippedSprite>();
                Child(go, "LightClip_1").AddComponent<tk2dClippedSprite>();
                go.AddComponent<UICharacterKillInfo>();
            }).GetComponent<UICharacterKillInfo>();
        }

        public static CountDownEffect CountDown()
        {
            return Make("CountDown", go => go.AddComponent<CountDownEffect>()).GetComponent<CountDownEffect>();
        }

        public static ParticleSystem Particle(string name)
        {
            return Make(name, go => go.AddComponent<ParticleSystem>()).GetComponent<ParticleSystem>();
        }

        /// <summary>The tutorial's overlay: the dimming board, the two speakers with their bubbles, the finger, the
        /// highlight, the comment banner and the skip button.</summary>
        static void Tutorial(GameObject go)
        {
            go.AddComponent<tk2dSprite>();
            go.AddComponent<BoxCollider>().isTrigger = true;
            foreach (string speaker in new[] { "player", "guider" })
            {
                GameObject who = Child(go, speaker);
                who.AddComponent<tk2dSprite>();
                GameObject bubble = Child(who, "sprite");
                Child(bubble, "sprite").AddComponent<tk2dSprite>();
                Child(bubble, "word").AddComponent<TextMesh>();
                Child(Child(who, "bg"), "name").AddComponent<tk2dSprite>();
            }
            Child(go, "finger").AddComponent<tk2dSprite>();
            Child(go, "lucencyMask").AddComponent<tk2dSprite>();
            GameObject barrage = Child(go, "barrage");
            barrage.transform.localPosition = new Vector3(8f, 2f, -8f);
            Child(barrage, "wordText").AddComponent<TextMesh>();
            Child(barrage, "word").AddComponent<tk2dSprite>();
            GameObject skip = Child(Child(go, "Anchor (UpperRight)"), "skipBtn");
            skip.AddComponent<tk2dUIItem>();
            skip.AddComponent<BoxCollider>().isTrigger = true;
        }

        // ---- track ------------------------------------------------------------------------------------------

        /// <summary>A chunk of the given length: its ground, its end mark CameraZoom/EndFlag where the next one is
        /// placed, and what fill puts on it.</summary>
        static GameObject Chunk(string name, float length, Action<GameObject> fill)
        {
            return Make(name, go =>
            {
                Ground(go, "Ground", 0f, length, GroundTop);
                Child(Child(go, "CameraZoom"), "EndFlag").transform.localPosition = new Vector3(length, 0f, 0f);
                fill(go);
            });
        }

        static void StartArea(GameObject go)
        {
            // The start chunk reaches back behind the start line, under the racers' spare seats.
            Ground(go, "Back", -25f, 0f, GroundTop);
            Mark(go, "Start", "Start", 2f, 0);
        }

        static void FinishLine(GameObject go)
        {
            Mark(go, "Finish", "Finish", 4f, 0);
            Mark(go, "FinishJump", "FinishJump", 8f, 0);
        }

        /// <summary>
        /// The tutorial's course, one lesson after another: jump the block (and jump again), eat the box that
        /// gives the skateboard and use it, jump the mine, see a rival's boomerang, eat the box that gives the
        /// big skill and use it, see the rivals' pets, fill the pet star and ride.
        /// </summary>
        static void GuideLessons(GameObject go)
        {
            Hint(go, "Jump", "AIJump_0", 2f);
            Ground(go, "Block", 3.5f, 4.5f, GroundTop + 1f);
            Hint(go, "Prop", "AIJump_0", 10f);
            Box(go, "prop_guide", 14f);
            Hint(go, "Mine", "AIJump_0", 28f);
            Hint(go, "Skill", "AIJump_0", 42f);
            Box(go, "prop_guide_1", 70f);
            Hint(go, "Say", "AIJump_0", 84f);
            Hint(go, "Mount", "AIJump_0", 86f);
            for (int i = 0; i < 45; i++) Star(go, 88f + 0.4f * i, RacerHeight);
        }

        /// <summary>A practice or race chunk: open ground with rows and arcs of stars, prop boxes and a ledge
        /// above the road to jump onto.</summary>
        static void Field(GameObject go, int variant)
        {
            for (int row = 0; row < 3; row++)
            {
                float start = 10f + 30f * row + 3f * variant;
                for (int i = 0; i < 8; i++) Star(go, start + 0.6f * i, RacerHeight + (row == 1 ? 1.5f * Mathf.Sin(i / 7f * Mathf.PI) : 0f));
            }
            Box(go, "PropBox_1", 25f + variant);
            Box(go, "PropBox_2", 70f - variant);
            Ground(go, "Ledge", 45f, 55f, GroundTop + 2.5f, 0.5f);
            for (int i = 0; i < 6; i++) Star(go, 47f + 1f * i, 2.5f + RacerHeight);
            if (variant == 1) Pickups(go);
            if (variant == 2) Hazards(go);
        }

        /// <summary>The magnet with stars high above the road that only it brings down, then a belt that speeds
        /// the runner up and one that slows it.</summary>
        static void Pickups(GameObject go)
        {
            GameObject cube = Child(go, "PropMagneticCube");
            cube.transform.localPosition = new Vector3(4f, GroundTop + RacerHeight, 0f);
            cube.AddComponent<tk2dSprite>();
            BoxCollider cubeBox = cube.AddComponent<BoxCollider>();
            cubeBox.isTrigger = true;
            cubeBox.size = new Vector3(0.6f, 0.6f, 4f);
            cube.AddComponent<PropMagneticCube>().propMagneticPre = Make("PropMagnetic", magnet =>
            {
                BoxCollider reach = magnet.AddComponent<BoxCollider>();
                reach.isTrigger = true;
                reach.size = new Vector3(8f, 12f, 4f);
                magnet.AddComponent<PropMagnetic>();
            }).GetComponent<PropMagnetic>();
            for (int i = 0; i < 5; i++) Star(go, 8f + 0.8f * i, 4.5f);
            Belt<AccelerationBelt>(go, "AccelerationBelt", 58f, 64f);
            Belt<DecelerationBelt>(go, "DecelerationBelt", 80f, 86f);
        }

        /// <summary>A belt on the road: its trigger over the ground and its row of signs.</summary>
        static void Belt<T>(GameObject parent, string name, float from, float to) where T : Component
        {
            GameObject belt = Child(parent, name);
            belt.transform.localPosition = new Vector3((from + to) / 2f, GroundTop + 0.5f, 0f);
            BoxCollider box = belt.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(to - from, 1f, 4f);
            tk2dSprite[] signs = new tk2dSprite[4];
            for (int i = 0; i < signs.Length; i++) signs[i] = Child(belt, "Sign_" + i).AddComponent<tk2dSprite>();
            Component script = belt.AddComponent<T>();
            AccelerationBelt up = script as AccelerationBelt;
            if (up != null) up.accelerationSgin = signs;
            DecelerationBelt down = script as DecelerationBelt;
            if (down != null) down.decelerationSign = signs;
        }

        /// <summary>A spring pad to jump onto, and a monster on the road.</summary>
        static void Hazards(GameObject go)
        {
            GameObject spring = Child(go, "MapForestSpring");
            spring.transform.localPosition = new Vector3(6f, GroundTop + 0.2f, 0f);
            spring.AddComponent<tk2dSprite>();
            spring.AddComponent<Animation>();
            BoxCollider pad = spring.AddComponent<BoxCollider>();
            pad.isTrigger = true;
            pad.size = new Vector3(1.5f, 0.4f, 4f);
            spring.AddComponent<MapForestSpring>();

            GameObject monster = Child(go, "Monster");
            monster.transform.localPosition = new Vector3(40f, GroundTop + 0.4f, 0f);
            monster.AddComponent<tk2dSprite>();
            BoxCollider body = monster.AddComponent<BoxCollider>();
            body.isTrigger = true;
            body.size = new Vector3(0.8f, 0.8f, 4f);
            monster.AddComponent<Monster>();
        }

        static void Ground(GameObject parent, string name, float from, float to, float top, float thickness = 2f)
        {
            GameObject ground = Child(parent, name);
            ground.tag = "earth";
            ground.layer = GroundLayer;
            ground.transform.localPosition = new Vector3((from + to) / 2f, top - thickness / 2f, 0f);
            ground.AddComponent<BoxCollider>().size = new Vector3(to - from, thickness, 4f);
        }

        /// <summary>A trigger across the road that racers or the camera meet.</summary>
        static GameObject Mark(GameObject parent, string name, string tag, float x, int layer)
        {
            GameObject mark = Child(parent, name);
            mark.tag = tag;
            mark.layer = layer;
            mark.transform.localPosition = new Vector3(x, 0f, 0f);
            BoxCollider box = mark.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(0.5f, 12f, 4f);
            return mark;
        }

        /// <summary>A hint on the layer the rivals' look-ahead sees; the tutorial reads its name.</summary>
        static void Hint(GameObject parent, string name, string tag, float x)
        {
            Mark(parent, name, tag, x, HintLayer);
        }

        static void Star(GameObject parent, float x, float height)
        {
            GameObject star = Child(parent, "Star");
            star.tag = "star";
            star.transform.localPosition = new Vector3(x, GroundTop + height, 0f);
            star.AddComponent<tk2dSprite>();
            BoxCollider box = star.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(0.4f, 0.4f, 4f);
        }

        /// <summary>A prop box: two turning frames and the skill icon that cycles inside them.</summary>
        static void Box(GameObject parent, string name, float x)
        {
            GameObject box = Child(parent, name);
            box.tag = "propBox";
            box.transform.localPosition = new Vector3(x, GroundTop + RacerHeight, 0f);
            PropRandomSkill random = box.AddComponent<PropRandomSkill>();
            random.BoxSprite = Child(box, "BoxSprite").AddComponent<tk2dSprite>();
            random.BoxSprite2 = Child(box, "BoxSprite2").AddComponent<tk2dSprite>();
            random.PropSprite = Child(box, "PropSprite").AddComponent<tk2dSprite>();
            BoxCollider collider = box.AddComponent<BoxCollider>();
            collider.isTrigger = true;
            collider.size = new Vector3(0.6f, 0.6f, 4f);
        }

        // ---- skills and pooled objects ------------------------------------------------------------------------

        /// <summary>The skill objects Character.ReleaseSkill loads from Skill/SkillName, each with its script.</summary>
        static void RegisterSkills()
        {
            Skill("Skill/MasterBall", typeof(MasterBalls));
            Skill("Skill/Electrode", typeof(Electrodes));
            Skill("Skill/Skateboard", typeof(Skateboard));
            Skill("Skill/Chainsaw", typeof(Chainsaw));
            Skill("Skill/Leafattack", typeof(Leafattacks));
            Skill("Skill/Shuriken", typeof(Shurikens));
            Skill("Skill/Decemagic", typeof(Decemagics));
            Skill("Skill/Burstmagic", typeof(Burstmagic));
            Skill("Skill/Silentmagic", typeof(Silentmagic));
            Skill("Skill/Doublemagic", typeof(Doublemagic), go =>
            {
                // The shield's three pips.
                Transform[] pips = new Transform[3];
                for (int i = 0; i < pips.Length; i++) pips[i] = Child(go, "Shield_" + i).transform;
                go.GetComponent<Doublemagic>().shieldNums = pips;
            });
            Skill("Skill/Messfiled", typeof(Messfileds));
            Skill("Skill/Doublegear", typeof(Doublegears));
            Skill("Skill/Machinehook", typeof(ScalingCudgel), go =>
            {
                // The club is a sliced sprite that grows and shrinks; its flash plays on "tx".
                go.AddComponent<tk2dSlicedSprite>().dimensions = new Vector2(20f, 120f);
                Child(go, "tx").AddComponent<tk2dSpriteAnimator>();
            });
            Skill("Skill/Voltrush", typeof(Electric));
            Skill("Skill/GloveRice", typeof(NPCPepper));
            Skill("Skill/Wool", typeof(Wools));
            Skill("Skill/Charge", typeof(NPCCharge));
            Skill("Skill/Boomerang", typeof(Boomerang));
        }

        /// <summary>What the race spawns from the "prefabs" pool and loads by path: projectiles and traps with their
        /// scripts, and the effects.</summary>
        static void RegisterPooled()
        {
            Skill("Prefab/MasterBall", typeof(MasterBall));
            Trap("Prefab/Electrode", typeof(Electrode));
            Skill("Prefab/Leafattack", typeof(Leafattack));
            Effect("Prefab/LeafEffect", typeof(Leafeffect));
            Skill("Prefab/Shuriken", typeof(Shuriken));
            Effect("Prefab/ShurikenShadow", typeof(ShurikenShadow));
            Effect("Prefab/DoublegearShadow", typeof(ShurikenShadow));
            Effect("Prefab/BoomerangShadow", typeof(ShurikenShadow));
            Effect("Prefab/BoomerangFeShadow", typeof(ShurikenShadow));
            Drop("Prefab/Decemagic", typeof(Decemagic), false);
            Effect("Prefab/SilentmagicEffect", typeof(SilentmagicEffect));
            Effect("Prefab/DoublemagicRole", typeof(DoublemagicEffect));
            Skill("Prefab/Arrow", typeof(Arrow));
            Drop("Prefab/Messfiled", typeof(Messfiled), true);
            Skill("Prefab/Doublegear", typeof(Doublegear));
            Skill("Prefab/MachinegunBullet", typeof(Bullet));
            Skill("Prefab/Bullet", typeof(Bullet));
            Effect("Prefab/MasterBallEffect", typeof(MasterBallEffect));
            Effect("Prefab/ElectrodeEffect", typeof(ElectrodeEffect));
            Effect("Prefab/ArrowEffect", typeof(ArrowEffect));
            Trap("Prefab/Mine", typeof(Mine));
            Trap("Prefab/Wool", typeof(Wool));
            Trap("Prefab/NPCWool", typeof(Wool));
            Skill("Prefab/Brick", typeof(Brick));
            Trap("Prefab/Fist", typeof(Fist), "fist");
            Effect("PropBoxParticle", typeof(PropBoxParticle));
            Effect("PropStarParticle", typeof(PropStarParticle));
            Effect("Effect/Reborn", typeof(Reborn));
        }

        /// <summary>A skill object: its script on a body that moves only as the script says, with a trigger box,
        /// a sprite, its animator and particles; build adds what the script looks up besides.</summary>
        static void Skill(string path, Type script, Action<GameObject> build = null)
        {
            Engine.RegisterPrefab(path, Make(Name(path), go =>
            {
                Rigidbody body = go.AddComponent<Rigidbody>();
                body.useGravity = false;
                BoxCollider box = go.AddComponent<BoxCollider>();
                box.isTrigger = true;
                box.size = new Vector3(0.5f, 0.5f, 4f);
                go.AddComponent<tk2dSprite>();
                go.AddComponent<tk2dSpriteAnimator>();
                go.AddComponent<ParticleSystem>();
                go.AddComponent(script);
                if (build != null) build(go);
            }));
        }

        /// <summary>A drop that falls as a solid body and settles on the ground (the script turns it into a trap);
        /// with armed, a trigger child that stays on is what racers meet.</summary>
        static void Drop(string path, Type script, bool armed)
        {
            Engine.RegisterPrefab(path, Make(Name(path), go =>
            {
                go.AddComponent<Rigidbody>();
                go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 4f);
                go.AddComponent<tk2dSprite>();
                go.AddComponent<tk2dSpriteAnimator>();
                if (armed)
                {
                    BoxCollider trigger = Child(go, "Collider").AddComponent<BoxCollider>();
                    trigger.isTrigger = true;
                    trigger.size = new Vector3(0.8f, 0.7f, 4f);
                }
                go.AddComponent(script);
            }));
        }

        /// <summary>A trap that falls as a solid body until it lands on the ground, then arms its Collider child.</summary>
        static void Trap(string path, Type script, params string[] children)
        {
            Engine.RegisterPrefab(path, Make(Name(path), go =>
            {
                go.AddComponent<Rigidbody>();
                go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 4f);
                go.AddComponent<tk2dSprite>();
                go.AddComponent<tk2dSpriteAnimator>();
                GameObject armed = Child(go, "Collider");
                BoxCollider trigger = armed.AddComponent<BoxCollider>();
                trigger.isTrigger = true;
                trigger.size = new Vector3(0.5f, 0.7f, 4f);
                armed.SetActive(false);
                foreach (string child in children) Child(go, child).AddComponent<tk2dSprite>();
                Component component = go.AddComponent(script);
                Electrode electrode = component as Electrode;
                if (electrode != null) electrode.child_Collider = armed;
            }));
        }

        /// <summary>The pets a racer rides (Mount/MOUNTID): the mount's data and start, and its LWF animation.</summary>
        static void RegisterMounts()
        {
            foreach (MOUNTID id in Enum.GetValues(typeof(MOUNTID)))
            {
                Engine.RegisterPrefab("Mount/" + id, Make(id.ToString(), go =>
                {
                    go.AddComponent<MountTools>();
                    GameObject lwf = Child(go, "LWF");
                    lwf.AddComponent<LWFPlayerAnimatedSprite>();
                    lwf.AddComponent<MountScriptLWF>();
                }));
            }
        }

        static void Effect(string path, Type script)
        {
            Engine.RegisterPrefab(path, Make(Name(path), go =>
            {
                go.AddComponent<tk2dSprite>();
                go.AddComponent<tk2dSpriteAnimator>();
                go.AddComponent<ParticleSystem>();
                go.AddComponent(script);
            }));
        }

        static string Name(string path)
        {
            return path.Substring(path.LastIndexOf('/') + 1);
        }

        // ---- making -----------------------------------------------------------------------------------------

        static GameObject Make(string name, Action<GameObject> build)
        {
            GameObject prefab = null;
            Engine.AsAsset(() =>
            {
                prefab = new GameObject(name);
                build(prefab);
            });
            Filler.FillTree(prefab);
            // A skill's caster and target are set when it is fired, not by the filler.
            foreach (SkillManager skill in prefab.GetComponentsInChildren<SkillManager>(true))
            {
                skill.conjure = null;
                skill.attribute_4 = null;
            }
            return prefab;
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}

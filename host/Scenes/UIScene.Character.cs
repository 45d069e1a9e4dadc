/*
 * Builds the lobby's character screen and the models it shows. CharacterScreen gets the screen
 * from LobbyScreen, makes four page panels under its first module and passes each panel, by index,
 * to its page builder. Each page builder adds the page's manager to the panel itself and hangs its
 * parts, prefabs and scroll under it. Repeated pieces share one builder: CostumeButtonParts serves
 * both the costume prefabs and the first in-scene costume buttons, and CharacterPrefabParts fills
 * a lobby character model.
 */
using UnityEngine;

namespace Host
{
    /// <summary>The lobby's character screen: pages 1 character (CharacterShow, CharacterAttribute_UI), 2 costumes
    /// (ClothesSceneManager, HatsManager, FacesManager, EffectsManager), 3 pets (PetManager, PetAnimationControl),
    /// 4 eggs (EggManager, EggInfoManager); and the lobby's character and pet models.</summary>
    public static partial class Scenes
    {
        /// <summary>Pet types: PetType is MountID - 1, and the highest MountID is 19.</summary>
        const int PetTypeCount = 19;

        static SenceModuleMove CharacterScreen(GameObject root)
        {
            CharacterSenceManager character = LobbyScreen<CharacterSenceManager>(root, EScene.character, true);
            // The page panels hang under the screen's first module object.
            GameObject scene = character.Modules[0];
            // Panel order is fixed: 0 character, 1 costumes, 2 pets, 3 eggs. The page builders
            // below take the panels in that order.
            character.Panels = new GameObject[4];
            string[] pages = { "CharacterPanel", "ClothesPanel", "PetPanel", "EggPanel" };
            for (int i = 0; i < pages.Length; i++) character.Panels[i] = Child(scene, pages[i]);
            // Only three page buttons, PanelBtn_1 to PanelBtn_3, are made for the four panels;
            // EggBtn is made on the pet panel, index 2.
            character.PanelBtns = new tk2dUIItem[3];
            for (int i = 0; i < character.PanelBtns.Length; i++)
            {
                character.PanelBtns[i] = Child<tk2dUIItem>(scene, "PanelBtn_" + (i + 1));
                character.PanelBtns[i].gameObject.AddComponent<tk2dSprite>();
            }
            character.EggBtn = Child<tk2dUIItem>(character.Panels[2], "EggBtn");

            CharacterPage(character.Panels[0]);
            ClothesPage(character.Panels[1]);
            PetPage(character.Panels[2]);
            EggPage(character.Panels[3]);
            return character;
        }

        /// <summary>
        /// The page's CharacterShow sits on the page panel itself and takes its model from the
        /// ShowCharacter prefab.
        /// </summary>
        static void CharacterPage(GameObject page)
        {
            CharacterShow show = page.AddComponent<CharacterShow>();
            show.characterPre = CharacterPrefab("ShowCharacter");
            show.characterTrans = Child(page, "characterTrans").transform;
            show.BuyPanel = Child(page, "BuyPanel").transform;

            // The slide's two markers are kept as transforms, not as sprites.
            ScrollViewSlide_zh slide = Child<ScrollViewSlide_zh>(page, "CharacterSlide");
            slide.pitchOnTextSprite = Child<tk2dSprite>(slide.gameObject, "pitchOnTextSprite").transform;
            slide.clickPitchOnTrans = Child<tk2dSprite>(slide.gameObject, "clickPitchOnTrans").transform;

            CharacterAttribute_UI attribute = Child<CharacterAttribute_UI>(page, "Attribute_UI");
            GameObject ui = attribute.gameObject;
            // Four attribute bars, Attribute_0 to Attribute_3, each with its current and next
            // values, name, arrow and max mark; none is kept in a field.
            for (int i = 0; i < 4; i++)
            {
                GameObject bar = At(ui, "Attribute/Bars/Attribute_" + i);
                At<TextMesh>(bar, "NumText");
                At<TextMesh>(bar, "NextNumText");
                At<TextMesh>(bar, "AttributeName");
                At<tk2dSprite>(bar, "Arrow");
                At<tk2dSprite>(bar, "MaxSprite");
            }
            // The number of skill rows follows RoleAttribute.SkillCount, with names starting at
            // Skill_0. Each row carries its own upgrade button with a price.
            for (int i = 0; i < RoleAttribute.SkillCount; i++)
            {
                tk2dUIItem skill = At<tk2dUIItem>(ui, "SixSkills/Scroll/Content/Skill_" + i);
                GameObject bar = skill.gameObject;
                At<tk2dSprite>(bar, "SkillSprite");
                At<tk2dTextMesh>(bar, "SkillLevelText");
                At<TextMesh>(bar, "SkillName");
                At<TextMesh>(bar, "Introduce");
                At<tk2dUIItem>(bar, "UpgradeBtn");
                At<tk2dSprite>(bar, "UpgradeBtn/BtnSprite");
                At<tk2dSprite>(bar, "UpgradeBtn/PriceUnit");
                At<tk2dTextMesh>(bar, "UpgradeBtn/PriceUnit/Num");
                At(bar, "SkillMaxText");
                At(bar, "SkillMaxSprite");
            }
            At<TextMesh>(ui, "SixSkills/Scroll/Content/SkillInfo/Info");
            attribute.BuyCharacterBtn = Child<tk2dUIItem>(ui, "BuyCharacterBtn");
            At<tk2dSprite>(attribute.BuyCharacterBtn.gameObject, "PriceUnit");
            At<tk2dTextMesh>(attribute.BuyCharacterBtn.gameObject, "PriceUnit/Num");
            attribute.AttributeUpgradeBtn = Child<tk2dUIItem>(ui, "AttributeUpgradeBtn");
            At<tk2dSprite>(attribute.AttributeUpgradeBtn.gameObject, "PriceUnit");
            At<tk2dTextMesh>(attribute.AttributeUpgradeBtn.gameObject, "PriceUnit/Num");
            At<tk2dSprite>(attribute.AttributeUpgradeBtn.gameObject, "BtnSprite/Sprite");
            attribute.SkillUpGradeParticlePre = LobbyPrefab<ParticleSystem>("SkillUpGradeParticle", null);
            // The panel a bought character opens, closed by its own button.
            attribute.UnlockSkillPanel = Child(ui, "UnlockSkillPanel").transform;
            // Its close button is built before the panel is hidden, so it starts inactive with the
            // panel.
            attribute.CloseUnlockSkillBtn = Child<tk2dUIItem>(attribute.UnlockSkillPanel.gameObject, "CloseUnlockSkillBtn");
            attribute.UnlockSkillPanel.gameObject.SetActive(false);
        }

        static void ClothesPage(GameObject page)
        {
            // The price sits on the buy button, which only shows for an item not yet owned.
            ClothesSceneManager info = page.AddComponent<ClothesSceneManager>();
            info.BuyBtn = Child<tk2dUIItem>(page, "BuyBtn");
            info.PriceSprite = Child<tk2dSprite>(info.BuyBtn.gameObject, "PriceSprite");
            info.PriceText = Child<tk2dTextMesh>(info.BuyBtn.gameObject, "PriceText");
            ClothesManager clothes = Child<ClothesManager>(page, "Clothes");
            // The item prefabs here and on the pet and egg pages get a tk2dUIItem on their root
            // from their callbacks.
            clothes.ClothesPrefab = LobbyPrefab<ClothesItem>("ClothesItem", go => go.AddComponent<tk2dUIItem>());
            HatsManager hats = Child<HatsManager>(page, "Hats");
            // Each costume kind gets a prefab for its list and one in-scene first button, Hat_0,
            // Face_0 or Effect_0. Both are filled by CostumeButtonParts, so they carry the same
            // parts.
            hats.HatPrefab = CostumeButton("HatBtn");
            CostumeButton(At(hats.gameObject, "Content/Hats"), "Hat_0");
            hats.UnlockParticlePre = LobbyPrefab<ParticleSystem>("HatUnlockParticle", null);
            FacesManager faces = Child<FacesManager>(page, "Faces");
            faces.FacePrefab = CostumeButton("FaceBtn");
            CostumeButton(At(faces.gameObject, "Content/Faces"), "Face_0");
            faces.UnlockParticlePre = LobbyPrefab<ParticleSystem>("FaceUnlockParticle", null);
            EffectsManager effects = Child<EffectsManager>(page, "Effects");
            effects.EffectPrefab = CostumeButton("EffectBtn");
            CostumeButton(At(effects.gameObject, "Content/Effects"), "Effect_0");
            effects.UnlockParticlePre = LobbyPrefab<ParticleSystem>("EffectUnlockParticle", null);
        }

        /// <summary>A costume button (hat, face, effect): its picture, name and lock.</summary>
        static void CostumeButtonParts(GameObject go)
        {
            // Used both as a LobbyPrefab callback and directly on an in-scene button.
            At<tk2dSprite>(go, "Img");
            At<TextMesh>(go, "Name");
            At<tk2dSprite>(go, "Lock");
        }

        /// <summary>
        /// Makes the list prefab of the given name.
        /// </summary>
        static tk2dUIItem CostumeButton(string name)
        {
            return LobbyPrefab<tk2dUIItem>(name, CostumeButtonParts);
        }

        /// <summary>
        /// Makes an in-scene button under parent, with the same parts as the prefab.
        /// </summary>
        static tk2dUIItem CostumeButton(GameObject parent, string name)
        {
            tk2dUIItem button = Child<tk2dUIItem>(parent, name);
            CostumeButtonParts(button.gameObject);
            return button;
        }

        static void PetPage(GameObject page)
        {
            PetManager pets = page.AddComponent<PetManager>();
            // The pet page's frames and markers are kept as transforms.
            pets.selectPetFrame = Child<tk2dSprite>(page, "selectPetFrame").transform;
            pets.pitchOnPetFrame = Child<tk2dSprite>(page, "pitchOnPetFrame").transform;
            pets.pitchOnTextSprite = Child<tk2dSprite>(page, "pitchOnTextSprite").transform;
            pets.clickPitchOnTrans = Child<tk2dSprite>(page, "clickPitchOnTrans").transform;
            // The upgrade price sits on the upgrade button; at the top level the price is hidden.
            PetAttribute attribute = Child<PetAttribute>(page, "PetAttribute");
            attribute.AttriUpGradeBtn = Child<tk2dUIItem>(attribute.gameObject, "AttriUpGradeBtn");
            attribute.UpGradePriceSprite = Child<tk2dSprite>(attribute.AttriUpGradeBtn.gameObject, "UpGradePriceSprite");
            attribute.UpGradePriceText = Child<tk2dTextMesh>(attribute.UpGradePriceSprite.gameObject, "UpGradePriceText");
            // The mount system object is made but not stored in any field.
            Child<MountSystemManager>(page, "MountSystemManager");
            pets.petItemPre = LobbyPrefab<PetItem>("PetItem", go => go.AddComponent<tk2dUIItem>());
            pets.IconBGPre = LobbyPrefab<tk2dSprite>("IconBG", null);
            pets.scroll = Scroll(page, "PetScroll");
            // Pet items go into the content container of the scroll just made.
            pets.petsContent = pets.scroll.contentContainer.transform;
            PetAnimationControl animation = Child<PetAnimationControl>(page, "PetAnimation");
            MountScriptLWF pet = PetPrefab();
            // All pet types share one prefab. Slot i is PetType i, that is MountID i + 1, so slot
            // 0 is MountID 1 and slot 18 is MountID 19. Every slot refers to the same model
            // object.
            animation.petAniPres = new MountScriptLWF[PetTypeCount];
            for (int i = 0; i < PetTypeCount; i++) animation.petAniPres[i] = pet;
            pets.petAni = animation;
        }

        static void EggPage(GameObject page)
        {
            EggManager eggs = page.AddComponent<EggManager>();
            eggs.eggItemPre = LobbyPrefab<EggItem>("EggItem", go => go.AddComponent<tk2dUIItem>());
            eggs.eggsContent = Child(page, "EggsContent").transform;
            EggInfoManager info = Child<EggInfoManager>(page, "EggInfo");
            // The callback reads back the prefab's EggBreakAni and gives it five lights, Light_0
            // to Light_4.
            info.eggBreakAniPre = LobbyPrefab<EggBreakAni>("EggBreakAni", go =>
            {
                EggBreakAni ani = go.GetComponent<EggBreakAni>();
                ani.lights = new GameObject[5];
                for (int i = 0; i < ani.lights.Length; i++) ani.lights[i] = Child(go, "Light_" + i);
            });
        }

        /// <summary>A lobby character model: the three LWF layers and the hat layer, its shadow, its running
        /// effect holder, and the whole-body, head and body buttons.</summary>
        static CharacterAnimationControl CharacterPrefab(string name)
        {
            return LobbyPrefab<CharacterAnimationControl>(name, go => CharacterPrefabParts(go));
        }

        static CharacterAnimationControl CharacterPrefabParts(GameObject go)
        {
            // Reuses a CharacterAnimationControl already on the object or adds one, so the parts
            // can be built whether or not the given object has it.
            CharacterAnimationControl control = go.GetComponent<CharacterAnimationControl>() ?? go.AddComponent<CharacterAnimationControl>();
            // CharacterAnimation and its LWF helper are added unconditionally, one of each per
            // call.
            go.AddComponent<CharacterAnimation>();
            go.AddComponent<CharacterSpriteAnimationHelperLWF>();
            At<MeshRenderer>(go, "Shadow");
            // Four layers, body, head, face and hat, each with an LWF sprite and a MeshRenderer.
            foreach (string layer in new[] { "BodyAnimatedLWFSprite", "HeadAnimatedLWFSprite", "FaceAnimatedLWFSprite", "HatAnimatedLwfSprite" })
            {
                At<LWFPlayerAnimatedSprite>(go, layer);
                At<MeshRenderer>(go, layer);
            }
            At(go, "RunningEffect");
            control.CharacterButton = Child<tk2dUIItem>(go, "CharacterButton");
            control.HeadButton = Child<tk2dUIItem>(go, "HeadButton");
            control.BodyButton = Child<tk2dUIItem>(go, "BodyButton");
            // These colliders are added directly and are not triggers, unlike the ones Button
            // adds.
            foreach (tk2dUIItem button in new[] { control.CharacterButton, control.HeadButton, control.BodyButton })
                button.gameObject.AddComponent<BoxCollider>();
            return control;
        }

        /// <summary>A pet model (blank art): its LWF sprite and shadow.</summary>
        static MountScriptLWF PetPrefab()
        {
            return LobbyPrefab<MountScriptLWF>("Pet", go =>
            {
                // The LWF sprite is on the pet's root, with the shadow as a child.
                go.AddComponent<LWFPlayerAnimatedSprite>();
                At<MeshRenderer>(go, "Shadow");
            });
        }
    }
}

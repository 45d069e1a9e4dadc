using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI.Extensions;
using Xunit;

namespace Game.Tests
{
    /// <summary>The developer test scenes and debug tools, from the start; the library fragments on the engine.</summary>
    public class DevToolsTests
    {
        [Fact]
        public void CharacterTestSceneShowsACharacterAndPlaysItsSkillsWithTheDebugWindowAndLogFile()
        {
            using (GameSession game = new GameSession("GMCharacter"))
            {
                game.Do("click createButton");
                Assert.Contains("Player(Clone)/People/DisplayName: GM", game.Show());
                game.Do("click skill3Button");
                game.Do("key C");
                game.Do("wait 1");
                Assert.Contains("Skill Name : Skateboard", game.All);
                Assert.Contains("Skill Name : Chainsaw", game.All);
                game.AssertNoExceptions();
                string screen = game.Show();
                Assert.Contains("GUI:  skill3Button", screen);
                string file = Path.Combine((string)game.GetStatic("StandIn.Engine", "DataPath"), "outLog.txt");
                Assert.Contains("Skill Name : Chainsaw", File.ReadAllText(file));

                // The character made is the race's main player: the start counts down and it runs.
                game.Do("click startButton");
                game.Do("wait 5");
                Assert.Equal("RunState", Race.State(game));
                game.AssertNoExceptions();
            }
        }

        [Fact]
        public void MountTestSceneShowsAMountAndPlaysItsRunWithTheRunLoggedToAFile()
        {
            using (GameSession game = new GameSession("GMMount"))
            {
                game.Do("click spawButton");
                dynamic mount = game.CallStatic("UnityEngine.GameObject", "Find", "Bear(Clone)");
                Assert.Equal(-20f, (float)mount.transform.position.x, 3);
                game.Do("wait 0.5");
                Assert.Equal(0f, (float)mount.transform.position.x, 3);
                game.Do("click animButton");
                game.Do("quit");
                game.AssertNoExceptions();
                string folder = (string)game.GetStatic("StandIn.Engine", "DataPath");
                string log = File.ReadAllText(Directory.GetFiles(folder, "MyGame.*.json").Single());
                Assert.Contains("\"l\":\"animButton\"", log);
                // Quitting closes the log: the file is whole JSON.
                System.Text.Json.JsonDocument.Parse(log.TrimStart('\uFEFF')).Dispose();
            }
        }

        /// <summary>An engine of this test's own, outside the program, for the library fragments no scene holds.</summary>
        static void FreshEngine()
        {
            Engine.Reset();
            Engine.DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        }

        static List<string> Logged()
        {
            List<string> lines = new List<string>();
            Engine.Log += (message, stack, type) => lines.Add(message);
            return lines;
        }

        [Fact]
        public void UIButtonRaisesPressReleaseAndClickWithThePointerButton()
        {
            FreshEngine();
            UIButton button = new GameObject("Button").AddComponent<UIButton>();
            button.OnButtonPress = new UIButton.UIButtonEvent();
            button.OnButtonRelease = new UIButton.UIButtonEvent();
            button.OnButtonClick = new UIButton.UIButtonEvent();
            List<string> events = new List<string>();
            button.OnButtonPress.AddListener(b => events.Add("press " + b));
            button.OnButtonRelease.AddListener(b => events.Add("release " + b));
            button.OnButtonClick.AddListener(b => events.Add("click " + b));
            int clicks = 0;
            button.onClick.AddListener(() => clicks++);
            ExecuteEvents.Click(button.gameObject, PointerEventData.InputButton.Right);
            Assert.Equal(new[] { "press Right", "release Right", "click Right" }, events);
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void PointerListenersPassTheirEventsOn()
        {
            FreshEngine();
            List<string> lines = Logged();
            GameObject go = new GameObject("Target");
            UIEventListener listener = go.AddComponent<UIEventListener>();
            List<string> seen = new List<string>();
            listener.OnClick += g => seen.Add("click " + g.name);
            listener.OnMouseEnter += g => seen.Add("enter " + g.name);
            listener.OnMouseExit += g => seen.Add("exit " + g.name);
            go.AddComponent<TJEventHandler>();
            ExecuteEvents.Click(go);
            Assert.Equal(new[] { "enter Target", "click Target", "exit Target" }, seen);
            Assert.Equal(new[] { "Pointer Enter", "Pointer Down", "Left Mouse Clicked", "Pointer Exit" }, lines);
        }

        [Fact]
        public void ObserverReceivesWhatPosterPostsWhileEnabled()
        {
            FreshEngine();
            Debuger.EnableLog = true;
            List<string> lines = Logged();
            GameObject observer = new GameObject("Observer");
            observer.AddComponent<Observer>();
            new GameObject("Poster").AddComponent<Poster>();
            Engine.Step();
            observer.SetActive(false);
            new GameObject("Poster2").AddComponent<Poster>();
            Engine.Step();
            Assert.Equal(new[] { "Got it! Hello World!" }, lines);
        }

        [Fact]
        public void TransformExtensionsMoveATransformToItsTargetOverTime()
        {
            FreshEngine();
            Transform t = new GameObject("Mover").transform;
            t.MoveTo(new Vector3(4f, 2f, 0f), 1f, EasingEquations.Linear);
            Engine.Run(0.5f);
            Assert.InRange(t.position.x, 1.5f, 2.5f);
            Engine.Run(0.6f);
            Assert.Equal(new Vector3(4f, 2f, 0f), t.position);
            Assert.Null(t.GetComponent<TransformPositionTweener>());
        }
    }
}

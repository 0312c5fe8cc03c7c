/*
 * Checks two menu components on a fresh World. ModuleSelection_Manager is wired through Set by
 * field name and must copy a module asset's clip, target scene and texts into a video player, a
 * Scene_Controller and two labels, and leave them untouched on null. SettingsButtonBehavior must
 * toggle a menu and both hand buttons together.
 */
using _Scripts;
using _Scripts.Controllers_Scripts;
using _Scripts.Scriptable_Object_Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        [Fact]
        public void ModuleSelectionAppliesEachModuleAndRejectsNull()
        {
            World.New();
            var manager = World.Add<ModuleSelection_Manager>();
            var name = World.Add<TextMeshProUGUI>("Name");
            var description = World.Add<TextMeshProUGUI>("Description");
            var player = World.Add<VideoPlayer>();
            var scene = World.Add<Scene_Controller>();
            scene.Set("loadSceneButton", World.Add<Button>());
            manager.Set("moduleName", name).Set("moduleDescription", description).Set("videoClip", player).Set("sceneController", scene);
            var clip = new VideoClip();
            var first = new SO_ModulesData { videoClip = clip, transitionSceneName = "Module1", moduleName = "One", descriptionText = "First" };
            // The second asset has no clip, so the checks after the second call leave the player
            // out.
            var second = new SO_ModulesData { transitionSceneName = "Module2", moduleName = "Two", descriptionText = "Second" };

            manager.ApplyModule_Data(first);
            Assert.Same(clip, player.clip);
            Assert.True(player.isPlaying);
            Assert.Equal("Module1", scene.SceneNameToLoad);
            Assert.Equal(("One", "First"), (name.text, description.text));

            manager.ApplyModule_Data(second);
            Assert.Equal("Module2", scene.SceneNameToLoad);
            Assert.Equal(("Two", "Second"), (name.text, description.text));

            // A null asset must log the error text and change nothing: the scene name and label
            // still hold the second module's values, "Module2" and "Two".
            manager.ApplyModule_Data(null);
            Assert.Contains("Error: SO_ModulesData is null", World.Log.ToString());
            Assert.Equal("Module2", scene.SceneNameToLoad);
            Assert.Equal("Two", name.text);
        }

        [Fact]
        public void SettingsButtonShowsThenHidesMenuAndHandButtons()
        {
            World.New();
            var settings = World.Add<SettingsButtonBehavior>();
            settings.menu = World.Obj("Menu");
            settings.leftHandButton = World.Obj("Left");
            settings.rightHandButton = World.Obj("Right");
            // All three objects start hidden, so the first toggle must show every one and the
            // second must hide every one again.
            foreach (var o in new[] { settings.menu, settings.leftHandButton, settings.rightHandButton }) o.SetActive(false);
            World.Play();

            settings.ToggleSettingsState();
            Assert.True(settings.menu.activeSelf && settings.leftHandButton.activeSelf && settings.rightHandButton.activeSelf);
            settings.ToggleSettingsState();
            Assert.False(settings.menu.activeSelf || settings.leftHandButton.activeSelf || settings.rightHandButton.activeSelf);
        }
    }
}

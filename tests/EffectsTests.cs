/*
 * Checks the music controller and a set of visual and timing effects by running frames in a map.
 * The music test follows the store music through a fade-out, a reopen that cancels the fade, then
 * the round and round-end tracks. The effects test builds each component on new objects and checks
 * texture animation, a material initializer, rotation locking, slow motion, the game breaker's
 * timed song and text, and camera shake decay.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class EffectsTests
{
    [Fact]
    public void Music_RoundStoreRoundEndAndTheStoreMusicFadesOut()
    {
        Play.Map();
        // Runs past the launch cutscene before any input is given.
        Play.Frames(401);
        AudioSource[] music = GameObject.Find("Music").GetComponents<AudioSource>();
        script_musicControl control = Play.Find<script_musicControl>("Music");
        Play.Input("press A 1", "wait 1");
        Assert.True(music[1].isPlaying);
        // Closing with B fades the store music: half volume after 60 frames, stopped within 65
        // more.
        Play.Input("press B 1", "wait 60");
        Assert.Equal(0.5f, music[1].volume, 1);
        Assert.True(music[1].isPlaying);
        Play.Frames(65);
        Assert.False(music[1].isPlaying);
        Assert.False(control.storeMusicPlaying);

        // Reopening 30 frames into a fade puts the volume back to full and keeps the track
        // playing.
        Play.Input("press A 1", "wait 1", "press B 1", "wait 30", "press A 1", "wait 130");
        Assert.Equal(1f, music[1].volume);
        Assert.True(music[1].isPlaying);

        Play.Input("press Back 1", "wait 2");
        Assert.True(music[0].isPlaying);
        Assert.False(music[1].isPlaying);
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            Object.Destroy(enemy);
        }
        // Once every enemy is destroyed, source 0 stops and source 2 plays within three frames.
        Play.Frames(3);
        Assert.False(music[0].isPlaying);
        Assert.True(music[2].isPlaying);
    }

    [Fact]
    public void Effects_AnimatedTexturesMaterialLockRotationSlowMotionGameBreakerCameraShake()
    {
        Play.Map();
        Play.Frames(400);
        Globals global = Play.Global;
        Texture[] frames = { new Texture { name = "frame 0" }, new Texture { name = "frame 1" } };

        Material screenMaterial = Scenes.Material("screen");
        GameObject screen = new GameObject("Screen");
        screen.AddComponent<MeshRenderer>().material = screenMaterial;
        script_animatedTexture animated = screen.AddComponent<script_animatedTexture>();
        animated.textureAnimated = true;
        animated.textureSprites = frames;
        // With speed 10 the texture shows frame 0 after one frame and frame 1 six frames later.
        animated.animationSpeed = 10;
        Play.Frames(1);
        Assert.Same(frames[0], screenMaterial.GetTexture("_BaseMap"));
        Play.Frames(6);
        Assert.Same(frames[1], screenMaterial.GetTexture("_BaseMap"));

        Material lights = Scenes.Material("lights");
        script_globalAnimatedTextures globalAnimated = new GameObject("Animated Lights").AddComponent<script_globalAnimatedTextures>();
        // materialToAnimate is a non-public nested type, so its entry is built by reflection and
        // its fields are set by name before the list is assigned.
        Type entryType = typeof(script_globalAnimatedTextures).GetNestedType("materialToAnimate", System.Reflection.BindingFlags.NonPublic);
        Array list = Array.CreateInstance(entryType, 1);
        list.SetValue(Scenes.Set(Scenes.Set(Scenes.Set(Activator.CreateInstance(entryType), "material", lights), "emmisionFrames", frames), "animationSpeed", 10f), 0);
        Scenes.Set(globalAnimated, "materialList", list);
        Play.Frames(7);
        Assert.Same(frames[1], lights.GetTexture("_EmissionMap"));

        GameObject initializer = Host.RegisterPrefab(new GameObject("Material Initializer"));
        Material initialized = Scenes.Material("initialized");
        Scenes.Set(Scenes.Set(initializer.AddComponent<script_initializeMaterial>(), "mat", initialized), "texture", frames[1]);
        // Instantiating applies the texture as mainTexture at once, and the clone removes itself
        // on the next frame.
        Object.Instantiate(initializer);
        Assert.Same(frames[1], initialized.mainTexture);
        Play.Frames(1);
        Assert.Null(GameObject.Find("Material Initializer(Clone)"));

        GameObject parent = new GameObject("Turning");
        parent.transform.rotation = Quaternion.Euler(0, 90, 0);
        GameObject locked = Scenes.Make("Locked", parent);
        locked.transform.localRotation = Quaternion.Euler(0, 45, 0);
        locked.AddComponent<script_lockRotation>();
        Play.Frames(1);
        // After one frame, the locked child, given 45 degrees of local turn, faces along its
        // parent's forward.
        Assert.Equal(parent.transform.forward, locked.transform.forward);

        script_hud_overlay overlay = new GameObject("Slow Motion").AddComponent<script_hud_overlay>();
        overlay.AnimationStartSlow();
        Play.Frames(30);
        Assert.Equal(0.05f, Time.timeScale);
        overlay.AnimationEnd();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(global.manualSlowMotion);

        script_gameBreaker breaker = new GameObject("Game Breaker").AddComponent<script_gameBreaker>();
        breaker.song = breaker.gameObject.AddComponent<AudioSource>();
        breaker.text = breaker.gameObject.AddComponent<Text>();
        // 10 * 60 + 2 frames start the song while the text stays empty; 5 * 60 + 2 more frames set
        // the text.
        Play.Frames(10 * 60 + 2);
        Assert.True(breaker.song.isPlaying);
        Assert.Equal("", breaker.text.text);
        Play.Frames(5 * 60 + 2);
        Assert.Equal("GET COPSED", breaker.text.text);

        Transform camera = GameObject.Find("Camera").transform;
        Vector3 still = camera.position;
        global.camera_cameraShake = 5;
        Play.Frames(1);
        // A shake of 5 is held at or below camera_maxShake after one frame and moves the camera.
        // It decays to zero within 40 frames, leaving the camera where it started.
        Assert.True(global.camera_cameraShake <= global.camera_maxShake);
        Assert.NotEqual(still, camera.position);
        Play.Frames(40);
        Assert.Equal(0f, global.camera_cameraShake);
        Assert.Equal(still, camera.position);
    }
}

/*
 * Checks what spawning an explosion prefab does: camera shake, its sound, a damage box carrying
 * the explosion's damage and shooter id, a ground crack, and cleanup over time. It then checks the
 * smaller shake and sound of the tiny explosion.
 */
using UnityEngine;
using Xunit;

public class ExplosionTests
{
    [Fact]
    public void Explosions_ShakeSoundDamageBoxCleanupAndGroundCrack()
    {
        Play.Map();
        Play.Frames(450);
        Globals global = Play.Global;
        AudioSource[] sounds = GameObject.Find("Explosion Sounds").GetComponents<AudioSource>();
        // The launch cutscene's own explosion may have left this sound playing and the shake set,
        // so both are reset before the check.
        sounds[0].Stop();
        global.camera_cameraShake = 0;

        GameObject explosion = Object.Instantiate(Scenes.GetPrefab("Explosion"), new Vector3(1, 2, 1), Quaternion.identity);
        Assert.Equal(1.5f, global.camera_cameraShake);
        Assert.True(sounds[0].isPlaying);
        explosion.GetComponent<script_explosion>().damage = 25;
        explosion.GetComponent<script_explosion>().idOfPlayerWhoShot = 1;
        Play.Frames(1);
        script_explosionDamageEnemy box = Object.FindObjectOfType<script_explosionDamageEnemy>();
        Assert.Equal(25f, box.damage);
        Assert.Equal(1, box.idOfPlayerWhoShotMe);
        // The damage box is placed at the explosion's x and z but on the ground.
        Assert.Equal(new Vector3(1, 0, 1), box.transform.position);

        Transform crack = GameObject.Find("Ground Crack").transform;
        Assert.Equal(0.001f, crack.position.y, 4);
        Assert.InRange(crack.localScale.x, 1f, 2f);
        Assert.Equal(crack.localScale.x, crack.localScale.y);
        // The rotation turns the crack's forward straight down.
        Assert.Equal(-1f, (crack.rotation * Vector3.forward).y, 3);

        Play.Frames(15);
        Assert.True(box == null);
        Play.Frames(3 * 60);
        Assert.True(explosion == null);

        global.camera_cameraShake = 0;
        Object.Instantiate(Scenes.GetPrefab("Tiny Explosion"), Vector3.zero, Quaternion.identity);
        Assert.Equal(0.08f, global.camera_cameraShake);
        Assert.True(sounds[1].isPlaying);
    }
}

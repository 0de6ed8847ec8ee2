/*
 * Plays one pad player on the desert map and checks the results of typed input. On foot it covers
 * moving, dashing, aiming, dancing, the marker and laser sight, being hit and dying. With weapons
 * it covers firing, reloading and switching. The weapon tests first reach the first wave through
 * Play.ToFirstWave, and several of them set Globals arrays directly to reach a state quickly.
 */
using UnityEngine;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// Returns the AudioSource at the given index on player 0, so the checks depend on component
    /// order: 0 plays on a shot, 5 on a trigger pull during reload, 10 on a pull with clip and
    /// reserve both empty.
    /// </summary>
    static AudioSource Sound(int channel) => Play.Global.player[0].GetComponents<AudioSource>()[channel];

    [Fact]
    public void PlayerOnFoot_MoveAimDashDanceMarkerLaserHitDeath()
    {
        Play.Map();
        Play.Frames(400);
        Globals global = Play.Global;
        script_playerController player = global.playerController[0];
        SpriteRenderer sprite = player.playerSprite.GetComponent<SpriteRenderer>();

        Play.Input("axis Horizontal 1 1", "wait 30");
        // After 30 frames of full right input, x is expected at 2.5, compared to one decimal
        // place.
        Assert.Equal(2.5f, player.transform.position.x, 1);
        Assert.True(player.playerAnimator.GetBool("Walking"));
        Play.Input("press Left Stick 1", "wait 1", "axis Horizontal 1 0");
        Assert.True(global.player_knockback[0] > 5f);

        Play.Input("axis RHorizontal 1 -1", "wait 30", "axis RHorizontal 1 0", "wait 1");
        Assert.True(player.directionLooking < -0.6f);
        Assert.Equal("astronaut_front", sprite.material.name);

        Play.Input("axis Dpad Vertical 1 -1", "wait 10", "axis Dpad Vertical 1 0", "wait 1");
        Assert.StartsWith("astronaut_dance_", sprite.material.name);

        Play.Input("hold Right Stick 1", "axis Left Trigger 1 1", "wait 1");
        Assert.True(player.playerMarkerObject.activeSelf);
        Assert.True(GameObject.Find("Laser Sight"));
        Play.Input("release Right Stick 1", "axis Left Trigger 1 0", "wait 1");
        Assert.False(player.playerMarkerObject.activeSelf);
        Assert.False(GameObject.Find("Laser Sight"));

        // Setting hitTime to the maximum acts as a fresh hit without needing an enemy.
        player.hitTime = global.player_hitTimeMax;
        Play.Frames(1);
        Assert.Equal("astronaut_hit", sprite.material.name);

        global.player_health[0] = 0;
        Play.Frames(1);
        Assert.False(global.playerAlive[0]);
        // This uses == because Unity reports a destroyed object as null; one frame after dying,
        // the controller is gone.
        Assert.True(player == null);
        Assert.NotNull(GameObject.Find("Blood Splatter(Clone)"));
    }

    [Fact]
    public void Weapons_ShootCooldownBulletAutoReloadDryShotAndSwitchSlots()
    {
        Play.Map();
        Play.ToFirstWave();
        Globals global = Play.Global;
        Assert.Same(global.lib_weapons[21], global.player_weaponSelected[0]);
        Assert.Equal(1, global.player_ammoInClip[0, 0]);

        Play.Input("axis Right Trigger 1 1", "wait 1");
        Assert.Equal(0, global.player_ammoInClip[0, 0]);
        script_bullet bullet = GameObject.Find("Bullet(Clone)").GetComponent<script_bullet>();
        Assert.Equal(10f, bullet.damage);
        Assert.Same(global.lib_weapons[21], bullet.weaponType);
        Assert.Equal(0, bullet.idOfPlayerWhoShotMe);
        Assert.Equal(20f, bullet.bulletSpeed);
        Assert.True(Sound(0).isPlaying);
        Assert.True(global.player_timeBetweenShots[0] > 0.2f);

        // One frame after the clip empties, a reload is already running with more than a second
        // left.
        Play.Frames(1);
        Assert.True(global.player_reloadTime[0] > 1f);
        Play.Input("axis Right Trigger 1 0", "wait 1", "axis Right Trigger 1 1", "wait 1", "axis Right Trigger 1 0");
        Assert.True(Sound(5).isPlaying);
        Play.Frames(75);
        // Once the reload ends the clip holds 8, and by then the bullet fired earlier has been
        // destroyed.
        Assert.Equal(8, global.player_ammoInClip[0, 0]);
        Assert.True(bullet == null);

        Play.Input("press Y 1", "wait 1");
        Assert.Same(global.lib_weapons[0], global.player_weaponSelected[0]);
        Play.Input("press Y 1", "wait 1");
        Assert.Same(global.lib_weapons[21], global.player_weaponSelected[0]);
    }

    [Fact]
    public void Weapons_ReloadFromReserveAndOutOfAmmo()
    {
        Play.Map();
        Play.ToFirstWave();
        Globals global = Play.Global;
        global.playerController[0].receiveWeapon(global.lib_weapons[6]);
        Assert.Equal(2, global.player_ammoInClip[0, 0]);
        global.player_ammoInClip[0, 0] = 0;
        global.player_ammo[0, 0] = 3;

        // The first reload fills the clip of 2 from a reserve of 3, leaving 1. The second reload
        // can take only that last round, giving clip 1 and reserve 0.
        Play.Input("press X 1", "wait 100");
        Assert.Equal(2, global.player_ammoInClip[0, 0]);
        Assert.Equal(1, global.player_ammo[0, 0]);

        global.player_ammoInClip[0, 0] = 0;
        Play.Input("press X 1", "wait 100");
        Assert.Equal(1, global.player_ammoInClip[0, 0]);
        Assert.Equal(0, global.player_ammo[0, 0]);

        Play.Input("axis Right Trigger 1 1", "wait 1", "axis Right Trigger 1 0");
        Assert.Equal(0, global.player_ammoInClip[0, 0]);
        // One trigger pull of this weapon leaves six bullet objects in the scene.
        Assert.Equal(6, Object.FindObjectsOfType<script_bullet>().Length);
        Play.Frames(60);
        Play.Input("axis Right Trigger 1 1", "wait 1", "axis Right Trigger 1 0", "wait 1");
        Assert.True(Sound(10).isPlaying);
        Assert.Equal(0, global.player_ammoInClip[0, 0]);
    }

    [Fact]
    public void Weapons_AutomaticFiresWhileHeldAndUpgradesRaiseDamage()
    {
        Play.Map();
        Play.ToFirstWave();
        Globals global = Play.Global;
        global.playerController[0].receiveWeapon(global.lib_weapons[11]);
        global.player_weaponUpgrades_damage[0, 0] = 2;

        Play.Input("axis Right Trigger 1 1", "wait 30", "axis Right Trigger 1 0", "wait 1");
        // Holding for 30 frames should spend between 4 and 6 rounds from the 30 in the clip.
        Assert.InRange(global.player_ammoInClip[0, 0], 30 - 6, 30 - 4);
        // Two damage upgrade points scale base damage 5 by 1.4 to give 7; the store test expects
        // 1.2 for one point. The comparison uses three decimal places.
        Assert.Equal(5f * 1.4f, GameObject.Find("Bullet(Clone)").GetComponent<script_bullet>().damage, 3);
    }
}

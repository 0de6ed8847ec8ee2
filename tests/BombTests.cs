/*
 * Plays a two-player round through one bomb's life. A debug key spawns the bomb counting down from
 * 30 while beeping, and a drop-off mark appears. Players pass it between them with A, and a
 * holder's second press drops it. When the countdown ends, the bomb and its flags are gone and the
 * drop-off counts as exploded, with broken wall material, no collision box and a hidden mesh.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class BombTests
{
    [Fact]
    public void Bomb_CountdownPickUpTakeOverDropAndExplosionBreaksNearbyDropoffs()
    {
        Play.Map(players: 2);
        Play.ToFirstWave();
        Globals global = Play.Global;
        Assert.False(GameObject.Find("Dropoff Mark"));

        Play.Input("press Alpha2", "wait 2");
        script_bomb bomb = Object.FindObjectOfType<script_bomb>();
        Assert.True(global.bombExists);
        Assert.Equal("30", bomb.textObject.GetComponent<TextMeshPro>().text);
        Assert.True(bomb.beepSound.isPlaying);
        Play.Frames(60);
        Assert.True(GameObject.Find("Dropoff Mark"));

        Play.Input("press A 1", "wait 1");
        Assert.True(global.bombHeld);
        Assert.Same(global.player[0], global.playerHoldingBomb);
        Play.Input("press A 2", "wait 2");
        Assert.Same(global.player[1], global.playerHoldingBomb);
        // A held bomb rides one unit above its holder.
        Assert.Equal(global.player[1].transform.position.y + 1f, bomb.bombObject.transform.position.y, 3);
        Play.Input("press A 2", "wait 2");
        Assert.False(global.bombHeld);
        Assert.Equal(0.25f, bomb.bombObject.transform.position.y, 3);

        Play.Input("press A 1", "wait 1");
        global.player[0].transform.position = new Vector3(5, 0, 5);
        // 30 * 60 frames are allowed for the countdown of 30 to run out.
        Play.Frames(30 * 60);
        Assert.True(bomb == null);
        Assert.False(global.bombExists);
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        script_bombDropoff dropoff = Object.FindObjectOfType<script_bombDropoff>();
        Assert.True(dropoff.exploded);
        Assert.Equal("wall_broken", dropoff.wallToChange[0].material.name);
        Assert.True(dropoff.collisionBoxToDestroy == null);
        Assert.False(dropoff.dropOffMesh.activeSelf);
    }
}

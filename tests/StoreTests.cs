/*
 * Tests the store for one pad player on the desert map. It covers weapon upgrades and the store
 * menu with hold-to-buy, plus ammo, health and cash trades between waves. It also checks refusals
 * when cash runs short or an upgrade is at its maximum, and buying ammo during a wave. Cash is set
 * directly in Globals, and each amount is checked after a single action so that the action's cost
 * can be read off.
 */
using UnityEngine;
using Xunit;

public class StoreTests
{
    [Fact]
    public void Store_OpenBrowseFillCloseBuyAmmoHealthWeaponsAndCash()
    {
        Play.Map();
        Play.Frames(401);
        Globals global = Play.Global;
        Assert.True(GameObject.Find("Store Controls Player 1"));
        // At 401 frames the map is between waves and the store light is unlit; the third test
        // expects it lit during a wave.
        Assert.Equal("store_unlit", GameObject.Find("Store Light").GetComponent<MeshRenderer>().material.name);

        global.player_cash[0] = 1000;
        Play.Input("press X 1", "wait 1");
        Assert.Equal(1, global.store_selected[0]);
        Assert.True(GameObject.Find("Weapon Upgrade HUD 1"));
        Play.Input("hold A 1", "wait 40", "release A 1", "press B 1", "wait 90");
        Assert.Equal(1, global.player_weaponUpgrades_damage[0, 0]);
        // One upgrade point cost 100 (1000 to 900) and raises the starter weapon's damage from 10
        // by 1.2 to 12.
        Assert.Equal(900f, global.player_cash[0]);
        Play.Input("axis Right Trigger 1 1", "wait 1", "axis Right Trigger 1 0");
        Assert.Equal(10f * 1.2f, Object.FindObjectOfType<script_bullet>().damage, 3);

        Play.Input("press A 1", "wait 1");
        Assert.True(global.store_open[0]);
        Assert.True(GameObject.Find("Store HUD 1"));
        Play.Input("axis Dpad Horizontal 1 1", "wait 2", "axis Dpad Horizontal 1 0", "axis Dpad Vertical 1 -1", "wait 2", "axis Dpad Vertical 1 0", "wait 1");
        Assert.Equal(1, global.store_categorySelected[0]);
        Assert.Equal(1, global.store_slotSelected[0]);
        Play.Input("hold A 1", "wait 60");
        // Half filled after 60 held frames, so a purchase needs about 120; the further 70 complete
        // it.
        Assert.Equal(0.5f, global.store_inputPercent[0], 1);
        Play.Input("wait 70", "release A 1");
        // 300 is left after 100 for the upgrade and 600 for the shotgun. The shotgun takes slot 0,
        // whose upgrade level is back at 0.
        Assert.Equal(1000f - 100f - 600f, global.player_cash[0]);
        Assert.Equal("07. shotgun_pump", global.player_weaponSelected[0].name);
        Assert.Equal(0, global.player_weaponUpgrades_damage[0, 0]);
        Play.Input("press B 1", "wait 1");
        Assert.False(global.store_open[0]);
        Assert.False(GameObject.Find("Store HUD 1"));
        Assert.Equal(0f, global.store_inputPercent[0]);

        Play.Input("press Right Bumper 1", "wait 1");
        Assert.Equal(24, global.player_ammo[0, 0]);
        // This brings slot 0 ammo to 24 and costs 50, from 300 down to 250.
        Assert.Equal(250f, global.player_cash[0]);

        Play.Input("press A 1", "wait 1", "hold X 1", "wait 130", "release X 1", "press B 1", "wait 1");
        // Holding X in the open store returns 300, half of the 600 paid, and lib_weapons[0]
        // becomes the selected weapon.
        Assert.Equal(550f, global.player_cash[0]);
        Assert.Same(global.lib_weapons[0], global.player_weaponSelected[0]);

        global.player_health[0] = 40;
        Play.Input("press Y 1", "wait 1");
        Assert.Equal(100f, global.player_health[0]);
        Assert.Equal(450f, global.player_cash[0]);

        Play.Input("axis Dpad Vertical 1 1", "wait 1", "axis Dpad Vertical 1 0", "wait 1");
        // Dpad up drops cash worth 10 with playerTraded set. Sending OnTriggerEnter with the
        // player's collider stands in for picking it up and returns the 10.
        Assert.Equal(440f, global.player_cash[0]);
        GameObject cash = GameObject.Find("Cash(Clone)");
        Assert.True(cash.GetComponent<script_cashMoney>().playerTraded);
        cash.SendMessage("OnTriggerEnter", global.player[0].GetComponent<Collider>());
        Assert.Equal(450f, global.player_cash[0]);
        Play.Frames(1);
        Assert.True(cash == null);
    }

    [Fact]
    public void Store_RefusesWhatTheCashDoesNotCoverAndAnUpgradeAtTheMaximum()
    {
        Play.Map();
        Play.Frames(401);
        Globals global = Play.Global;
        Play.Input("press A 1", "wait 1", "axis Dpad Horizontal 1 1", "wait 2", "axis Dpad Horizontal 1 0", "hold A 1", "wait 130", "release A 1", "press B 1", "wait 1");
        Assert.Equal(200f, global.player_cash[0]);
        Assert.Equal("21. pistol_starter", global.player_weaponSelected[0].name);

        global.player_cash[0] = 99;
        Play.Input("press X 1", "wait 1", "hold A 1", "wait 40", "release A 1", "wait 1");
        Assert.Equal(0, global.player_weaponUpgrades_damage[0, 0]);
        Assert.Equal(99f, global.player_cash[0]);

        global.player_cash[0] = 10000;
        global.player_weaponUpgrades_damage[0, 0] = global.weaponUpgrades_maxPoints;
        Play.Input("hold A 1", "wait 40", "release A 1", "wait 1");
        Assert.Equal(global.weaponUpgrades_maxPoints, global.player_weaponUpgrades_damage[0, 0]);
        Assert.Equal(10000f, global.player_cash[0]);
    }

    [Fact]
    public void Store_DuringAWaveAmmoCostsDoubleTheHintShowsAndTheStoreStaysShut()
    {
        Play.Map();
        Play.ToFirstWave();
        Play.Frames(1);
        Globals global = Play.Global;
        Assert.True(GameObject.Find("Purchase Ammo During Wave"));
        Assert.Equal("store_lit", GameObject.Find("Store Light").GetComponent<MeshRenderer>().material.name);

        global.playerController[0].receiveWeapon(global.lib_weapons[11]);
        Play.Input("press Right Bumper 1", "press A 1", "wait 1");
        // The ammo lands in slot 1, where the received weapon sits. Cash ends at 0 and the store
        // stays shut, so the second press below changes nothing.
        Assert.Equal(60, global.player_ammo[0, 1]);
        Assert.Equal(0f, global.player_cash[0]);
        Assert.False(global.store_open[0]);

        Play.Input("press Right Bumper 1", "wait 1");
        Assert.Equal(60, global.player_ammo[0, 1]);
    }
}

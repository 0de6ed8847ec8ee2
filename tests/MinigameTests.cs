/*
 * Plays the minigame flow from start to finish. The test registers builders for the random-select,
 * race, winner and character-select scenes, loads the first one, and scores a player. It then runs
 * frames so that each scene hands off to the next. The score manager and the select menu are taken
 * from the builder closures, and the score manager keeps working across each later load until
 * SelfDestruct removes it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MinigameTests
{
    [Fact]
    public void Minigames_RandomPickWithHeadshotsAndScoresThenWinnerThenCharacterSelect()
    {
        Play.Fresh();
        HeroType astronaut = Resources.Load<HeroType>("Heroes/0. Astronaut");
        MinigameType race = new MinigameType { sceneName = "minigame_race", picture = new Sprite { name = "race" } };
        // Both stay null until LoadScene runs the builder below, so nothing may touch them before
        // the load.
        script_minigame_score_manager score = null;
        script_minigame_randomSelect select = null;
        Host.RegisterScene("menu_minigameRandom", 10, () =>
        {
            score = Scenes.Make("Score Manager").AddComponent<script_minigame_score_manager>();
            score.scoreLimit = 3;
            GameObject menu = Scenes.Make("Random Select");
            select = menu.AddComponent<script_minigame_randomSelect>();
            // Race is the only entry, so the random pick has one possible result; the sprite check
            // and the later active-scene check rely on that.
            Scenes.Set(select, "gameList", new[] { race });
            select.gameImage = Scenes.Image("Minigame Picture", menu);
            Scenes.Set(select, "headshot", new[] { Scenes.Image("Headshot 1", menu), Scenes.Image("Headshot 2", menu), Scenes.Image("Headshot 3", menu), Scenes.Image("Headshot 4", menu) });
            Scenes.Set(select, "score", new[] { Scenes.Text("Score 1", menu), Scenes.Text("Score 2", menu), Scenes.Text("Score 3", menu), Scenes.Text("Score 4", menu) });
        });
        Host.RegisterScene("minigame_race", 11, () => Scenes.Make("Race Track"));
        Host.RegisterScene("menu_minigameWinner", 12, () =>
        {
            scipt_minigame_displayWinner winner = Scenes.Make("Winner").AddComponent<scipt_minigame_displayWinner>();
            winner.headshot = Scenes.Image("Winner Headshot", null);
            winner.Name = Scenes.Text("Winner Name", null);
        });
        Host.RegisterScene("menu_characterSelect_minigame", 13, () => Scenes.Make("Character Select"));

        SceneManager.LoadScene("menu_minigameRandom");
        // Slot 1 is the only active player and holds the astronaut. The expectations below tie
        // GivePlayerPoint(0) to that slot: the "Score 1" label reads 2 and winningID is 1.
        score.SetPlayersActive(new[] { false, true, false, false, false });
        score.SetPlayersHeroes(new[] { null, astronaut, null, null, null });
        score.GivePlayerPoint(0);
        score.GivePlayerPoint(0);
        Play.Frames(1);
        Assert.Same(race.picture, select.gameImage.sprite);
        Assert.Same(astronaut.headshot, Play.Find<Image>("Headshot 1").sprite);
        Assert.Equal("Score: 2", Play.Find<TextMeshProUGUI>("Score 1").text);
        // A slot that is not active gets an empty label.
        Assert.Equal("", Play.Find<TextMeshProUGUI>("Score 2").text);

        Play.Frames(3 * 60 + 2);
        Assert.Equal("minigame_race", SceneManager.GetActiveScene().name);
        // Two points against a limit of 3 is no win; the third point below reaches the limit.
        Assert.False(score.CheckIfSomeoneHasWon());
        score.GivePlayerPoint(0);
        Assert.True(score.CheckIfSomeoneHasWon());
        Assert.Equal(1, score.winningID);
        Assert.Same(astronaut, score.winningHero);

        SceneManager.LoadScene("menu_minigameWinner");
        Play.Frames(1);
        Assert.Equal("Player 1 Wins!", Play.Find<TextMeshProUGUI>("Winner Name").text);
        Assert.Same(astronaut.headshot, Play.Find<Image>("Winner Headshot").sprite);
        Play.Frames(5 * 60 + 2);
        Assert.Equal("menu_characterSelect_minigame", SceneManager.GetActiveScene().name);
        score.SelfDestruct();
        Play.Frames(1);
        // This uses == rather than Assert.Null because Unity's overloaded operator reports a
        // destroyed object as null while the C# reference is still set.
        Assert.True(score == null);
    }
}

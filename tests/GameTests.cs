/*
 * Plays the Game scene through the Play helpers and checks its rules from the outside. Each test
 * begins a fresh run, loads Menu then Game with StartGame, and then moves stars with PlaceStars or
 * writes the player's concentration directly. It then steps frames with Frames, passing the keys
 * or stick value to hold. The assertions read positions, velocities, child objects, texts, colours
 * and the active scene's name.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class GameTests : Play
{
    [Fact]
    public void LevelHasStarsMapStarsOneLinePerEdgeAndFourWalls()
    {
        StartGame();
        GenerationScript level = Program.Generator;
        GameObject[] stars = GameObject.FindGameObjectsWithTag("Star");
        Assert.Equal(level.numberOfStars, stars.Length);
        // Edges are rebuilt from the map stars' local positions, which the next assertion ties to
        // the stars' world positions.
        Vector2[] onMap = level.mapStars.Select(m => (Vector2)m.transform.localPosition).ToArray();
        // The map panel is 40 by 20 for a field of half-size 20 by 10: map places equal world places.
        Assert.All(stars.Zip(onMap), p => Assert.True(Vector2.Distance(p.First.transform.position, p.Second) < 1e-4f));
        var edges = GenerateEdges.genEdges(onMap);
        Transform parent = level.StarsTransform;
        LineRenderer[] lines = Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).GetComponent<LineRenderer>()).ToArray();
        // genEdges returns a flat list with two ends per edge, so 2n ends must match n
        // LineRenderer children under StarsTransform, in the same order.
        Assert.Equal(edges.Count / 2, lines.Length);
        for (int i = 0; i < lines.Length; i++)
        {
            Assert.Equal(edges[2 * i], (Vector2)lines[i].GetPosition(0));
            Assert.Equal(edges[2 * i + 1], (Vector2)lines[i].GetPosition(1));
        }
        BoxCollider2D[] walls = level.boundsParent.GetComponents<BoxCollider2D>();
        // There are four box colliders on boundsParent, ordered left, right, top, bottom, and
        // centred on the field's edges at x = ±20 and y = ±10.
        Assert.Equal(new[] { new Vector2(-20, 0), new Vector2(20, 0), new Vector2(0, 10), new Vector2(0, -10) }, walls.Select(w => w.offset));
    }

    [Fact]
    public void KeysMoveWithEasingFlipTheSpriteAndAWallStops()
    {
        Player player = StartGame();
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        // After 15 frames of d the speed is still easing up, not near 0 and not near full speed.
        Frames(15, "d");
        Assert.InRange(body.velocity.x, 0.1f, player.speed - 0.1f);
        Frames(30, "d");
        // Thirty more frames reach player.speed exactly, so the ease-in stops at the cap without
        // overshoot.
        Assert.Equal(player.speed, body.velocity.x);
        // With no key passed, the velocity eases down instead of dropping straight to zero.
        Frames(10);
        Assert.InRange(body.velocity.x, 0.1f, player.speed - 0.1f);
        // Two frames of a are enough to reverse the x velocity and mirror the sprite through
        // localScale.x = -1.
        Frames(2, "a");
        Assert.True(body.velocity.x < 0);
        Assert.Equal(-1, player.transform.localScale.x);
        // Holding w for 300 frames drives the player into the top wall, so y must come to rest
        // just short of the inner face.
        Frames(300, "w");
        // The top wall's inner face is at 10 - 5 / 2.
        Assert.InRange(player.transform.position.y, 7, 7.5f);
    }

    [Fact]
    public void AStarWithinReachIsPulledOnceAtHighReeledInAndCounted()
    {
        // The difficulty is saved as 70 before the menu loads, so the Medium band ends at 70.
        PlayerPrefs.SetInt("Difficulty", 70);
        Player player = StartGame();
        // The first star is placed 2 units along x from the start and the second 7, and PlaceStars
        // sends the other three far away.
        GameObject near = PlaceStars(new Vector2(2, 0), new Vector2(7, 0))[0];
        // These frames leave time for the delayed difficulty read noted on StartGame before
        // concentration is written.
        Frames(90);
        player.concentration = 70;
        Frames(1);
        Assert.Equal(Player.States.Medium, player.Concentration);
        // At 70, equal to the difficulty, the level is still Medium and no star is pulled, so all
        // five slots remain filled.
        Assert.Equal(5, player.stars.Count(s => s != null));
        player.concentration = 71;
        Frames(1);
        Assert.Equal(Player.States.High, player.Concentration);
        // Crossing to 71 pulls only the near star: its slot is nulled and it is parented to the
        // player, while the star at 7 stays.
        Assert.Null(player.stars[0]);
        Assert.Equal(4, player.stars.Count(s => s != null));
        Assert.Equal(player.transform, near.transform.parent);
        GameObject mapStar = near.GetComponent<StarScript>().mapStarLink;
        // Distance 1 (sideways offsets count half) takes half a second to reel in.
        Frames(29);
        Assert.True(near != null);
        // The star disappears between the 29th and 31st frame after the pull. Collecting it lowers
        // StarsCount to 4 and gives its map star the Program.Collected material, and the game goes
        // on.
        Frames(2);
        Assert.True(near == null);
        Assert.Equal(4, player.StarsCount);
        Assert.Same(Program.Collected, mapStar.GetComponent<SpriteRenderer>().material);
        Assert.Equal("Game", Scene);
    }

    [Fact]
    public void LastStarBrightensTheWaterAndEndsTheGame()
    {
        Color start = Program.Water.GetColor("WaterColor");
        Player player = StartGame();
        // All five stars lie within about 1.4 of the start, so one High reading pulls every one.
        PlaceStars(new Vector2(1, 0), new Vector2(-1, 0), new Vector2(0, 1), new Vector2(0, -1), new Vector2(1, 1));
        Frames(90);
        player.concentration = 100;
        Frames(60);
        // Within 60 frames StarsCount reaches 0, and the water's blue channel rises above the
        // value read before the run.
        Assert.Equal(0, player.StarsCount);
        Assert.True(Program.Water.GetColor("WaterColor").b > start.b);
        // 120 frames later the End scene is active and the water colour is back to the value
        // captured before StartGame.
        Frames(120);
        Assert.Equal("End", Scene);
        Assert.Equal(start, Program.Water.GetColor("WaterColor"));
    }

    [Fact]
    public void StarsGlowMoreAsThePlayerNears()
    {
        StartGame();
        // The star 10 away along x is expected to glow more than the one 9 away along y, as the
        // radii of 2 and 1.5 below show.
        GameObject[] stars = PlaceStars(new Vector2(2, 0), new Vector2(10, 0), new Vector2(0, 9));
        Frames(1);
        StarScript near = stars[0].GetComponent<StarScript>(), middle = stars[1].GetComponent<StarScript>(), far = stars[2].GetComponent<StarScript>();
        Assert.Equal((1f, 2.75f), (near.GetComponent<SpriteRenderer>().color.a, near.light.pointLightOuterRadius));
        Assert.Equal(((8 - 5f) / 3 + 1, 2f), (middle.Intensity, middle.light.pointLightOuterRadius));
        Assert.Equal((1f / 3, 1.5f), (far.GetComponent<SpriteRenderer>().color.a, far.light.pointLightOuterRadius));
    }

    [Fact]
    public void CompassPointsAtTheNearestStarSkippingCollectedOnes()
    {
        Player player = StartGame();
        PlaceStars(new Vector2(-6, 0), new Vector2(0, 4), new Vector2(0, -5));
        Frames(60);
        Transform arrow = player.GetComponent<CompasScript>().UI_Arrow.transform;
        // The nearest star is (0,4) at 4, ahead of (0,-5) at 5 and (-6,0) at 6, so the arrow's z
        // angle is 0, compared to 3 decimals.
        Assert.Equal(0, arrow.rotation.eulerAngles.z, 3);
        // Nulling slot 1 marks that star collected, so the compass turns to (0,-5), a half turn to
        // 180.
        player.stars[1] = null;
        Frames(60);
        Assert.Equal(180, arrow.rotation.eulerAngles.z, 3);
    }

    [Fact]
    public void MKeyOrGamepadStartTogglesTheMapWhereTheIconFollowsThePlayer()
    {
        Player player = StartGame();
        GameObject map = player.GetComponent<MapScript>().Map;
        Assert.False(map.activeSelf);
        // One frame of m opens the map; on the next call only d is passed, and the map stays open.
        Frames(1, "m");
        Assert.True(map.activeSelf);
        Frames(30, "d");
        // The icon's local x equals the player's world x to 4 decimals, the one-to-one map scale
        // checked in the first test.
        Assert.Equal(player.transform.position.x, player.GetComponent<MapTrackerScript>().PlayerIcon.transform.localPosition.x, 4);
        Frames(1, "m");
        Assert.False(map.activeSelf);
        Frames(1, "start");
        Assert.True(map.activeSelf);
        Assert.Equal("Game", Scene);
    }

    [Fact]
    public void IKeyShowsAndHidesTheReadings()
    {
        Player player = StartGame();
        player.concentration = 42;
        Frames(1, "i");
        // The readings label the values and show them as whole numbers; meditation is 0 because no
        // headset sends data.
        Assert.Equal("Concentration: 42", Program.Readings.textCon.text);
        Assert.Equal("Meditation: 0", Program.Readings.textMed.text);
        Frames(1, "i");
        // A second press of i empties the text.
        Assert.Equal("", Program.Readings.textCon.text);
    }

    [Fact]
    public void LightsTakeTheSceneColourAndIntensity()
    {
        StartGame();
        LightScript lights = Program.Lights;
        Assert.All(new[] { lights.light1, lights.light2, lights.light3 }, l => Assert.Equal((lights.newColor, lights.newIntensity), (l.color, l.intensity)));
    }

    [Fact]
    public void EscapeOrGamepadSelectGoesBackToTheMenu()
    {
        StartGame();
        Frames(1, "escape");
        Assert.Equal("Menu", Scene);
        // A second StartGame in the same test loads Menu and Game afresh before select is tried.
        StartGame();
        Frames(1, "select");
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void GamepadStickMovesAlsoWithNoKeyboard()
    {
        Player player = StartGame();
        // A count of 0 runs no frame and only passes the stick value to Program.Hold.
        Frames(0, "stick=0,-0.5");
        // With Keyboard.current null, the movement has to come from the stick alone.
        Keyboard.current = null;
        for (int i = 0; i < 40; i++)
        {
            // Engine.Frame is called directly because Frames would call Program.Hold again and
            // replace the held stick value.
            Engine.Frame();
        }
        Assert.True(player.transform.position.y < -1);
    }

    [Fact]
    public void ConcentrationLevelsFollowTheDifficultyOrHoldAtZeroWithoutOne()
    {
        Player player = StartGame();
        Frames(90);
        (float, Player.States)[] expected = { (29, Player.States.Low), (30, Player.States.Medium), (70, Player.States.Medium), (70.5f, Player.States.High) };
        foreach ((float concentration, Player.States state) in expected)
        {
            player.concentration = concentration;
            Frames(1);
            Assert.Equal(state, player.Concentration);
        }
        // This fresh run loads Game without the menu, so no difficulty is set, and even 30 counts
        // as High.
        NewRun();
        Load("Game");
        Frames(91);
        Program.Player.concentration = 30;
        Frames(1);
        Assert.Equal(Player.States.High, Program.Player.Concentration);
    }
}

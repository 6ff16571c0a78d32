/*
 * Exercises the puzzle components (levers, pressure plates, door groups, special items, crates,
 * water tiles, the grandma dialogue and the cauldron ending) by building each scene from bare
 * objects and driving it with simulated frames and button presses. The three private builders make
 * a door, a lever wired to a door and a crate, and the tests wire the rest through Set. Most tests
 * call Network first and then spawn players through Player. Presses are followed by one or two
 * frames before anything is asserted.
 */
using System.Linq;
using NPC;
using Objects;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PuzzleTests : World
{
    /// <summary>
    /// The door gets a collider box and an Animator because the lever test reads the collider's
    /// enabled flag and the "IsOpen" animator bool. The default x of 20 keeps the door apart from
    /// objects built at the origin.
    /// </summary>
    private static Door MakeDoor(float x = 20)
    {
        var gameObject = Make("Door", x);
        Box(gameObject);
        gameObject.AddComponent<Animator>();
        return gameObject.AddComponent<Door>();
    }

    /// <summary>
    /// The lever's box is a trigger so a player standing on it can overlap it. Both sprites and the
    /// renderer are assigned so tests can compare the shown sprite by reference. Set hands back the
    /// lever, which lets the helper return it after pointing its "Reference" field at the door.
    /// </summary>
    private static Lever MakeLever(Door door)
    {
        var leverObject = Make("Lever");
        Box(leverObject, trigger: true);
        var lever = leverObject.AddComponent<Lever>();
        lever.spriteActive = new Sprite();
        lever.spriteInactive = new Sprite();
        lever.spriteRenderer = leverObject.AddComponent<SpriteRenderer>();
        return Set(lever, "Reference", door.gameObject);
    }

    /// <summary>
    /// The crate carries the "Crate" tag, a Rigidbody2D and a trigger box, and its _gameObject
    /// field is set by hand to its own object.
    /// </summary>
    private static Crate MakeCrate(float x, float y = 0)
    {
        var gameObject = Make("Crate", x, y, "Crate");
        gameObject.AddComponent<Rigidbody2D>();
        Box(gameObject, trigger: true);
        var crate = gameObject.AddComponent<Crate>();
        crate._gameObject = gameObject;
        return crate;
    }

    [Fact]
    public void LeverPressedByTheHumanTogglesItsDoorAndSprite()
    {
        // The human at the origin overlaps the lever, so each press toggles the door. Two frames
        // pass before each check. The test expects open to disable the door's collider and show
        // the active sprite, and a second press to reverse all four.
        Network();
        var door = MakeDoor();
        var lever = MakeLever(door);
        Player(0, human: true);

        Engine.Press("Interaction");
        Engine.Frames(2);
        Assert.True(door.isOpen.Value);
        Assert.False(door.GetComponent<BoxCollider2D>().enabled);
        Assert.True(door.GetComponent<Animator>().GetBool("IsOpen"));
        Assert.Same(lever.spriteActive, lever.spriteRenderer.sprite);

        Engine.Press("Interaction");
        Engine.Frames(2);
        Assert.False(door.isOpen.Value);
        Assert.True(door.GetComponent<BoxCollider2D>().enabled);
        Assert.False(door.GetComponent<Animator>().GetBool("IsOpen"));
        Assert.Same(lever.spriteInactive, lever.spriteRenderer.sprite);
    }

    [Fact]
    public void LeverIgnoresTheDogAndDisarmsWhenTheHumanLeaves()
    {
        Network();
        var door = MakeDoor();
        MakeLever(door);
        var human = Player(0, human: true);
        Engine.Frame();
        // After the human has been registered for one frame it is moved to x = 10, off the lever.
        // The dog (Player 1) then presses, and the door must stay shut.
        human.transform.position = new Vector3(10, 0);
        Player(1, human: false);
        Engine.Frame();
        Engine.Press("Interaction");
        Engine.Frame();

        Assert.False(door.isOpen.Value);
    }

    [Theory]
    [InlineData("Player")]
    [InlineData("Crate")]
    public void PressurePlateOpensItsDoorWhileSomethingRestsOnIt(string tag)
    {
        Network();
        var door = MakeDoor();
        var plateObject = Make("Plate");
        Box(plateObject, trigger: true);
        var plate = plateObject.AddComponent<PressurePlate>();
        plate.spriteActive = new Sprite();
        plate.spriteInactive = new Sprite();
        plate.spriteRenderer = plateObject.AddComponent<SpriteRenderer>();
        Set(plate, "Reference", door.gameObject);
        // The weight is either a human player or a crate at the origin, so it sits on the plate.
        // Moving it to x = 10 afterwards must close the door and restore the inactive sprite.
        var weight = tag == "Player" ? Player(0, human: true).gameObject : MakeCrate(0).gameObject;
        Engine.Frames(2);
        Assert.True(door.isOpen.Value);
        Assert.Same(plate.spriteActive, plate.spriteRenderer.sprite);

        weight.transform.position = new Vector3(10, 0);
        Engine.Frames(2);
        Assert.False(door.isOpen.Value);
        Assert.Same(plate.spriteInactive, plate.spriteRenderer.sprite);
    }

    [Theory]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    [InlineData(8)]
    [InlineData(36)]
    public void DoorGroupOpensOnlyOnceEveryDoorIsOpen(int count)
    {
        var group = Make("Group");
        // Counts 2 and 3 fall through to the plain DoorsController, while 4, 8 and 36 use the
        // sized variants. Each controller is filled through fields named Door1 to DoorN (the
        // object) and Door1D to DoorND (the Door component).
        Behaviour controller = count switch
        {
            4 => group.AddComponent<DoorsController4>(),
            8 => group.AddComponent<DoorsController8>(),
            36 => group.AddComponent<DoorsController36>(),
            _ => group.AddComponent<DoorsController>()
        };
        // Doors are spread out at x = 2, 4, …, 2·count, so 36 doors end at x = 72.
        var doors = Enumerable.Range(1, count).Select(i => MakeDoor(i * 2)).ToArray();
        for (var i = 0; i < count; i++)
        {
            Set(controller, $"Door{i + 1}", doors[i].gameObject);
            Set(controller, $"Door{i + 1}D", doors[i]);
        }
        var always = Make("DoorAlwaysOpen").AddComponent<Animator>();
        Set(controller, "DoorAlwaysOpen", always.gameObject);
        // All doors but the last are opened first. For example, with count 4 three doors are
        // opened through PPEnable and every door must stay active while the always-open animator
        // stays shut. Only ObjectAction on the fourth door may deactivate all four and open it.
        doors.Take(count - 1).ToList().ForEach(d => d.PPEnable());
        Engine.Frame();
        Assert.All(doors, d => Assert.True(d.gameObject.activeSelf));
        Assert.False(always.GetBool("IsOpen"));

        doors[count - 1].ObjectAction();
        Engine.Frame();
        Assert.All(doors, d => Assert.False(d.gameObject.activeSelf));
        Assert.True(always.GetBool("IsOpen"));
    }

    [Fact]
    public void SpecialItemTakenByAPlayerOpensTheDoorOnTheHost()
    {
        Network();
        var door = MakeDoor();
        var item = Make("Item", tag: "Item");
        // The item tagged "Item" is a separate object. The SpecialItem sits on the pedestal's
        // trigger box and points at the door.
        Box(Make("Pedestal"), trigger: true).gameObject.AddComponent<SpecialItem>().Reference = door.gameObject;
        Player(0, human: true);
        Engine.Press("Interaction");
        // The first press is processed in a client-side frame and must leave the item in place.
        // The second, in a host frame, must hide the item and open the door.
        Engine.FrameAsClient();
        Assert.True(item.activeSelf);

        Engine.Press("Interaction");
        Engine.Frame();

        Assert.False(item.activeSelf);
        Assert.True(door.isOpen.Value);
    }

    [Fact]
    public void CratePushedByTheHumanSlidesAboutThreeUnitsAway()
    {
        Network();
        var crate = MakeCrate(0);
        // The human stands 0.8 units left of the crate. After 40 frames the crate is expected at x
        // = 3 within two decimal places, with y unchanged.
        Player(0, human: true, x: -0.8f);
        Engine.Frame();
        Engine.Press("Interaction");
        Engine.Frames(40);

        Assert.Equal(3, crate.transform.position.x, 2);
        Assert.Equal(0, crate.transform.position.y);
    }

    [Fact]
    public void CrateIsPushedByABarkWithoutAButton()
    {
        var crate = MakeCrate(0, 5);
        // The bark object sits 0.8 units to the right at the same height. No button is pressed,
        // yet the crate must end near x = −3, pushed away from the bark.
        Box(Make("Woof(Clone)", 0.8f, 5, "Bark"), trigger: true);
        Engine.Frames(40);

        Assert.Equal(-3, crate.transform.position.x, 2);
        Assert.Equal(5, crate.transform.position.y);
    }

    [Fact]
    public void OnlyTheHumanBesideACrateArmsItForTheInteractionPush()
    {
        Network();
        // The barked crate at height 20 shows that barks still work in this scene. The other crate
        // has only the dog beside it, because the human is at (10, 10), so the interaction press
        // must leave it at x = 0.
        var barked = MakeCrate(0, 20);
        Box(Make("Woof(Clone)", 0.8f, 20, "Bark"), trigger: true);
        var crate = MakeCrate(0);
        Player(1, human: false, x: -0.8f);
        Player(0, human: true, x: 10, y: 10);
        Engine.Frames(40);
        Engine.Press("Interaction");
        Engine.Frames(40);

        Assert.Equal(-3, barked.transform.position.x, 2);
        Assert.Equal(0, crate.transform.position.x);
    }

    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void CrateStaysWhenAnotherCrateIsInTheWayOrTheHumanIsGrabbing(bool blocked, bool grabbing)
    {
        Network();
        var crate = MakeCrate(0);
        if (blocked)
        {
            // The second crate at (4.5, 1.4) sits in the path a push would take toward x = 3.
            MakeCrate(4.5f, 1.4f);
        }
        // The human's grab flag is set straight on the returned player. The two inline cases check
        // blocking and grabbing separately.
        Player(0, human: true, x: -0.8f).grab = grabbing;
        Engine.Frame();
        Engine.Press("Interaction");
        Engine.Frames(40);

        Assert.Equal(0, crate.transform.position.x);
    }

    [Fact]
    public void WaterTileTurnsToGroundUnderACrate()
    {
        Network();
        var water = Make("Water").AddComponent<Water>();
        // The tile is a child of the Water object at x = 3. Its replacement ground tile starts
        // inactive and is handed over through the "newTile" field.
        var tile = Make("WaterTile", 3, 0, parent: water.gameObject);
        Box(tile, trigger: true);
        var newTile = Make("Ground", 3, 0);
        newTile.SetActive(false);
        Set(tile.AddComponent<WaterTile>(), "newTile", newTile);
        var crate = MakeCrate(3);
        // The test expects a crate dropped on the tile to vanish and the ground tile to take the
        // water tile's place.
        Engine.Frames(2);

        Assert.False(crate.gameObject.activeSelf);
        Assert.True(newTile.activeSelf);
        Assert.False(tile.activeSelf);
    }

    [Fact]
    public void GrandmaTalksThroughHerSentencesThenOpensHerDoorForGood()
    {
        Network();
        var door = MakeDoor();
        var grandma = Make("Grandma");
        Box(grandma, trigger: true, size: 3);
        var bubble = Make("Bubble", 0, 2);
        // Set is chained, so the InteractWithGrandma component receives both the door and the
        // bubble before it is kept as npc.
        var npc = Set(Set(grandma.AddComponent<InteractWithGrandma>(), "door", door.gameObject), "bubble", bubble);
        var dialogue = Make("Dialogue", parent: bubble);
        var text = dialogue.AddComponent<TextMeshProUGUI>();
        var talk = Set(Set(dialogue.AddComponent<GoingThroughDialogue>(), "text", text), "npc", grandma);
        // With two sentences, the third press is expected to hide the dialogue and bubble and open
        // the door.
        talk.sentences = new[] { "Hello, dear.", "Take this." };
        Player(0, human: true);
        Engine.Frame();
        Assert.False(bubble.activeSelf);

        Engine.Press("Interaction");
        Engine.Frames(2);
        Assert.True(npc.isInteracting.Value);
        Assert.True(bubble.activeSelf);
        Assert.Equal("Hello, dear.", text.text);

        Engine.Press("Interaction");
        Engine.Frames(2);
        Assert.Equal("Take this.", text.text);

        Engine.Press("Interaction");
        Engine.Frames(2);
        Assert.False(dialogue.activeSelf);
        Assert.False(bubble.activeSelf);
        Assert.True(door.isOpen.Value);

        // The door is shut through PPDisable and the human presses again. The door must still
        // report open and the bubble must stay hidden, which means the conversation does not
        // restart.
        door.PPDisable();
        Engine.Press("Interaction");
        Engine.Frames(2);
        Assert.False(bubble.activeSelf);
        Assert.True(door.isOpen.Value);
    }

    [Fact]
    public void CauldronPlaysTheFirstEndingFreezesThePlayersAndReturnsToTheMenu()
    {
        Network();
        Engine.ConnectClient(1);
        SceneManager.LoadScene("Zone 4", LoadSceneMode.Single);
        // Zone 4 is loaded first. The host's human and the client's dog both overlap the cauldron,
        // and a horizontal axis of 1 is applied.
        Box(Make("Cauldron"), trigger: true, size: 3).gameObject.AddComponent<Chauldron>();
        var host = Player(0, human: true);
        var client = Player(1, human: false);
        Engine.SetAxis("Horizontal", 1);
        Engine.Frames(2);

        // Only the host's human animator must enter "isEnding". Both players' a flags must be set,
        // and the host's velocity must be zero despite the input axis.
        Assert.True(host.human.GetComponent<Animator>().GetBool("isEnding"));
        Assert.False(client.dog.GetComponent<Animator>().GetBool("isEnding"));
        Assert.True(host.a && client.a);
        Assert.Equal(Vector2.zero, host.GetComponent<Rigidbody2D>().velocity);

        // The scene is still Zone 4 after 742 frames in total and must be the Menu by frame 762.
        Engine.Frames(740);
        Assert.Equal("Zone 4", SceneManager.GetActiveScene().name);
        Engine.Frames(20);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }
}

using StandIn;
using UnityEngine;
using Xunit;

public class PuzzleTests : World
{
    private static Door MakeDoor(float x = 20)
    {
        var gameObject = Make("Door", x);
        Box(gameObject);
        gameObject.AddComponent<Animator>();
        return gameObject.AddComponent<Door>();
    }

    [Fact]
    public void LeverPressedByTheHumanTogglesItsDoorAndSprite()
    {
        Network();
        var door = MakeDoor();
        var leverObject = Make("Lever");
        Box(leverObject, trigger: true);
        var lever = leverObject.AddComponent<Lever>();
        var active = new Sprite();
        lever.spriteActive = active;
        lever.spriteInactive = new Sprite();
        lever.spriteRenderer = leverObject.AddComponent<SpriteRenderer>();
        Set(lever, "Reference", door.gameObject);
        Player(0, human: true);

        Engine.Press("Interaction");
        Engine.Frames(2);

        Assert.True(door.isOpen.Value);
        Assert.False(door.GetComponent<BoxCollider2D>().enabled);
        Assert.True(door.GetComponent<Animator>().GetBool("IsOpen"));
        Assert.Same(active, lever.spriteRenderer.sprite);
    }
}

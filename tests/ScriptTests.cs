/*
 * Tests two scripts on objects built by hand, outside the scene. The camera script, run for a few
 * frames, must set the aspect to 0.5625 (9 / 16) and disable itself. A card cloned from an
 * inactive template, parented to a seat and given a spot and a face, must reach that spot and lose
 * its Rigidbody2D. It must show the face only when told to flip. Tests run one at a time because
 * Simulation's state is static.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScriptTests
{
    [Fact]
    public void AspectSetsNineBySixteenAndDisablesItself()
    {
        var camera = new GameObject("Camera");
        camera.AddComponent<Camera>();
        var script = camera.AddComponent<aspect>();
        Simulation.Run(0.1f);
        Assert.Equal(0.5625f, camera.GetComponent<Camera>().aspect);
        Assert.False(script.enabled);
    }

    [Fact]
    public void CardFliesDownToItsSpotAndFlipsOnlyWhenAsked()
    {
        var seat = new GameObject("Seat");
        var template = new GameObject("Card");
        template.SetActive(false);
        template.transform.position = new Vector3(0, 100, 0);
        var back = new Sprite { name = "back" };
        var face = new Sprite { name = "face" };
        template.AddComponent<Image>().sprite = back;
        template.AddComponent<FlyToLocation>();
        template.AddComponent<Rigidbody2D>();
        foreach (bool flip in new[] { true, false })
        {
            // Each pass clones the template anew, so the second card again starts at (0, 100) with
            // the back sprite.
            var card = Object.Instantiate(template.GetComponent<Image>());
            card.transform.SetParent(seat.transform);
            var fly = card.GetComponent<FlyToLocation>();
            fly.x = 30;
            fly.y = -50;
            fly.Image = face;
            fly.toFlipOver = flip;
            card.gameObject.SetActive(true);
            Simulation.Run(3);
            Assert.Equal(30, card.transform.localPosition.x);
            Assert.Equal(-50, card.transform.localPosition.y);
            Assert.Null(card.GetComponent<Rigidbody2D>());
            Assert.Same(flip ? face : back, card.sprite);
        }
        Assert.False(template.activeSelf);
    }
}

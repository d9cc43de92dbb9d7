/*
 * Checks homeScript's levelling and earthquake on a fresh example scene, which the constructor
 * runs for one frame before each test.
 */
using UnityEngine;
using Xunit;

public class homeScriptTest {
    homeScript home;

    public homeScriptTest() {
        home = new exampleScene().home;
        Engine.Step(1 / 60f);
    }

    [Fact]
    public void levelsUpAtEachThresholdUpToTheLast() {
        Assert.Equal("3", home.launcherValue.text);
        home.expAdd(true);
        home.expAdd(false);
        home.expAdd(true);
        Assert.Equal(0, home.level);
        // Three calls leave the level at 0, and the fourth raises it to 1.
        home.expAdd(true);
        Engine.Run(1);
        Assert.Equal(1, home.level);
        Assert.Equal("4", home.launcherValue.text);
        Assert.Equal(1f, home.alert.GetComponent<SpriteRenderer>().color.a);

        // Twenty more calls stop at level 3; in each checked case the counter reads 3 plus the
        // level, here 6.
        for (int i = 0; i < 20; i++) home.expAdd(true);
        Assert.Equal(3, home.level);
        Assert.Equal("6", home.launcherValue.text);
    }

    [Fact]
    public void earthquakeShakesThenLeavesHomeWhereItStood() {
        // Offsets stay within the 0.05 amplitude, and home is back at zero within 0.2 s.
        home.earthquake(0.05f, 0.1f);
        Engine.Step(1 / 60f);
        Assert.NotEqual(Vector3.zero, home.transform.localPosition);
        Assert.InRange(home.transform.localPosition.x, -0.05f, 0.05f);
        Assert.InRange(home.transform.localPosition.y, -0.05f, 0.05f);
        Engine.Run(0.2f);
        Assert.Equal(Vector3.zero, home.transform.localPosition);
    }
}

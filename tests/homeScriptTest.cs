using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class homeScriptTest {
    homeScript home;

    public homeScriptTest() {
        Engine.Reset();
        GameObject obj = new GameObject("Home") { tag = "Home" };
        obj.transform.localPosition = new Vector2(1, 2);
        home = obj.AddComponent<homeScript>();
        GameObject prefab = new GameObject();
        prefab.SetActive(false);
        home.enemyPrefab = home.cloudPrefab = prefab;
        home.alert = new GameObject();
        home.alert.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        home.launcherValue = new GameObject().AddComponent<Text>();
        home.scenario = new GameObject().AddComponent<scenarioScript>();
        home.scenario.MainText = new GameObject().AddComponent<Text>();
        home.scenario.textSeClip = new AudioClip[10];
        home.scenario.sePlayerArray = new AudioSource[5];
        for (int i = 0; i < 10; i++) home.scenario.textSeClip[i] = AudioClip.Create("se" + i, 4410, 1, 44100, false);
        for (int i = 0; i < 5; i++) home.scenario.sePlayerArray[i] = new GameObject().AddComponent<AudioSource>();
        Engine.Step(1 / 60f);
    }

    [Fact]
    public void levelsUpAtEachThresholdUpToTheLast() {
        Assert.Equal("3", home.launcherValue.text);
        home.expAdd(true);
        home.expAdd(false);
        home.expAdd(true);
        Assert.Equal(0, home.level);
        home.expAdd(true);
        Engine.Run(1);
        Assert.Equal(1, home.level);
        Assert.Equal("4", home.launcherValue.text);
        Assert.Equal(1f, home.alert.GetComponent<SpriteRenderer>().color.a);

        for (int i = 0; i < 20; i++) home.expAdd(true);
        Assert.Equal(3, home.level);
        Assert.Equal("6", home.launcherValue.text);
    }

    [Fact]
    public void earthquakeShakesThenLeavesHomeWhereItStood() {
        home.earthquake(0.05f, 0.1f);
        Engine.Step(1 / 60f);
        Assert.InRange(home.transform.localPosition.x, 0.95f, 1.05f);
        Assert.InRange(home.transform.localPosition.y, 1.95f, 2.05f);
        Engine.Run(0.2f);
        Assert.Equal(new Vector3(1, 2, 0), home.transform.localPosition);
    }

    [Fact]
    public void memoryTypesTheLevelsStoryAndEndsAfterItsLastPage() {
        home.memoryTransition(true);
        Assert.True(home.isMemory);
        Engine.Run(0.3f);
        Assert.StartsWith("I was", home.scenario.MainText.text);
        Assert.NotEqual("I was built to watch the sky.", home.scenario.MainText.text);
        Engine.Run(2);
        Assert.Equal("I was built to watch the sky.", home.scenario.MainText.text);

        for (int page = 1; page < 4; page++) {
            home.scenario.mainButton();
            Engine.Run(4);
        }
        Assert.True(home.isMemory);
        Assert.Equal("I have counted sheep ever since.", home.scenario.MainText.text);
        home.scenario.mainButton();
        Assert.False(home.isMemory);
        Assert.Equal(string.Empty, home.scenario.MainText.text);
    }
}

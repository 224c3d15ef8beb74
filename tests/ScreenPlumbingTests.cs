/*
 * Tests three UI helpers, each on a scene emptied by TestGame.Reset. SimpleObjectPool reuse,
 * UITextTypeWriter finishing with its callback, and SceneLoader leaving out popup scenes by
 * payment model.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ScreenPlumbingTests
{
    [Fact]
    public void PoolHandsBackReturnedObjectsBeforeMakingNewOnes()
    {
        TestGame.Reset();
        SimpleObjectPool pool = Scenes.Add<SimpleObjectPool>(null);
        pool.prefab = GameObject.CreatePrefab("entry");
        GameObject first = pool.GetObject();
        pool.ReturnObject(first);
        Assert.False(first.activeSelf);
        // The returned object is handed out first; the pool is then empty, so the next call makes
        // a new one.
        Assert.Same(first, pool.GetObject());
        Assert.NotSame(first, pool.GetObject());
        Assert.True(first.activeSelf);
    }

    [Fact]
    public void TypeWriterEndsOnTheWholeTextAndCallsBack()
    {
        TestGame.Reset();
        UITextTypeWriter writer = Scenes.Add<UITextTypeWriter>(null);
        bool done = false;
        writer.TypeText("Level cleared", () => done = true);
        EngineLoop.Step();
        // After one step the text is only partly typed.
        Assert.NotEqual("Level cleared", writer.GetComponent<Text>().text);
        EngineLoop.Run(2);
        Assert.True(done);
        Assert.Equal("Level cleared", writer.GetComponent<Text>().text);
    }

    [Fact]
    public void SceneLoaderSkipsThePopupsAPremiumPlayerCannotReachAndReportsOnce()
    {
        TestGame.Reset();
        var loaded = new List<string>();
        // Each registered scene appends its own name when it loads, which records the load order.
        foreach (string scene in new[] { "A", "B", "Premium", "Insale" }) SceneManager.RegisterScene(scene, () => loaded.Add(scene));
        SceneLoader loader = Scenes.Set(Scenes.Add<SceneLoader>(null), "_uiScenes", new List<string> { "A", "B" }, "_premiumPopupScene", "Premium", "_freeInsalePopupScene", "Insale");
        int reported = 0;
        loader.OnAllScenesLoaded += () => reported++;
        // The Ads model excludes only the insale popup, so A, B and the premium popup load, and
        // OnAllScenesLoaded fires once.
        loader.AddSceneExceptionsFromPaymentModel(PaymentModel.Ads);
        loader.LoadUIScenes();
        EngineLoop.Run(1);
        Assert.Equal(new[] { "A", "B", "Premium" }, loaded);
        Assert.Equal(1, reported);

        // Premium adds exclusions for both its own model and FreeInsale.
        loader.AddSceneExceptionsFromPaymentModel(PaymentModel.Premium);
        Assert.Contains(PaymentModel.Premium, loader.GetSceneExceptions);
        Assert.Contains(PaymentModel.FreeInsale, loader.GetSceneExceptions);
    }
}

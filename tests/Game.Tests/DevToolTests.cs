/*
 * Drives the developer test scene with host key and GUI commands and checks their effects. Keypad
 * 7 makes an order whose file appears in a payment-server folder under the temp directory, and
 * keypads 8 and 9 make an order's file go away. A GUI line sets the camera effect's intensity,
 * Alpha1 loads the scene again, and a GUI button loads the lobby.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DevToolTests
{
    static readonly string PaymentServer = Path.Combine(Path.GetTempPath(), "stand-in-payment-server");

    [Fact]
    public void TestSceneSendsPaymentCallsAndLoadsScenes()
    {
        GameRun.Start();
        GameHost.Start(GameRun.Data, 2);
        GameRun.Do("wait 0.1", "key Keypad7", "wait 0.1");
        TestNohScript test = Object.FindObjectOfType<TestNohScript>();
        string order = test.order_notify.order_id;
        Assert.True(File.Exists(Path.Combine(PaymentServer, order)));
        GameRun.Do("key Keypad8", "wait 0.1");
        Assert.False(File.Exists(Path.Combine(PaymentServer, order)));
        GameRun.Do("key Keypad7", "wait 0.1");
        // The old id is read as the first argument before the assignment runs, so this compares
        // the first order with the second and leaves the second id in order for the Keypad9 check.
        Assert.NotEqual(order, order = test.order_notify.order_id);
        GameRun.Do("key Keypad9", "wait 0.1");
        Assert.False(File.Exists(Path.Combine(PaymentServer, order)));

        GameRun.Do("gui \"intensity 50\"");
        Assert.Equal(50f, Object.FindObjectOfType<TestCameraEffect>().intensity);
        GameRun.Do("key Alpha1", "wait 0.1");
        // A different TestNohScript instance shows that the scene was loaded again.
        Assert.NotSame(test, Object.FindObjectOfType<TestNohScript>());
        GameRun.Do("gui \"Load Scene 2\"", "wait 0.5");
        Assert.Equal((int)SceneName.Lobby, SceneManager.GetActiveScene().buildIndex);
    }
}

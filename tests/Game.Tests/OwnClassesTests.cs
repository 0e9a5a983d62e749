/*
 * Tests single classes without playing a level: TextManager's lookups and language index, a
 * cancelled payment answer passing through SinomogoPayManager into the Payments events, and
 * TouchManager handing touch and mouse input to a game. Every test begins with EngineHost.Reset so
 * static state from earlier tests is cleared, and tests that change static settings or events
 * restore them in a finally block.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, which these need because they share the
    /// engine host and static singletons.
    /// </summary>
    [Collection("Engine")]
    public class OwnClassesTests
    {
        [Fact]
        public void TextManagerLooksUpAndFillsInTexts()
        {
            EngineHost.Reset();
            TextManager.setCurrentLanguageIndex(0);
            TextManager tm = TextManager.Instance;
            Assert.Equal(TextManager.LANGUAGE.EN, TextManager.CURRENT_LANGUAGE);
            Assert.Equal("OK", tm.getText("TID_OK"));
            Assert.Equal("Unlock for 100", tm.getText(Collectible.ID_TID_UNLOCK_FOR, new string[] { "100" }));
            Assert.Equal("ANNA sent you 1 heart!", tm.getText("TID_MESSAGE_HEART", new string[] { "ANNA", "1" }));
            Assert.Equal("Connection failed", tm.getText("TID_FAILED_TO CONNECT_TITLE"));
            Assert.Equal("Watch out! The boss can heal itself.", tm.getText("TID_TUTORIAL_BOSS_ABILITY_50_1", true, 0));
            // An unknown id comes back as the id itself, with or without fill-in values.
            Assert.Equal("TID_NO_SUCH_TEXT", tm.getText("TID_NO_SUCH_TEXT"));
            Assert.Equal("TID_NO_SUCH_TEXT", tm.getText("TID_NO_SUCH_TEXT", new string[] { "1" }));
        }

        [Fact]
        public void OtherLanguagesFallBackToEnglishAndTheIndexWraps()
        {
            EngineHost.Reset();
            try
            {
                // One past EN and one before EN both land on ZH, so the index wraps around the
                // language list, and ZH still answers "Start" in English.
                TextManager.setCurrentLanguageIndex((byte)TextManager.LANGUAGE.EN + 1);
                Assert.Equal(TextManager.LANGUAGE.ZH, TextManager.CURRENT_LANGUAGE);
                Assert.Equal("Start", TextManager.Instance.getText("TID_START"));
                TextManager.setCurrentLanguageIndex((byte)TextManager.LANGUAGE.EN - 1);
                Assert.Equal(TextManager.LANGUAGE.ZH, TextManager.CURRENT_LANGUAGE);
            }
            finally
            {
                // CURRENT_LANGUAGE is static, so English is put back for the tests that follow.
                TextManager.setCurrentLanguageIndex(0);
            }
        }

        [Fact]
        public void SinomogoCancelAnswerTakesPaymentsCancelPath()
        {
            EngineHost.Reset();
            // The object is given this name because the late answer below finds it by name.
            new GameObject("SinomogoPayManager").AddComponent<SinomogoPayManager>();
            Assert.NotNull(SinomogoPayManager.instance);
            Payments.init();
            // Kept to prove that a cancel credits no gold.
            int gold = Payments.GetGoldBalance();

            var cancelled = new List<string>();
            var other = new List<string>();
            System.Action<string> onCancel = id => cancelled.Add(id);
            System.Action<string> onOther = id => other.Add(id);
            Payments.onPurchaseCancelled += onCancel;
            // Complete and failed share one list, so any answer other than cancel shows up in
            // other.
            Payments.onPurchaseComplete += onOther;
            Payments.onPurchaseFailed += onOther;
            try
            {
                PurchasableItemMulti item = Payments.AllPurchasableItems[0];
                // The asserts follow with no frames run, so the cancel event must fire before
                // initiatePurchase returns.
                SinoMoGoPayPlugin.answerNextPayWith("CANCEL");
                Payments.initiatePurchase(item);

                Assert.Equal(new[] { item.Id }, cancelled);
                Assert.Empty(other);
                Assert.Equal(gold, Payments.GetGoldBalance());

                // The listeners are gone, so a late answer changes nothing.
                GameObject.Find("SinomogoPayManager").SendMessage("PayResult", "{\"PAY_FLAG\":\"CANCEL\",\"PRODUCT_ID\":\"x\",\"COUNT\":1}");
                // Still one entry: the unsubscribed listeners saw nothing.
                Assert.Single(cancelled);
            }
            finally
            {
                // The events are static, so the listeners are removed even when an assert fails.
                Payments.onPurchaseCancelled -= onCancel;
                Payments.onPurchaseComplete -= onOther;
                Payments.onPurchaseFailed -= onOther;
            }
        }

        /// <summary>
        /// Records each touch as "Phase@x,y" so a test can compare the whole sequence as strings.
        /// </summary>
        class FakeGame : GameBase
        {
            public readonly List<string> Inputs = new List<string>();

            public override void handleTouchInput(Vector2 touchPos, TouchPhase phase)
            {
                Inputs.Add(phase + "@" + touchPos.x + "," + touchPos.y);
            }
        }

        [Fact]
        public void TouchManagerHandsTouchesToTheGame()
        {
            EngineHost.Reset();
            TouchManager touch = new GameObject("GameManager").AddComponent<TouchManager>();
            FakeGame game = new FakeGame();
            touch.setGame(game);

            EngineHost.TouchBegin(100, 200);
            EngineHost.TouchMove(150, 210);
            EngineHost.TouchEnd(160, 220);
            // The input is queued before any frame runs; the frames let TouchManager read it and
            // pass it on.
            EngineHost.RunFrames(5);

            // Phases arrive in order and positions reach the game unchanged.
            Assert.Equal(new[] { "Began@100,200", "Moved@150,210", "Ended@160,220" }, game.Inputs);
        }

        [Fact]
        public void TouchManagerTurnsTheMouseIntoTouchPhases()
        {
            EngineHost.Reset();
            TouchManager touch = new GameObject("GameManager").AddComponent<TouchManager>();
            FakeGame game = new FakeGame();
            touch.setGame(game);

            EngineHost.MouseDown(10, 20);
            EngineHost.MouseMove(30, 40);
            EngineHost.MouseUp(50, 60);
            EngineHost.RunFrames(5);

            // Mouse down, move and up become Began, Moved and Ended, with the same coordinates.
            Assert.Equal(new[] { "Began@10,20", "Moved@30,40", "Ended@50,60" }, game.Inputs);
        }
    }
}

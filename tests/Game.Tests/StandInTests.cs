using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using com.valnoza.services.account;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The jobs that rest on the engine and plug-in stand-ins, through the game's own classes.
    public class StandInTests
    {
        [Fact]
        public void RequestPayloadAndSignature()
        {
            var request = new SetLevelInfoRequest("u1", new Dictionary<string, int> { { "5", 3 }, { "6", 1 } });
            JSONClass json = new JSONClass();
            request.WriteTo(json);
            string payload = json.ToString();
            // The history dictionary is written as an array of one-key objects, in insertion
            // order.
            Assert.Equal("{\"uid\":\"u1\",\"history\":[{\"5\":3},{\"6\":1}]}", payload);

            // The hash input is the message type (5 here), the payload, the password and a fixed
            // string, joined by '#'.
            byte[] hash = new SHA1Managed().ComputeHash(Encoding.UTF8.GetBytes("5#" + payload + "#pw#SHARED_SECRET_PLACEHOLDER"));
            string expected = System.BitConverter.ToString(hash).Replace("-", "").ToLower();
            // Both sides are lowercased, so the signature's hex case does not matter.
            Assert.Equal(expected, request.CalculateSignatureString(request.MessageType, "pw", payload).ToLower());
        }

        [Fact]
        public void TweenMovesAnObjectToWhereItWasPlaced()
        {
            EngineHost.Reset();
            GameObject go = new GameObject("Tweened");
            // The tweener is added while the object is inactive, so that on activation it takes
            // the placed position (10, 20, 0) as its end and jumps to _From.
            go.SetActive(false);
            go.transform.localPosition = new Vector3(10, 20, 0);
            EasyTweener tweener = go.AddComponent<EasyTweener>();
            tweener._From = Vector3.zero;
            tweener._Time = 1f;
            go.SetActive(true);
            Assert.Equal(Vector3.zero, go.transform.localPosition);

            EngineHost.RunFrames(15);
            Vector3 half = go.transform.localPosition;
            // After 15 frames x has left 0 but not reached 10; after 45 frames it must have
            // arrived.
            Assert.True(half.x > 0 && half.x != 10);
            EngineHost.RunFrames(30);
            Assert.Equal(new Vector3(10, 20, 0), go.transform.localPosition);
            Assert.Empty(EngineHost.Errors);
        }
    }
}

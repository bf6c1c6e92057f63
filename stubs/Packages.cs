// Stand-ins for Unity UI's Button, Unity Ads and the Standard Assets' CrossPlatformInput. Not the packages.
using System;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent
        {
            event Action calls;
            public void AddListener(Action call) => calls += call;
            public void Invoke() => calls?.Invoke();
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.Advertisements
{
    /// <summary>No ad service: Show writes a line that an ad was shown.</summary>
    public static class Advertisement
    {
        public static void Show() => Console.WriteLine("[ad] an ad was shown");
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    /// <summary>Hands on to Input: no touch controls.</summary>
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name) => Input.GetAxis(name);
        public static bool GetButtonDown(string name) => Input.GetButtonDown(name);
        public static bool GetButtonUp(string name) => Input.GetButtonUp(name);
    }
}

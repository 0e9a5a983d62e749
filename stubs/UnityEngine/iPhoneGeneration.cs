// Stands in for Unity's iPhoneGeneration (the iOS device model).
namespace UnityEngine
{
    public enum iPhoneGeneration
    {
        Unknown, iPhone3G, iPhone3GS, iPodTouch1Gen, iPodTouch2Gen, iPodTouch3Gen, iPodTouchUnknown,
        iPhone4, iPhone4S, iPodTouch4Gen, iPhone5, iPhone5C, iPhone5S, iPodTouch5Gen,
        iPad1Gen, iPad2Gen, iPad3Gen, iPad4Gen, iPadAir1, iPadMini1Gen, iPadMini2Gen
    }
}

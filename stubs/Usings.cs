// Stand-in for Unity: one type in each namespace that the scripts name only in `using` lines
// (UnityEngine.Serialization, UnityEngine.PlayerLoop, Unity.Collections.LowLevel.Unsafe).
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute
    {
    }
}

namespace UnityEngine.PlayerLoop
{
    public struct PlayerLoopSystem
    {
    }
}

namespace Unity.Collections.LowLevel.Unsafe
{
    public static class UnsafeUtility
    {
    }
}

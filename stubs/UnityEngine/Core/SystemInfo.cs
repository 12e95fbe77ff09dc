// Stand-in for Unity's engine API (UnityEngine.SystemInfo): plain headless replacement, not the real engine.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel => Environment.MachineName;

        public static string operatingSystem => RuntimeInformation.OSDescription;
    }
}

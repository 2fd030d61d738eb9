using System;
using System.Runtime.InteropServices;

namespace NimUtility
{
    /// <summary>
    /// Carries a managed delegate through native code as a user_data pointer, so that a static
    /// callback can call it back.
    /// </summary>
    public static class DelegateConverter
    {
        public static IntPtr ConvertToIntPtr(Delegate d)
        {
            if (d == null)
            {
                return IntPtr.Zero;
            }
            return GCHandle.ToIntPtr(GCHandle.Alloc(d));
        }

        public static void Invoke<T>(IntPtr ptr, params object[] args) where T : Delegate
        {
            ((T)GCHandle.FromIntPtr(ptr).Target).DynamicInvoke(args);
        }
    }
}

// Stand-in for the Google Sign-In for Unity plugin's types that the game's copy of its NativeFuture
// (src/Google/Impl/InstallGooglePlayGamesBridge.cs) builds on. The plugin's native
// library is not here and none is loaded: the native table is plain methods that answer as a
// sign-in the user cancelled (not pending, status Canceled, no user). The plugin's internal types
// are public here because the game's file lives in another assembly.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Google
{
    /// <summary>The values are the native status codes (Google's common status codes).</summary>
    public enum GoogleSignInStatusCode
    {
        Success = 0,
        Canceled = 16,
    }

    public class GoogleSignInUser
    {
        public string AuthCode { get; set; }
        public string Email { get; set; }
        public string IdToken { get; set; }
        public string DisplayName { get; set; }
        public string GivenName { get; set; }
        public string FamilyName { get; set; }
        public Uri ImageUrl { get; set; }
        public string UserId { get; set; }
    }
}

namespace Google.Impl
{
    public interface FutureAPIImpl<T>
    {
        bool Pending { get; }
        GoogleSignInStatusCode Status { get; }
        T Result { get; }
    }

    /// <summary>A managed object holding a pointer to its native counterpart.</summary>
    public class BaseObject : IDisposable
    {
        HandleRef selfPtr;

        protected BaseObject(IntPtr intPtr)
        {
            selfPtr = new HandleRef(this, intPtr);
        }

        protected HandleRef SelfPtr()
        {
            return selfPtr;
        }

        public virtual void Dispose()
        {
            selfPtr = new HandleRef(this, IntPtr.Zero);
        }

        /// <summary>A native getter: with no buffer it returns the size needed (terminator included), else fills the buffer.</summary>
        protected delegate UIntPtr OutStringMethod(byte[] out_bytes, UIntPtr out_size);

        /// <summary>Asks the getter for the size, then for the UTF-8 text; an empty value gives "".</summary>
        protected static string OutParamsToString(OutStringMethod outStringMethod)
        {
            UIntPtr requiredSize = outStringMethod(null, UIntPtr.Zero);
            if (requiredSize == UIntPtr.Zero)
            {
                return string.Empty;
            }
            byte[] bytes = new byte[requiredSize.ToUInt32()];
            outStringMethod(bytes, requiredSize);
            return Encoding.UTF8.GetString(bytes, 0, bytes.Length - 1);
        }
    }

    /// <summary>
    /// The plugin's native table. No native library: a sign-in future is never pending, its status
    /// is Canceled and it has no user, so there is nothing to read.
    /// </summary>
    public static class GoogleSignInImpl
    {
        /// <summary>Starts a sign-in and gives its future; no native object, so no handle.</summary>
        public static IntPtr GoogleSignIn_SignIn() { return IntPtr.Zero; }

        public static void GoogleSignIn_DisposeFuture(HandleRef self) { }

        public static bool GoogleSignIn_Pending(HandleRef self) { return false; }

        public static int GoogleSignIn_Status(HandleRef self) { return (int)GoogleSignInStatusCode.Canceled; }

        public static IntPtr GoogleSignIn_Result(HandleRef self) { return IntPtr.Zero; }

        public static UIntPtr GoogleSignIn_GetDisplayName(HandleRef self, byte[] out_bytes, UIntPtr out_size) { return UIntPtr.Zero; }

        public static UIntPtr GoogleSignIn_GetEmail(HandleRef self, byte[] out_bytes, UIntPtr out_size) { return UIntPtr.Zero; }

        public static UIntPtr GoogleSignIn_GetFamilyName(HandleRef self, byte[] out_bytes, UIntPtr out_size) { return UIntPtr.Zero; }

        public static UIntPtr GoogleSignIn_GetGivenName(HandleRef self, byte[] out_bytes, UIntPtr out_size) { return UIntPtr.Zero; }

        public static UIntPtr GoogleSignIn_GetIdToken(HandleRef self, byte[] out_bytes, UIntPtr out_size) { return UIntPtr.Zero; }

        public static UIntPtr GoogleSignIn_GetServerAuthCode(HandleRef self, byte[] out_bytes, UIntPtr out_size) { return UIntPtr.Zero; }

        public static UIntPtr GoogleSignIn_GetImageUrl(HandleRef self, byte[] out_bytes, UIntPtr out_size) { return UIntPtr.Zero; }

        public static UIntPtr GoogleSignIn_GetUserId(HandleRef self, byte[] out_bytes, UIntPtr out_size) { return UIntPtr.Zero; }
    }
}

/*
 * Wraps a native sign-in future as a managed object and adds a helper MonoBehaviour. NativeFuture
 * forwards Pending, Status and Dispose to GoogleSignInImpl calls on its own pointer. Result copies
 * each profile string into a new GoogleSignInUser once the native side returns a user pointer.
 * SignInHelperObject.Instance returns a component instance: during play it is built on a
 * GameObject kept across scene loads, and otherwise it is created with new.
 */
namespace Google.Impl {
    using System;
    using System.Runtime.InteropServices;
    using UnityEngine;

    internal class NativeFuture : BaseObject, FutureAPIImpl<GoogleSignInUser> {
        internal NativeFuture(System.IntPtr ptr)
            : base(ptr) {
        }

        /// <summary>
        /// Frees the native future through its pointer first, then lets BaseObject finish its own
        /// disposal, so SelfPtr is read before base.Dispose runs.
        /// </summary>
        public override void Dispose() {
            GoogleSignInImpl.GoogleSignIn_DisposeFuture(SelfPtr());
            base.Dispose();
        }

        public bool Pending {
            get {
                return GoogleSignInImpl.GoogleSignIn_Pending(SelfPtr());
            }
        }

        /// <summary>
        /// Returns null while the native result pointer is zero. Otherwise each read builds a new
        /// GoogleSignInUser, so a caller that needs one stable instance should keep the object it
        /// gets back.
        /// </summary>
        public GoogleSignInUser Result {
            get {
                System.IntPtr userPtr = GoogleSignInImpl.GoogleSignIn_Result(SelfPtr());
                if (userPtr != System.IntPtr.Zero) {
                    GoogleSignInUser user = new GoogleSignInUser();
                    // HandleRef pairs the managed user with the native pointer, so the user object
                    // stays reachable for the length of each interop call below.
                    HandleRef userRef = new HandleRef(user, userPtr);
                    user.DisplayName = OutParamsToString((out_string, out_size) =>
                          GoogleSignInImpl.GoogleSignIn_GetDisplayName(
                              userRef, out_string, out_size));
                    user.Email = OutParamsToString((out_string, out_size) =>
                          GoogleSignInImpl.GoogleSignIn_GetEmail(
                              userRef, out_string, out_size));
                    user.FamilyName = OutParamsToString((out_string, out_size) =>
                          GoogleSignInImpl.GoogleSignIn_GetFamilyName(
                              userRef, out_string, out_size));
                    user.GivenName = OutParamsToString((out_string, out_size) =>
                          GoogleSignInImpl.GoogleSignIn_GetGivenName(
                              userRef, out_string, out_size));
                    user.IdToken = OutParamsToString((out_string, out_size) =>
                          GoogleSignInImpl.GoogleSignIn_GetIdToken(
                              userRef, out_string, out_size));
                    user.AuthCode = OutParamsToString((out_string, out_size) =>
                          GoogleSignInImpl.GoogleSignIn_GetServerAuthCode(
                              userRef, out_string, out_size));
                    string imageUrl = OutParamsToString((out_string, out_size) =>
                          GoogleSignInImpl.GoogleSignIn_GetImageUrl(
                              userRef, out_string, out_size));
                    // An empty URL string leaves ImageUrl unset instead of reaching the Uri
                    // constructor, which throws on an empty string.
                    if (imageUrl.Length > 0) {
                        user.ImageUrl = new System.Uri(imageUrl);
                    }
                    user.UserId = OutParamsToString((out_string, out_size) =>
                          GoogleSignInImpl.GoogleSignIn_GetUserId(
                              userRef, out_string, out_size));
                    return user;
                }
                return null;
            }
        }

        public GoogleSignInStatusCode Status {
            get {
                // The native status value is cast straight to the enum, so its numbering must
                // match GoogleSignInStatusCode.
                return (GoogleSignInStatusCode)GoogleSignInImpl.GoogleSignIn_Status(SelfPtr());
            }
        }
    }
}

namespace Google {
    using System;
    using UnityEngine;

    public class SignInHelperObject : MonoBehaviour {
        private static SignInHelperObject instance;

        /// <summary>
        /// During play, each read creates a GameObject kept across scene loads and attaches the
        /// component to it. Outside play mode the component is created with new.
        /// </summary>
        internal static SignInHelperObject Instance {
            get {
                if (Application.isPlaying) {
                    var obj = new GameObject("GoogleSignInHelperObject");
                    UnityEngine.Object.DontDestroyOnLoad(obj);
                    instance = obj.AddComponent<SignInHelperObject>();
                } else {
                    instance = new SignInHelperObject();
                }

                return instance;
            }
        }
    }
}

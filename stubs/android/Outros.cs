// Stand-in of the phone: small Android, AndroidX and Xamarin.Essentials members that the app calls.
using System;
using System.Threading.Tasks;

namespace Android.Locations { }
namespace Android.Telephony { }
namespace Android.Graphics.Drawables { }
namespace Android.Content.Res { }

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class ResourceIdManager
    {
        /// <summary>The ids are the constants in Resource; nothing to update.</summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android.Util
{
    public static class Log
    {
        /// <summary>
        /// Writes nothing and returns 0; Android's Log.i writes the message to the system log and
        /// returns the number of bytes written.
        /// </summary>
        public static int Info(string tag, string msg) => 0;
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Portrait = 1 }
    public enum Permission { Granted = 0 }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity { }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle) { }
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
    }

    public class ShareFile
    {
        public ShareFile(string fullPath) { FullPath = fullPath; }
        public string FullPath { get; }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }
        public ShareFile File { get; set; }
    }

    public static class Share
    {
        /// <summary>The share sheet: the file is printed and kept in Aparelho.Compartilhados.</summary>
        public static Task RequestAsync(ShareFileRequest request)
        {
            Android.App.Aparelho.Compartilhar(request.Title, request.File.FullPath);
            return Task.CompletedTask;
        }
    }
}

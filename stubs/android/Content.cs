// Stand-in of the phone: Android.Content and the activities, dialogs and application of Android.App.
using System;
using System.IO;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        /// <summary>The app's external files folder: "externo" beside $HOME/Documents.</summary>
        public Java.IO.File GetExternalFilesDir(string type)
        {
            // The type argument is ignored and one folder is returned for every type; Android
            // gives a subfolder named by the type when type is not null.
            string pasta = Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? ".", "externo");
            Directory.CreateDirectory(pasta);
            return new Java.IO.File(pasta);
        }
    }

    public class Intent : Java.Lang.Object
    {
        public Intent(Context context, Type type) { Tipo = type; }
        internal Type Tipo { get; }
    }

    public class DialogClickEventArgs : EventArgs { }
}

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    /// <summary>
    /// An activity: its screen is the view tree of its layout. Starting and finishing take effect
    /// on the device after the running handler returns.
    /// </summary>
    public class Activity : Context
    {
        internal View Raiz { get; private set; }
        internal Activity Chamador { get; set; }
        internal int Codigo { get; set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }

        public void SetContentView(int layoutResID) { Raiz = Aparelho.Inflar(layoutResID); }
        public T FindViewById<T>(int id) where T : View => Raiz?.FindViewById<T>(id);
        public void StartActivityForResult(Intent intent, int requestCode) => Aparelho.Depois(() => Aparelho.Abrir(intent.Tipo, this, requestCode));
        public void Finish() => Aparelho.Depois(() => Aparelho.Fechar(this));
        public void FinishAffinity() => Aparelho.Depois(Aparelho.Encerrar);

        internal void Criar() => OnCreate(null);
        /// <summary>
        /// The caller always gets Result.Canceled and null data; on Android these come from the
        /// finished activity's SetResult, and are Canceled and null only when it set none.
        /// </summary>
        internal void Retornar(int codigo) => OnActivityResult(codigo, Result.Canceled, null);
    }

    public class Dialog : Java.Lang.Object
    {
        public void Show() => Aparelho.MostrarDialogo(this);
    }

    public class AlertDialog : Dialog
    {
        internal string Titulo, Mensagem, TextoSim, TextoNao;
        internal EventHandler<DialogClickEventArgs> Sim, Nao;

        internal void Responder(bool positivo)
        {
            if (positivo) { Sim?.Invoke(this, new DialogClickEventArgs()); }
            else { Nao?.Invoke(this, new DialogClickEventArgs()); }
        }

        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog dialogo = new AlertDialog();
            public Builder(Context context) { }
            public Builder SetTitle(string title) { dialogo.Titulo = title; return this; }
            public Builder SetMessage(string message) { dialogo.Mensagem = message; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialogo.TextoSim = text; dialogo.Sim = handler; return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialogo.TextoNao = text; dialogo.Nao = handler; return this; }
            public AlertDialog Create() => dialogo;
        }
    }
}

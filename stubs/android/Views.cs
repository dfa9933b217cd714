// Stand-in of the phone: the views, lists, menus and toasts of Android.Views and Android.Widget.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public class View : Java.Lang.Object
    {
        internal string Nome { get; set; }
        internal ViewGroup Pai { get; set; }
        public int Id { get; set; }
        public ViewStates Visibility { get; set; } = ViewStates.Visible;
        public event EventHandler Click;
        public event EventHandler LongClick;

        public T FindViewById<T>(int id) where T : View => (T)Procurar(id);

        internal virtual View Procurar(int id) => Id == id ? this : null;
        internal bool Visivel => Visibility == ViewStates.Visible && (Pai == null || Pai.Visivel);
        /// <summary>What the screen shows for this view; null where it shows nothing.</summary>
        internal virtual string Conteudo => null;
        internal void Clicar() => Click?.Invoke(this, EventArgs.Empty);
        internal void Pressionar() => LongClick?.Invoke(this, EventArgs.Empty);
    }

    public class ViewGroup : View
    {
        internal List<View> Filhos { get; } = new List<View>();

        internal override View Procurar(int id)
        {
            if (Id == id) { return this; }
            foreach (View filho in Filhos)
            {
                View achado = filho.Procurar(id);
                if (achado != null) { return achado; }
            }
            return null;
        }
    }

    public class LayoutInflater
    {
        /// <summary>
        /// The context is ignored and a new inflater is made on each call, whereas Android returns
        /// the inflater that belongs to the context.
        /// </summary>
        public static LayoutInflater FromContext(Context context) => new LayoutInflater();
        /// <summary>
        /// Root and attachToRoot are ignored and the view comes from Aparelho.Inflar by resource
        /// alone, whereas Android adds the inflated view to root and returns root when attachToRoot
        /// is true.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => Android.App.Aparelho.Inflar(resource);
    }

    public interface IMenuItem
    {
        int ItemId { get; }
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class TextView : View
    {
        public string Text { get; set; } = "";
        public string Hint { get; set; } = "";
        internal override string Conteudo => Text == "" && Hint != "" ? "(" + Hint + ")" : Text;
    }

    public class EditText : TextView { }

    public class Button : TextView { }

    public class ImageView : View { }

    public class LinearLayout : ViewGroup { }

    public class AdapterView : ViewGroup
    {
        public class ItemClickEventArgs : EventArgs
        {
            /// <summary>
            /// Carries only the position, whereas Android's arguments also give the parent, the
            /// clicked view and the row id.
            /// </summary>
            public ItemClickEventArgs(int position) { Position = position; }
            public int Position { get; }
        }
    }

    public class ListView : AdapterView
    {
        public BaseAdapter Adapter { get; set; }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        internal void Tocar(int posicao) => ItemClick?.Invoke(this, new ItemClickEventArgs(posicao));
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    public class Toast : Java.Lang.Object
    {
        private readonly string texto;
        private Toast(string text) { texto = text; }
        /// <summary>
        /// The context and duration are ignored; only the text is kept.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() => Android.App.Aparelho.MostrarToast(texto);
    }

    public class PopupMenu : Java.Lang.Object
    {
        internal List<(int Id, string Nome, string Titulo)> Itens { get; } = new List<(int, string, string)>();
        /// <summary>
        /// Context and anchor are dropped, so nothing ties this menu to the view it pops up from.
        /// </summary>
        public PopupMenu(Context context, View anchor) { }
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public void Inflate(int menuRes) => Android.App.Aparelho.LerMenu(menuRes, Itens);
        public void Show() => Android.App.Aparelho.MostrarMenu(this);
        internal void Escolher(int id) => MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(new ItemMenu(id)));

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(IMenuItem item) { Item = item; }
            public IMenuItem Item { get; }
        }

        private class ItemMenu : IMenuItem
        {
            public ItemMenu(int id) { ItemId = id; }
            public int ItemId { get; }
        }
    }
}

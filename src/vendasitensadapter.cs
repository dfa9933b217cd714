/*
 * Binds a sale's line items to Android list rows, reusing a recycled row view when one is passed
 * in. Each row shows the item number, the product code, the description and a quantity times unit
 * price equals total line.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Telephony;
using Android.Views;
using Android.Widget;

namespace ZenlaLia
{
    public class vendasitensadapter : BaseAdapter<vendasitens>
    {
        private readonly IList<vendasitens> _items;
        private readonly Context _context;

        public vendasitensadapter(Context context, IList<vendasitens> items)
        {
            _items = items;
            _context = context;

        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = _items[position];
            View view = convertView;

            if (view == null)
            {
                var inflater = LayoutInflater.FromContext(_context);
                view = inflater.Inflate(Resource.Layout.vendasitensadapterlayout, parent, false);
            }


            // The item number is padded to two digits, so 3 shows as Item: 03, and larger numbers
            // print in full.
            view.FindViewById<TextView>(Resource.Id.id).Text = "Item: " + item.itemno.ToString("00");

            view.FindViewById<TextView>(Resource.Id.data).Text = "Producto: " + item.produto.ToString("000");
            // A null description sets the text to null rather than throwing.
            view.FindViewById<TextView>(Resource.Id.cliente).Text = item.descricao?.Trim();

            // Quantity keeps one decimal and prices are rounded, so 2, 1500.4 and 3000.8 show as
            // Cant.: 2.0 X Unt.: 1500 = 3001.
            view.FindViewById<TextView>(Resource.Id.valortotal).Text = "Cant.: "+item.qtde.ToString("0.0") + " X Unt.: "+ item.vlrunitario.ToString("0")+" = " + item.vlrtotal.ToString("0");

            return view;
        }

        public override int Count
        {
            get
            {
                try
                {

                    // If reading the list throws, the list shows 0 rows instead of passing the
                    // error on.
                    return _items.Count;
                }
                catch (System.Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                    return 0;
                }
            }
        }

        public override vendasitens this[int position] => _items[position];
    }

}

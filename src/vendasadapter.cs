/*
 * Binds a list of sales records to Android list rows, reusing a recycled row view when the list
 * passes one in. It keeps a reference to the caller's list, so rows show whatever that list holds
 * when they are drawn. Each row looks up its customer and shows that customer's trade name.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Telephony;
using Android.Views;
using Android.Widget;

namespace ZenlaLia
{
    public class vendasadapter : BaseAdapter<vendas>
    {
        private readonly IList<vendas> _items;
        private readonly Context _context;

        public vendasadapter(Context context, IList<vendas> items)
        {
            _items = items;
            _context = context;

        }

        public override long GetItemId(int position)
        {
            // The row id is the position itself, so row 3 has id 3 whatever record sits there.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = _items[position];
            View view = convertView;

            clientes cli;

            if (view == null)
            {
                var inflater = LayoutInflater.FromContext(_context);
                view = inflater.Inflate(Resource.Layout.vendasadapterlayout, parent, false);
            }

            // When the lookup returns null, the record's ruc text is shown in the customer field
            // instead.
            cli = bdados.LocalizarCliente(item.cliente);


            // The control number is padded to five digits, so 42 shows as Id: 00042.
            view.FindViewById<TextView>(Resource.Id.id).Text = "Id: " + item.controle.ToString("00000");

            view.FindViewById<TextView>(Resource.Id.data).Text = "Data: "+item.data.Trim();
            view.FindViewById<TextView>(Resource.Id.cliente).Text = "";
            if (cli !=null)
            {
                view.FindViewById<TextView>(Resource.Id.cliente).Text = cli.nomefantasia.Trim();
            } else
            {
                view.FindViewById<TextView>(Resource.Id.cliente).Text = item.ruc.Trim();
            }

            // The format "0" rounds to a whole number, so 12.6 shows as Total: 13.
            view.FindViewById<TextView>(Resource.Id.valortotal).Text = "Total: " + item.valortotal.ToString("0");
            
            return view;
        }

        public override int Count
        {
            get
            {
                try
                {

                    // If reading the list throws, as a null list would, the exception message is
                    // written to the console and the count is 0.
                    return _items.Count;
                }
                catch(System.Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                    return 0;
                }
            }
        }

        public override vendas this[int position] => _items[position];
    }

}

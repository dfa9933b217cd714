/*
 * Declares the row types for clients, the company and products that bdados maps to SQLite tables.
 * It also declares three Android list adapters that show lists of those rows. Each adapter keeps
 * the list and context it was given, reports the list size through Count and returns items by
 * position. In GetView, the client and product adapters fill a row layout from the item at that
 * position, inflating a new row only when Android passes no view to reuse.
 */
namespace ZenlaLia;

using System;
using System.Collections.Generic;

/// <summary>
/// Client row. cliente is the table's primary key, while cliapp is the number shown in the list and
/// the key bdados uses to look up, update and number clients.
/// </summary>
public class clientes
{
    [SQLite.PrimaryKey]
    public long cliente { get; set; }
    public long cliapp { get; set; }
    public string ruc { get; set; }
    public string razaosocial { get; set; }
    public string nomefantasia { get; set; }
    public long cep { get; set; }
    public string endereco { get; set; }
    public string numero { get; set; }
    public string complemento { get; set; }
    public string bairro { get; set; }
    public string cidade { get; set; }
    public string departamento { get; set; }
    public string telefones { get; set; }
    public string email { get; set; }
    public string site { get; set; }
    /// <summary>
    /// bool and DateTime can never be null, so NullValueHandling.Ignore has no effect on them.
    /// </summary>
    [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public bool bloqueado { get; set; } = false;
    [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public bool credito { get; set; } = false;
    [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public DateTime cadastro { get; set; } = DateTime.Now;
    /// <summary>
    /// Rows with this flag set are what bdados.ClienteNovos counts.
    /// </summary>
    public bool novo { get; set; }
} // clientes

/// <summary>
/// Holds a reference to the list passed in, not a copy, so it shows whatever that list contains
/// when Android asks.
/// </summary>
public class clientesadapter : Android.Widget.BaseAdapter<clientes>
{
    private readonly IList<clientes> _items;
    private readonly Android.Content.Context _context;

    public clientesadapter(Android.Content.Context context, IList<clientes> items) : base()
    {
        _items = items;
        _context = context;
    }

    /// <summary>
    /// The id is only the position, so a row's id changes when items are inserted or removed before
    /// it.
    /// </summary>
    public override long GetItemId(int position)
    {
        return position;
    }

    public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
    {
        var item = _items[position];
        var view = convertView;
        if (view == null) // no view to re-use, create new
            {
            Android.Views.LayoutInflater inflater = Android.Views.LayoutInflater.FromContext(_context);
            // Passing false for attachToRoot lets the list view add the row itself, while parent
            // still supplies the layout parameters the row needs.
            view = inflater.Inflate(Resource.Layout.item_clientes, parent, false);
        }
        // Pads cliapp to at least three digits: 7 shows as "Codigo: 007" and 1234 as "Codigo:
        // 1234". All four fields are set on every call, so a reused view never keeps the previous
        // client's text.
        view.FindViewById<Android.Widget.TextView>(Resource.Id.itemclicodapp).Text = "Codigo: " + item.cliapp.ToString("000");
        // ruc, razaosocial and nomefantasia must be non-null here, because a null one throws from
        // ToString or Trim while the row is drawn.
        view.FindViewById<Android.Widget.TextView>(Resource.Id.itemcliruc).Text = "RUC: " + item.ruc.ToString();
        view.FindViewById<Android.Widget.TextView>(Resource.Id.itemclinomeempre).Text = "Razón: " + item.razaosocial.Trim();
        view.FindViewById<Android.Widget.TextView>(Resource.Id.itemclinomearq).Text = "Nombre: " + item.nomefantasia.Trim();

        return view;
    }

    /// <summary>
    /// A null list makes _items.Count throw. The catch logs the message and reports 0 rows, so the
    /// list view shows nothing instead of failing.
    /// </summary>
    public override int Count
    {
        get
        {
            try
            {
                return _items.Count;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                return 0;
            }
        }
    }

    /// <summary>
    /// Unlike Count, this has no guard, so a position outside the list throws.
    /// </summary>
    public override clientes this[int position]
    {
        get { return _items[position]; }
    }
} // clientesadapter

/// <summary>
/// Company record with no primary key attribute. bdados.LerEmpresa reads its first row, and
/// AtualizarEmpresa rewrites every row.
/// </summary>
public class empresa
{
    public string ruc { get; set; }
    public string razaosocial { get; set; }
    public string nomefantasia { get; set; }
    public long cep { get; set; }
    public string endereco { get; set; }
    public string numero { get; set; }
    public string complemento { get; set; }
    public string bairro { get; set; }
    public string cidade { get; set; }
    public string departamento { get; set; }
    public string telefones { get; set; }
    public string email { get; set; }
    public string site { get; set; }
    /// <summary>
    /// Stored as a double. AtualizarEmpresa sends it as text with two decimals and a dot.
    /// </summary>
    public double iva { get; set; }
} // empresa

/// <summary>
/// Keeps its list and context the same way as clientesadapter.
/// </summary>
public class empresaadapter : Android.Widget.BaseAdapter<empresa>
{
    private readonly IList<empresa> _items;
    private readonly Android.Content.Context _context;

    public empresaadapter(Android.Content.Context context, IList<empresa> items) : base()
    {
        _items = items;
        _context = context;
    }

    public override long GetItemId(int position)
    {
        return position;
    }

    public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
    {
        var item = _items[position];
        var view = convertView;
        if (view == null) // no view to re-use, create new
            {
            Android.Views.LayoutInflater inflater = Android.Views.LayoutInflater.FromContext(_context);
        }

        return view;
    }

    public override int Count
    {
        get
        {
            try
            {
                return _items.Count;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                return 0;
            }
        }
    }

    public override empresa this[int position]
    {
        get { return _items[position]; }
    }
} // empresaadapter

/// <summary>
/// Product row keyed by produto. bdados.ListarProdutos searches it by produto, codalternativo and
/// descricao.
/// </summary>
public class produtos
{
    [SQLite.PrimaryKey]
    public long produto { get; set; }
    public long grupo { get; set; }
    public string descricao { get; set; }
    public string unidade { get; set; }
    public double precovarejo { get; set; }
    public double precocusto { get; set; }
    public double estoque { get; set; }
    public long validade { get; set; }
    public double precoatacado { get; set; }
    public string codalternativo { get; set; }
    public bool inativo { get; set; }
    public bool balanca { get; set; }
    public long codbalanca { get; set; }
    /// <summary>
    /// Kept as text, unlike the DateTime cadastro of clientes.
    /// </summary>
    public string cadastro { get; set; }
    public string alteracao { get; set; }
} // produtos

public class produtosadapter : Android.Widget.BaseAdapter<produtos>
{
    private readonly IList<produtos> _items;
    private readonly Android.Content.Context _context;

    public produtosadapter(Android.Content.Context context, IList<produtos> items) : base()
	{
		_items = items;
        _context = context;
    }

    public override long GetItemId(int position)
    {
        return position;
    }

    public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
    {
        var item = _items[position];
        var view = convertView;
        if (view == null) // no view to re-use, create new
            {
            Android.Views.LayoutInflater inflater = Android.Views.LayoutInflater.FromContext(_context);
            view = inflater.Inflate(Resource.Layout.item_produtos, parent, false);
        }
        // Codes and amounts use the format "0", which rounds away the decimals: a price of 12.6
        // shows as 13 and a stock of 2.4 as 2.
        view.FindViewById<Android.Widget.TextView>(Resource.Id.itemprodcodigo).Text = item.produto.ToString("0");
        // codalternativo and descricao are trimmed, so neither may be null when a row is drawn.
        view.FindViewById<Android.Widget.TextView>(Resource.Id.itempcodalt).Text = item.codalternativo.Trim();
        view.FindViewById<Android.Widget.TextView>(Resource.Id.itempdescri).Text = item.descricao.Trim();
        view.FindViewById<Android.Widget.TextView>(Resource.Id.itemprecov).Text = item.precovarejo.ToString("0");
        view.FindViewById<Android.Widget.TextView>(Resource.Id.itempestq).Text = item.estoque.ToString("0");
        return view;
    }

    public override int Count
    {
        get
        {
            try
            {
                return _items.Count;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                return 0;
            }
        }
    }

    public override produtos this[int position]
    {
        get { return _items[position]; }
    }
} // produtosadapter

/*
 * Runs a two-step flow. The search button stores mode "S" and the trimmed text in pub, then opens
 * aselprodutos with request code 1. On return, the code left in pub.produto is loaded into prod,
 * and its description and retail price are shown. The add button then checks the quantity, appends
 * a new item built from prod to pub.listaitens and closes the screen.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace ZenlaLia
{
    /// <summary>
    /// Adds one item to the current order in pub.listaitens. The product is picked in aselprodutos
    /// in mode "S" with the typed text as filter; the item takes its price and cost.
    /// </summary>
    [Activity(Label = "Lanzar Producto", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class LancarProduto : Activity
    {
        private EditText eproduto;
        private Button bbuscar;
        private TextView tdescricao;
        private TextView tpreco;
        private EditText eqtde;
        private Button blancar;
        /// <summary>
        /// Stays null until a search returns a product found in bdados; while it is null, Lancar
        /// returns without any message.
        /// </summary>
        private produtos prod = null;
        private Intent atividade = null;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.laylancarproduto);
            eproduto = FindViewById<EditText>(Resource.Id.txtLPproduto);
            tdescricao = FindViewById<TextView>(Resource.Id.txtLPdescricao);
            tpreco = FindViewById<TextView>(Resource.Id.txtLPpreco);
            eqtde = FindViewById<EditText>(Resource.Id.txtLPqtde);
            bbuscar = FindViewById<Button>(Resource.Id.btnLPbuscar);
            bbuscar.Click += (s, e) =>
            {
                pub.modo = "S";
                pub.filtro = eproduto.Text.Trim();
                atividade = new Intent(this, typeof(aselprodutos));
                StartActivityForResult(atividade, 1);
            };
            blancar = FindViewById<Button>(Resource.Id.btnLPlancar);
            blancar.Click += (s, e) =>
            {
                Lancar();
            };
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == 1)
            {
                atividade.Dispose();
                GC.Collect();
                // aselprodutos clears pub.produto on entry, so 0 means nothing was picked.
                if (pub.produto == 0)
                {
                    return;
                }
                // The result code and intent data are not read; the pick arrives only through
                // pub.produto. A failed lookup sets prod back to null, so a product shown earlier
                // can no longer be added.
                prod = bdados.LocalizarProduto(pub.produto);
                if (prod == null)
                {
                    Toast.MakeText(this, bdados.resultado, ToastLength.Long).Show();
                    Toast.MakeText(this, bdados.resultado, ToastLength.Long).Show();
                    return;
                }
                tdescricao.Text = prod.descricao.Trim();
                // Format "0" shows the price rounded with no decimals, so 12500.6 shows as 12501
                // while the item still keeps the full price.
                tpreco.Text = prod.precovarejo.ToString("0");
            }
        }

        private void Lancar()
        {
            vendasitens item;
            double qtde = 0;
            try
            {
                if (prod == null) { return; }
                // Text that pub.ENumerico rejects leaves qtde at 0, so "abc", "0" and "-1" all end
                // at the invalid quantity toast below.
                if (pub.ENumerico(eqtde.Text.Trim())) { qtde = double.Parse(eqtde.Text.Trim()); }
                if (qtde <= 0)
                {
                    Toast.MakeText(this, "LP: Cantidad invalida...", ToastLength.Long).Show();
                    Toast.MakeText(this, "LP: Cantidad invalida...", ToastLength.Long).Show();
                    return;
                }
                item = new vendasitens();
                // Numbers follow the list size: with 3 items in pub.listaitens the new one gets 4.
                item.itemno = pub.listaitens.Count + 1;
                item.produto = prod.produto;
                item.descricao = prod.descricao.Trim();
                item.qtde = qtde;
                item.vlrunitario = prod.precovarejo;
                // The total is quantity times unit price, unrounded: 2.5 × 8000 gives 20000.
                item.vlrtotal = qtde * item.vlrunitario;
                item.custo = prod.precocusto;
                item.vendedor = pub.configura.vendedor;
                item.terminal = pub.configura.vendedor;
                pub.listaitens.Add(item);
                Finish();
            }
            catch (Exception ex)
            {
                // An exception before the Add leaves the list unchanged and the screen open,
                // showing its message.
                Toast.MakeText(this, "LP: " + ex.Message, ToastLength.Long).Show();
                Toast.MakeText(this, "LP: " + ex.Message, ToastLength.Long).Show();
            }
        }
    }
}

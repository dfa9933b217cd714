/*
 * Shows one product stored locally, read-only, chosen through the static pub.produto that
 * aselprodutos sets before opening it. Every label is blanked first, then the product is looked up
 * with bdados.LocalizarProduto. If no product is found, the screen closes without showing
 * anything. The close button only finishes the activity.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;

namespace ZenlaLia
{
    [Activity(Label = "Ver Producto", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class averproduto : Activity
    {
        private TextView tid;
        private TextView talter;
        private TextView tdesc;
        private TextView tunid;
        private TextView tcusto;
        private TextView tpreco;
        private TextView testoque;
        private Button bfechar;
        private produtos prod;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_verproduto);
            //*****************************************************************************
            tid = FindViewById<TextView>(Resource.Id.textoOpcoes);
            tid.Text = "";
            talter = FindViewById<TextView>(Resource.Id.tCodAlter);
            talter.Text = "";
            tdesc = FindViewById<TextView>(Resource.Id.tDesc);
            tdesc.Text = "";
            tunid = FindViewById<TextView>(Resource.Id.tUnid);
            tunid.Text = "";
            tcusto = FindViewById<TextView>(Resource.Id.tCusto);
            tcusto.Text = "";
            tpreco = FindViewById<TextView>(Resource.Id.tPreco);
            tpreco.Text = "";
            testoque = FindViewById<TextView>(Resource.Id.tEstoque);
            testoque.Text = "";
            //*****************************************************************************
            bfechar = FindViewById<Button>(Resource.Id.buttonFiltrar);
            bfechar.Click += (s, e) =>
            {
                Finish();
            };
            //*****************************************************************************
            //Ler o produto da base de dados e mostrar os dados.
            //*****************************************************************************
            prod = bdados.LocalizarProduto(pub.produto);
            if (prod == null)
            {
                Finish();
                // Returning right after Finish keeps the label code below from reading a null
                // product.
                return;
            }
            tid.Text = "ID: " + prod.produto.ToString("0");
            talter.Text = "Cód.Alter.: " + prod.codalternativo.Trim();
            tdesc.Text = prod.descricao.Trim();
            tunid.Text = "Unidad: " + prod.unidade.Trim();
            // The "0" format drops decimals with rounding, so a cost of 12.4 shows as "Coste: 12"
            // and 12.6 as "Coste: 13". Price and stock are shown the same way.
            tcusto.Text = "Coste: " + prod.precocusto.ToString("0");
            tpreco.Text = "Venta: " + prod.precovarejo.ToString("0");
            testoque.Text = "Saldo: " + prod.estoque.ToString("0");
        }
    }
}

/*
 * Lists the products stored locally, filtered by the text box, so the user can pick one or view
 * its details, and can replace them with a table read from the server. The picked product reaches
 * the caller through the static pub.produto, which is set to zero on entry and on cancel. In "S"
 * mode a tap sets it and closes the screen, and MontarProdutos does the same by itself when
 * exactly one product matches. In "E" mode a tap opens averproduto, which reads pub.produto.
 * MontarProdutos rebuilds lprods and the adapter on start, on Buscar, after averproduto returns
 * and after an import.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;

namespace ZenlaLia
{
    [Activity(Label = "Selecionar Produtos", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class aselprodutos : Activity
    {
        private TextView topcoes;
        private EditText efiltro;
        private Button bbuscar;
        private ListView lista;
        private List<produtos> lprods = null;
        private Intent atividade = null;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_selprodutos);
            // Set to zero on entry, so closing without a pick leaves no product selected.
            pub.produto = 0L;
            //*****************************************************************************
            topcoes = FindViewById<TextView>(Resource.Id.textoOpcoes);
            topcoes.Click += (s, e) =>
            {
                PopupMenu menu = new PopupMenu(this, topcoes);
                menu.Inflate(Resource.Menu.op_sel_produto);
                menu.MenuItemClick += (s1, e1) =>
                {
                    if (e1.Item.ItemId == Resource.Id.nav_retornar)
                    {
                        //Encerrar sem retorno.
                        pub.produto = 0L;
                        Finish();
                    }
                    else if (e1.Item.ItemId == Resource.Id.nav_importar_produtos)
                    {
                        //Importar da WEB
                        ImportarProdutos();
                    }
                };
                menu.Show();
            };
            //*****************************************************************************
            //Setar ações dos controles da tela.
            //*****************************************************************************
            efiltro = FindViewById<EditText>(Resource.Id.editFiltro);
            bbuscar = FindViewById<Button>(Resource.Id.buttonFiltrar);
            // Unlike the customer screen, the filter text is kept after searching.
            bbuscar.Click += (s, e) =>
            {
                //Atualizar a lista.
                MontarProdutos();
            };
            //*****************************************************************************
            lista = FindViewById<ListView>(Resource.Id.listaClientes);
            // lprods is still null here. The MontarProdutos call at the end of OnCreate replaces
            // the adapter, unless that call closes the screen.
            lista.Adapter = new produtosadapter(this, lprods);

            lista.ItemClick += (s, e) =>
            {
                // Both branches read from lprods by position, so lprods must always be the list
                // the adapter was built from.
                if (pub.modo == "S")
                {
                    pub.produto = lprods[e.Position].produto;
                    Finish();
                }
                else if (pub.modo == "E")
                {
                    pub.produto = lprods[e.Position].produto;
                    atividade = new Intent(this, typeof(averproduto));
                    StartActivityForResult(atividade, 1);
                }
            };
            if (pub.modo == "S")
            {
                // Filled before MontarProdutos runs, so a single match can be returned at once.
                efiltro.Text = pub.filtro.Trim();
            }
            MontarProdutos();
        }
        /// <summary>
        /// Request code 1 is used only for averproduto. The list is rebuilt whatever the result
        /// code.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == 1)
            {
                atividade.Dispose();
                MontarProdutos();
                GC.Collect();
            }
        }
        #region Metodos Privados
        private void MontarProdutos()
        {
            //*****************************************************************************
            //Estruturar a lista de produtos a ser apresentada.
            //*****************************************************************************
            try
            {
                lprods = bdados.ListarProdutos(efiltro.Text.Trim());
                // Example: in "S" mode with a filter that matches one product, that product is
                // returned and the list is never shown. Zero or two matches show the list. Called
                // from OnCreate, this closes the screen before it appears.
                if (pub.modo == "S" && lprods.Count == 1)
                {
                    //*****************************************************************************
                    //Se houver apenas um produto, não exibe a lista de produtos.
                    //*****************************************************************************
                    pub.produto = lprods[0].produto;
                    Finish();
                    return;
                }
                lista = FindViewById<ListView>(Resource.Id.listaClientes);
                lista.Adapter = new produtosadapter(this, lprods);
            }
            catch (Exception ex)
            {
                // Exceptions are reported with the "MP: " prefix instead of propagating.
                Toast.MakeText(this, "MP: " + ex.Message, ToastLength.Long).Show();
                Toast.MakeText(this, "MP: " + ex.Message, ToastLength.Long).Show();
            }
        }
        /// <summary>
        /// Replaces all local products with the server table, clearing the store only once every row
        /// has been read and parsed.
        /// </summary>
        private void ImportarProdutos()
        {
            int i = 0;
            DataTable tabela = null;
            string cmd = "";
            List<produtos> lidos = new List<produtos>();
            try
            {
                //Ler os Produtos no servidor.
                cmd = "SELECT * FROM produtos ORDER BY Produto;";
                // Null means the server read failed, with the reason in pub.erro. Nothing local
                // has been changed yet.
                tabela = pub.APILer(cmd);
                if (tabela == null)
                {
                    pub.Alerta(this, "ERRO LENDO PRODUTOS: " + pub.erro);
                    GC.Collect();
                    return;
                }
                i = 0;
                for (i = 0; i < tabela.Rows.Count; i += 1)
                {
                    produtos vprod = new produtos();
                    // Unlike the customer import there is no per-row catch: the first row that
                    // fails to parse ends the whole import before the local store is touched.
                    vprod.produto = long.Parse(tabela.Rows[i]["Produto"].ToString());
                    vprod.grupo = long.Parse(tabela.Rows[i]["Grupo"].ToString());
                    vprod.descricao = tabela.Rows[i]["Descricao"].ToString().Trim();
                    vprod.unidade = tabela.Rows[i]["Unidade"].ToString().Trim();
                    // double.Parse uses the device's current culture, so the decimal separator it
                    // expects follows the device settings.
                    vprod.precovarejo = double.Parse(tabela.Rows[i]["PrecoVarejo"].ToString());
                    vprod.precocusto = double.Parse(tabela.Rows[i]["PrecoCusto"].ToString());
                    vprod.estoque = double.Parse(tabela.Rows[i]["Estoque"].ToString());
                    vprod.validade = int.Parse(tabela.Rows[i]["Validade"].ToString());
                    vprod.precoatacado = double.Parse(tabela.Rows[i]["PrecoAtacado"].ToString());
                    vprod.codalternativo = tabela.Rows[i]["CodAlternativo"].ToString().Trim();
                    // bool.Parse accepts only "True" or "False" in any case. Anything else, an
                    // empty cell included, throws and aborts the whole import.
                    vprod.inativo = bool.Parse(tabela.Rows[i]["Inativo"].ToString());
                    vprod.balanca = bool.Parse(tabela.Rows[i]["Balanca"].ToString());
                    vprod.codbalanca = long.Parse(tabela.Rows[i]["CodBalanca"].ToString());
                    // Dates are stored as text in the fixed "dd/MM/yyyy HH:mm:ss" pattern, with
                    // day before month and 24-hour time. Parsing the server value uses the current
                    // culture.
                    vprod.cadastro = DateTime.Parse(tabela.Rows[i]["Cadastro"].ToString()).ToString("dd/MM/yyyy HH:mm:ss");
                    vprod.alteracao = DateTime.Parse(tabela.Rows[i]["Alteracao"].ToString()).ToString("dd/MM/yyyy HH:mm:ss");
                    lidos.Add(vprod);
                    vprod = null;
                }
                tabela.Dispose();
                // The clear runs only after every row has parsed, so a bad row anywhere leaves the
                // old products in place.
                bdados.LimparProdutos();
                foreach (produtos vprod in lidos) { bdados.IncluirProdutos(vprod); }
                MontarProdutos();
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, "IP: " + ex.Message, ToastLength.Long).Show();
                Toast.MakeText(this, "IP: " + ex.Message, ToastLength.Long).Show();
            }
        }
        #endregion
    }
}

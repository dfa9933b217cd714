/*
 * Android screen that lists stored sales and acts on them. A popup menu either acts at once
 * (upload unsent sales, back up the database, close the screen) or sets a mode in tratamento that
 * decides what a later row tap does: build and share a PDF receipt, delete the sale, or flag it to
 * be sent again. The search button reloads the list through MontarVendas with all sales, one sale
 * by number, or the sales of pub.cliente once the aselcliente screen returns through
 * OnActivityResult. EnviarVendas copies unsent local sales, their items and any new customer into
 * remote tables through pub.APILer and pub.APIExecutar, then flags each local sale as sent.
 * GerarPDF draws a paged receipt from the local sale, items, customer and company records.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content.PM;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Graphics.Pdf;
using Java.IO;
using System;
using Android.Graphics.Drawables;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using System.Data;
using SQLite;

namespace ZenlaLia
{
    [Activity(Label = "Ver Ventas", ScreenOrientation = ScreenOrientation.Portrait)]
    public class avervendas : Activity
    {
        TextView topcoes;
        EditText efiltro;
        Button bbuscar;
        ListView lista;
        /// <summary>
        /// Rows shown by the adapter; a tap's Position indexes into this list, so it must be the
        /// same list handed to the adapter in MontarVendas.
        /// </summary>
        List<vendas> vlista;
        /// <summary>
        /// Intent of the last started child screen; OnActivityResult disposes it, so it must be
        /// assigned before StartActivityForResult.
        /// </summary>
        Intent atividade;
        /// <summary>
        /// Row-tap mode set by the menu: "CP" receipt, "BV" delete, "RC" mark for resending; empty
        /// means a tap does nothing. It stays set until another menu item or request code 1 changes
        /// it.
        /// </summary>
        string tratamento = "";
        /// <summary>
        /// Records loaded by GerarPDF for the receipt; being static, they are shared by every
        /// instance of this screen and replaced on each call.
        /// </summary>
        static vendas vd;
        static List<vendasitens> itens;
        static clientes cli;
        static empresa emp;

        /// <summary>
        /// Wires the options menu, the search button and row taps, then shows every sale.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.layventas);

            topcoes = FindViewById<TextView>(Resource.Id.tvopcoes);
            // Each tap builds a new popup menu; the handler tests each item id separately, so only
            // the matching branch runs.
            topcoes.Click += delegate
            {
                PopupMenu menu = new PopupMenu(this, topcoes);
                menu.Inflate(Resource.Menu.menuavervendas);
                menu.MenuItemClick += delegate (object s1, PopupMenu.MenuItemClickEventArgs e1)
                {
                    if (e1.Item.ItemId == Resource.Id.mmenu_venda_dados)
                    {

                        // pub.venda is reset before Finish so the value left behind when this
                        // screen closes is 0.
                        pub.venda = 0;
                        Finish();
                    }
                    if (e1.Item.ItemId == Resource.Id.mmenu_venda_cupom)
                    {
                        // Only sets the mode; the receipt is built when a row is then tapped.
                        this.tratamento = "CP";
                    }
                    // Enviar as vendas atuais para o servidor
                    if (e1.Item.ItemId == Resource.Id.mmenu_venda_envpedidos)
                    {
                        EnviarVendas();
                    }
                    // Apagar uma venda inteira
                    if (e1.Item.ItemId == Resource.Id.mmenu_venda_deleteped)
                    {
                        this.tratamento = "BV";
                    }

                    // Marcar a venda para ser enviada de novo ...
                    if (e1.Item.ItemId == Resource.Id.mmenu_venda_recrem)
                    {
                        this.tratamento = "RC";
                    }
                    // Backup do banco de dados
                    if (e1.Item.ItemId == Resource.Id.mmenu_venda_backup)
                    {
                        // Wait holds the menu handler until BackupBB finishes; an exception from
                        // it surfaces here wrapped in an AggregateException.
                        Task.Run(() => bdados.BackupBB()).Wait();
                    }


                };
                menu.Show();
            };

            efiltro = FindViewById<EditText>(Resource.Id.edfiltrar);
            bbuscar = FindViewById<Button>(Resource.Id.btbuscarven);
            bbuscar.Click += delegate
            {
                // An empty filter reloads every sale.
                if (efiltro.Text.Trim() == "")
                {
                    MontarVendas("G");
                    return;
                }

                // Text that pub.ENumerico rejects becomes a customer search: the text and mode "S"
                // are left in pub for aselcliente, and the result comes back with request code 11.
                if (!pub.ENumerico(efiltro.Text.Trim()))
                {
                    pub.filtro = efiltro.Text.Trim();
                    pub.modo = "S";
                    atividade = new Intent(this, typeof(aselcliente));
                    StartActivityForResult(atividade, 11);
                } else
                {
                    // Numeric text is looked up as a sale number; for example "125" shows only
                    // sale 125, or an empty list when it is not found.
                    MontarVendas("V");
                }

            };

            lista = FindViewById<ListView>(Resource.Id.lvervendas);
            // Taps do nothing until a menu item sets tratamento; e.Position indexes vlista, which
            // backs the adapter's rows.
            lista.ItemClick += (s, e) =>
            {
                if (tratamento == "CP")
                {
                    pub.erro = "";
                    // GerarPDF reports failures only through pub.erro, which is cleared first so
                    // an old message is not shown again.
                    this.GerarPDF(this.vlista[e.Position].controle);
                    if (pub.erro != "")
                    {
                        Toast.MakeText(this, pub.erro, ToastLength.Long).Show();
                        Toast.MakeText(this, pub.erro, ToastLength.Long).Show();
                    }
                }
                if (tratamento == "BV")
                {
                    Android.App.AlertDialog.Builder alerta = new Android.App.AlertDialog.Builder(this);
                    alerta.SetTitle("Borrar Ventas?");
                    alerta.SetMessage("Confirma la eliminacion de la venta selecionada?");
                    alerta.SetNegativeButton("Não", delegate (object senderAlert, DialogClickEventArgs args)
                    {
                        return;
                    });
                    // Deletion runs only on confirmation; the sale number is read from vlista when
                    // the button is pressed.
                    alerta.SetPositiveButton("Sim", delegate (object senderAlert, DialogClickEventArgs args)
                    {
                        ApagarVendas(this.vlista[e.Position].controle);
                    });
                    Dialog caixa = alerta.Create();
                    caixa.Show();

                }
                if (tratamento == "RC")
                {
                    String cmd;
                    // Clears the flag that EnviarVendas sets after a successful upload, so the
                    // sale is sent again next time. The list is not reloaded.
                    cmd = "UPDATE vendas SET enviado = false WHERE (controle = " + vlista[e.Position].controle.ToString() + ");";
                    if (!bdados.ExecutarCMD(cmd))
                    {
                        Toast.MakeText(this, "RC: " + bdados.resultado, ToastLength.Long).Show();
                        Toast.MakeText(this, "RC: " + bdados.resultado, ToastLength.Long).Show();
                    }
                }
            };

            // Initial load shows every sale.
            MontarVendas("G");
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Request code 1 clears the tap mode when that child screen returns.
            if (requestCode == 1)
            {
                atividade.Dispose();
                tratamento = "";
                GC.Collect();
                return;
            }

            // Localizar pedidos de um cliente
            if (requestCode == 11)
            {
                atividade.Dispose();
                GC.Collect();
                // pub.cliente is 0 when no customer was chosen; the current list is then kept.
                if (pub.cliente == 0)
                {
                    return;
                }
                MontarVendas("C");
            }
        }

        /// <summary>
        /// Rebuilds vlista for one of three modes, "G" all sales, "V" the sale numbered in the
        /// filter box, "C" the sales of pub.cliente, then binds a new adapter. Any other mode keeps
        /// the current vlista and only rebinds it. Exceptions, such as a number too large for
        /// Int64, become an "MV:" toast.
        /// </summary>
        private void MontarVendas(string modo)
        {
            try
            {
                if (modo == "G")
                {
                    vlista = bdados.ListarVendas();
                }
                if (modo == "V")
                {
                    vendas vend;
                    // Int64.Parse accepts the untrimmed text because its default style allows
                    // leading and trailing spaces.
                    vend = bdados.LocalizarVendas(Int64.Parse(efiltro.Text));
                    vlista = new List<vendas>();
                    if (vend != null) { vlista.Add(vend); }
                }
                if (modo == "C")
                {
                    vlista = bdados.LocalizarVendasCliente(pub.cliente);
                }
                lista = FindViewById<ListView>(Resource.Id.lvervendas);
                // A new adapter is created on every reload so the ListView reflects the freshly
                // assigned vlista.
                lista.Adapter = new vendasadapter(this, vlista);
            }
            catch (Exception e)
            {
                Toast.MakeText(this, "MV: " + e.Message, ToastLength.Long).Show();
                Toast.MakeText(this, "MV: " + e.Message, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Prepares text for a single-quoted SQL literal by trimming it and doubling each
        /// apostrophe, so " O'Brien " becomes O''Brien. A null value throws on Trim.
        /// </summary>
        private static string Texto(string valor)
        {
            return valor.Trim().Replace("'", "''");
        }

        /// <summary>
        /// Uploads the unsent local sales one by one. Remote sale and customer numbers are read
        /// once at the start and then advanced in memory, so both counters assume nothing else
        /// takes those numbers during the run. For each sale the customer is resolved, then items
        /// and then the header are inserted, and only then is the local sale flagged as sent. A
        /// failure on one sale stops the whole run; sales already sent stay flagged.
        /// </summary>
        private void EnviarVendas()
        {
            List<vendasitens> l_venit = new List<vendasitens>();
            clientes l_cli;
            List<vendas> l_vencs;
            Int32 i;
            Int32 j = 0;
            String query;
            String query3;
            Int64 controle;
            Int64 nrocli;
            String uid;
            DataTable dados;

            try
            {
                // Next remote sale number is the highest Controle plus one, or 1 on an empty
                // table; a top value of 41 makes the first uploaded sale 42 and the second 43.
                query = "SELECT Controle FROM vendas ORDER BY Controle DESC LIMIT 0,1;";
                dados = pub.APILer(query);
                // A null DataTable means the read failed, and nothing is sent.
                if (dados == null)
                {
                    pub.Alerta(this, "Não conseguiu ler proxima chave de vendas ...");
                    return;
                }
                controle = 1;
                if (dados.Rows.Count > 0)
                {
                    controle = Int64.Parse(dados.Rows[0]["Controle"].ToString());
                    controle++;
                }
                dados.Dispose();
                // Same rule for the next remote customer number, used only for customers inserted
                // in this run.
                query = "SELECT Cliente FROM clientes ORDER BY Cliente DESC LIMIT 0,1;";
                dados = pub.APILer(query);
                if (dados == null)
                {
                    pub.Alerta(this, "Não conseguiu ler proxima codigo de cliente...");
                    return;
                }
                nrocli = 1;
                if (dados.Rows.Count > 0)
                {
                    nrocli = Int64.Parse(dados.Rows[0]["Cliente"].ToString());
                    nrocli++;
                }
                dados.Dispose();

                // Null or empty means nothing to send; the method ends without the success toast.
                l_vencs = bdados.ListarVendasNaoEnviadas();
                if (l_vencs == null)
                {
                    return;
                }
                if (l_vencs.Count == 0)
                {
                    return;
                }
                // ENviar cada pedido
                for (i = 0; i < l_vencs.Count; i++)
                {
                    // Se o RUC estiver vazio coloca o numero da venda... 
                    if (l_vencs[i].ruc == null)
                    {
                        // For example sale 17 gets RUC "17"; this value also drives the RUC lookup
                        // and any new customer below.
                        l_vencs[i].ruc = l_vencs[i].controle.ToString();
                    }
                    if (l_vencs[i].ruc.Trim() == "")
                    {
                        l_vencs[i].ruc = l_vencs[i].controle.ToString();
                    }
                    // Monta os itens do pedido para subir os itens ... 
                    l_venit = bdados.ListarVendasItens(l_vencs[i].controle);
                    // Sales without items are skipped and stay unsent; controle is not advanced
                    // for them.
                    if (l_venit == null)
                    {
                        pub.Alerta(this, "Pedido " + l_vencs[i].controle.ToString() + " sem produtos lançados...");
                        continue;
                    }
                    if (l_venit.Count == 0)
                    {
                        pub.Alerta(this, "Pedido " + l_vencs[i].controle.ToString() + " sem produtos lançados...");
                        continue;
                    }

                    // ver se localiza o cliente direto cliente
                    l_cli = bdados.LocalizarCliente(l_vencs[i].cliente);
                    // Lookup order is the sale's customer number, then its RUC, else a placeholder
                    // customer marked novo with a number from ProximoCliente. Only in this branch
                    // is the sale pointed at the customer found or built.
                    if (l_cli == null)
                    {
                        // ver se localiza o cliente pelo ruc ...
                        l_cli = bdados.LocalizarClienteRUC(l_vencs[i].ruc);
                        if (l_cli == null)
                        {
                            // cria um onvo registro de cliente ...
                            l_cli = new clientes();
                            l_cli.cliente = bdados.ProximoCliente();
                            // cliapp mirrors the local number until the remote insert below
                            // renumbers both.
                            l_cli.cliapp = l_cli.cliente;
                            l_cli.nomefantasia = "SEM DADOS";
                            l_cli.razaosocial = "SEM DADOS";
                            l_cli.ruc = l_vencs[i].ruc;
                            l_cli.cep = 0;
                            l_cli.endereco = "";
                            l_cli.numero = "";
                            l_cli.complemento = "";
                            l_cli.bairro = "";
                            l_cli.cidade = "";
                            l_cli.departamento = "";
                            l_cli.telefones = "";
                            l_cli.email = "";
                            l_cli.site = "";
                            l_cli.bloqueado = false;
                            l_cli.cadastro = DateTime.Now;
                            l_cli.credito = false;
                            l_cli.novo = true;
                        }
                        l_vencs[i].cliente = l_cli.cliente;
                    }

                    uid = l_vencs[i].uid;

                    // Se eh cliente novo faz o cadastro dele antes de mais nada...
                    if (l_cli.novo)
                    {
                        // Any customer marked novo, whether found or just built, is inserted
                        // remotely under nrocli before the sale, because the sale header carries
                        // that number.
                        query = "INSERT INTO clientes (Cliente, RUC, RazaoSocial, NomeFantasia, CEP, Endereco, Numero, Complemento, " +
                                                     "Bairro, Cidade, Departamento, Telefones, EMail, Site, Bloqueado, DataCadastro, Credito) " +
                                               "VALUES (" + nrocli.ToString() + ", " +
                                                        "'" + Texto(l_cli.ruc) + "', " +
                                                        "'" + Texto(l_cli.razaosocial) + "', " +
                                                        "'" + Texto(l_cli.nomefantasia) + "', " +
                                                        l_cli.cep.ToString() + ", " +
                                                        "'" + Texto(l_cli.endereco) + "', " +
                                                        "'" + Texto(l_cli.numero) + "', " +
                                                        "'" + Texto(l_cli.complemento) + "', " +
                                                        "'" + Texto(l_cli.bairro) + "', " +
                                                        "'" + Texto(l_cli.cidade) + "', " +
                                                        "'" + Texto(l_cli.departamento) + "', " +
                                                        "'" + Texto(l_cli.telefones) + "', " +
                                                        "'" + Texto(l_cli.email) + "', " +
                                                        "'" + Texto(l_cli.site) + "', " +
                                                        "0, " +
                                                        "'" + l_cli.cadastro.ToString("yyyy-MM-dd") + "', " +
                                                        "0);";
                        // Nothing of this sale has been sent yet, so returning only stops the run.
                        if (!pub.APIExecutar(query))
                        {
                            pub.Alerta(this, "Gravar Cliente - " + pub.erro);
                            return;
                        }

                        // ajusta bando de dados local ...
                        l_vencs[i].cliente = nrocli;
                        // Local records follow the remote number: the customer row holding the old
                        // number and this sale are renumbered to nrocli, and novo is cleared so
                        // the customer is not inserted again. The ExecutarCMD results are not
                        // checked.
                        query = "UPDATE clientes SET cliente = " + nrocli.ToString() + ", cliapp = " + nrocli.ToString() + ", novo = false WHERE cliente = " + l_cli.cliente.ToString() + ";";
                        bdados.ExecutarCMD(query);
                        query = "UPDATE vendas SET cliente = " + nrocli.ToString() + " WHERE controle = " + l_vencs[i].controle.ToString() + ";";
                        bdados.ExecutarCMD(query);

                        // Advanced only after a successful insert, so each new customer in the run
                        // gets its own remote number.
                        nrocli++;

                    }

                    // envia os detalhes ... produtos primeiro
                    try
                    {
                        // Items go first, with ItemNo 1, 2, 3 and so on, all under the remote sale
                        // number controle and the sale's uid.
                        for (j = 0; j < l_venit.Count; j++)
                        {
                            // Quantity is written with three decimals and any comma turned into a
                            // dot, so 2.5 under a comma-decimal culture gives 2.500; money fields
                            // are rounded to whole numbers by the "0" format.
                            query = "INSERT INTO vendasitens (Controle, Terminal, ItemNo, Produto, Qtde, VlrUnitario, VlrTotal, Desconto, Cancelado, Custo, Vendedor, Descricao, UID) " +
                                                    "VALUES (" + controle.ToString() + ", " +
                                                          l_venit[j].vendedor.ToString() + ", " +
                                                          (j+1).ToString() + ", " +
                                                          l_venit[j].produto.ToString() + ", " +
                                                          l_venit[j].qtde.ToString("0.000").Replace(",", ".") + ", " +
                                                          l_venit[j].vlrunitario.ToString("0") + ", " +
                                                          l_venit[j].vlrtotal.ToString("0") + ", " +
                                                          l_venit[j].desconto.ToString("0") + ", " +
                                                          "0, " +
                                                          l_venit[j].custo.ToString("0") + ", " +
                                                          l_venit[j].vendedor.ToString() + ", " +
                                                          "'" + Texto(l_venit[j].descricao) + "', " +
                                                          "'" + Texto(uid) + "');";
                            // If any item fails, every item already inserted under controle is
                            // deleted and the run stops, so the server keeps no items without a
                            // header.
                            if (!pub.APIExecutar(query))
                            {
                                pub.Alerta(this, "Gravar Produto " + l_venit[j].produto.ToString() + " - " + pub.erro);
                                pub.APIExecutar("DELETE FROM vendasitens WHERE Controle = " + controle.ToString() + ";");
                                return;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        pub.Alerta(this, "Gravar Produto " + l_venit[j].produto.ToString() + " - " + ex.Message);
                        pub.APIExecutar("DELETE FROM vendasitens WHERE Controle = " + controle.ToString() + ";");
                        return;
                    }

                    // Agora o cabecalho do pedido ...
                    try
                    {
                        // The header follows the items; the stored date text is parsed with the
                        // device culture and rewritten as yyyy-MM-dd HH:mm:ss, and Entrega is sent
                        // as SQL Null.
                        query = "INSERT INTO vendas (Controle, Terminal, Cliente, Data, Nota, ValorTotal, Desconto, Acrescimo, VlrMercadoria, " +
                                                    "Obs, Frete, Vendedor, Separador, Entrega, UID, Pedido, Troco, Responsavel, RUC) " +
                                            "VALUES (" + controle.ToString() + ", " +
                                                        l_vencs[i].vendedor.ToString() + ", " +
                                                        l_vencs[i].cliente.ToString() + ", " +
                                                        "'" + DateTime.Parse(l_vencs[i].data).ToString("yyyy-MM-dd HH:mm:ss") + "', " +
                                                        "'" + Texto(l_vencs[i].nota) + "', " +
                                                        l_vencs[i].valortotal.ToString("0") + ", " +
                                                        l_vencs[i].desconto.ToString("0") + ", " +
                                                        l_vencs[i].acrescimo.ToString("0") + ", " +
                                                        l_vencs[i].vlrmercadoria.ToString("0") + ", " +
                                                        "'" + Texto(l_vencs[i].obs) + "', " +
                                                        l_vencs[i].frete.ToString("0") + ", " +
                                                        l_vencs[i].vendedor.ToString() + ", " +
                                                        l_vencs[i].separador.ToString() + ", " +
                                                        "Null, " +
                                                        "'" + Texto(uid) + "', " +
                                                        "'" + Texto(l_vencs[i].pedido) + "', " +
                                                        l_vencs[i].troco.ToString("0") + ", " +
                                                        "'" + Texto(l_vencs[i].responsavel) + "', " +
                                                        "'" + Texto(l_vencs[i].ruc) + "');";
                        // A failed header also removes this sale's remote items before stopping.
                        if (!pub.APIExecutar(query))
                        {
                            pub.Alerta(this, "Gravar Venda " + l_vencs[i].controle.ToString() + " - " + pub.erro);
                            pub.APIExecutar("DELETE FROM vendasitens WHERE Controle = " + controle.ToString() + ";");
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        pub.Alerta(this, "Gravar Venda " + l_vencs[i].controle.ToString() + " - " + ex.Message);
                        pub.APIExecutar("DELETE FROM vendasitens WHERE Controle = " + controle.ToString() + ";");
                        return;
                    }

                    // Pedido enviou com sucesso ... 
                    // Margar o pedido como exportado ...
                    query3 = "UPDATE vendas SET enviado = true WHERE controle = " + l_vencs[i].controle.ToString() + ";";
                    // Reached only once items and header are stored remotely; controle then moves
                    // on so the next sale gets the following number.
                    bdados.ExecutarCMD(query3);
                    // incrementa o controle
                    controle++;
                }

                l_vencs = null;
                l_cli = null;
                l_venit = null;

                GC.Collect();

                // Shown after the loop ends, even when some sales were skipped for having no
                // items.
                Toast.MakeText(this, "EV: Vendas enviadas...", ToastLength.Long).Show();
                Toast.MakeText(this, "EV: Vendas enviadas...", ToastLength.Long).Show();
            }
            catch (Exception e)
            {
                // Any other exception, such as a failed number or date parse, ends the run here;
                // sales flagged before it stay flagged.
                Toast.MakeText(this, "EV: " + e.Message, ToastLength.Long).Show();
                Toast.MakeText(this, "EV: " + e.Message, ToastLength.Long).Show();
            }

        }

        /// <summary>
        /// Deletes a local sale's items and then its header; a failure in one step is toasted but
        /// does not stop the other, and the full list is reloaded afterwards.
        /// </summary>
        private void ApagarVendas(Int64 pedido)
        {
            try
            {
                if (!bdados.LimparVendasItens(pedido))
                {
                    Toast.MakeText(this, "AVI: " + bdados.resultado, ToastLength.Long).Show();
                    Toast.MakeText(this, "AVI: " + bdados.resultado, ToastLength.Long).Show();
                }
                if (!bdados.ExcluirVenda(pedido))
                {
                    Toast.MakeText(this, "AVH: " + bdados.resultado, ToastLength.Long).Show();
                    Toast.MakeText(this, "AVH: " + bdados.resultado, ToastLength.Long).Show();
                }
                MontarVendas("G");
            }
            catch (Exception e)
            {
                Toast.MakeText(this, "AV: " + e.Message, ToastLength.Long).Show();
                Toast.MakeText(this, "AV: " + e.Message, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Draws an A4-sized receipt with the company, seller, customer and items, then writes it
        /// to pedido.pdf in the app's external files folder and shares it. Errors go to pub.erro,
        /// which the list tap shows.
        /// </summary>
        private void GerarPDF(Int64 controle)
        {
            // ini is the index of the first item not yet drawn; it carries across pages and is
            // reused at the end as the share retry counter.
            int i, ini = 0;
            int pag = 0;

            int x = 10;
            int y = 10;
            PdfDocument doc = new PdfDocument();
            PdfDocument.PageInfo pgInfoLivre;
            PdfDocument.Page page = null;
            String texto;

            // Ler a empresa ...
            try
            {
                // All four records are required; each missing one sets pub.erro and returns, and
                // the finally block still closes doc.
                emp = bdados.LerEmpresa();
                if (emp == null)
                {
                    pub.erro = "imph.G: Empresa não localizada...";
                    return;
                }
                // pega os dados da venda ...
                vd = bdados.LocalizarVendas(controle);
                if (vd == null)
                {
                    pub.erro = "imph.G: Venda não localizada...";
                    return;
                }
                // pega os itens da venda ...
                itens = bdados.ListarVendasItens(controle);
                if (itens.Count < 1)
                {
                    pub.erro = "imph.G: Venda sem itens...";
                    return;
                }
                // pega o cliente da venda ...
                cli = bdados.LocalizarCliente(vd.cliente);
                if (cli == null)
                {
                    pub.erro = "imph.G: Cliente não localizado...";
                    return;
                }

                impa.GerarFontes();

                // One pass per page: company header, customer block and column titles are redrawn,
                // then items from ini until the page fills. The last page stays open for the
                // total.
                while (true)
                {
                    // Nova pagina do PDF ...
                    pgInfoLivre = new PdfDocument.PageInfo.Builder(859, 1169, pag).Create();
                    page = doc.StartPage(pgInfoLivre);

                    page.Canvas.Density = 72;
                    // 859 x 1169

                    x = 50; y = 20;
                    // Layout runs on y, which restarts at 20 on each page; text rows add 10 or 12
                    // and each rule adds 2. After the header, customer block and column titles the
                    // first item sits at y 148.
                    impa.CentroCv(page.Canvas, emp.nomefantasia.Trim(), x, y, 750, impa.N12);
                    y += 12;
                    impa.CentroCv(page.Canvas, "RUC: " + emp.ruc.Trim(), x, y, 750, impa.N12);
                    y += 12;
                    impa.CentroCv(page.Canvas, "Direccion: " + emp.endereco.Trim(), x, y, 750, impa.N10);
                    y += 10;
                    impa.CentroCv(page.Canvas, "Telefono: " + emp.telefones.Trim(), x, y, 750, impa.N10);
                    y += 2;
                    page.Canvas.DrawLine(x, y, x + 750, y, impa.N8);
                    y += 10;
                    texto = "Vendedor: " + pub.configura.vendedor.ToString("0") + "-" + pub.configura.nomevend.Trim();
                    impa.CentroCv(page.Canvas, texto, x, y, 750, impa.N12);
                    y += 12;
                    texto = "No. Pedido:" + controle.ToString("000") + " / Data: " + vd.data.Trim();
                    impa.CentroCv(page.Canvas, texto, x, y, 750, impa.N12);
                    y += 2;
                    page.Canvas.DrawLine(x, y, x + 750, y, impa.N8);
                    y += 12;
                    texto = "Datos del Cliente";
                    impa.CentroCv(page.Canvas, texto, x, y, 750, impa.N12);
                    y += 12;
                    impa.EsquerdaCv(page.Canvas, "Razon:", x, y, 80, impa.N10);
                    impa.EsquerdaCv(page.Canvas, "RUC:", x + 510, y, 80, impa.N10);
                    // Only the company name field is guarded: if it throws, that name is left out
                    // and the page continues.
                    try
                    {
                        impa.EsquerdaCv(page.Canvas, cli.razaosocial.Trim(), x + 81, y, 419, impa.R10);
                    }
                    catch (Exception)
                    {
                    }

                    impa.EsquerdaCv(page.Canvas, cli.ruc.Trim(), x + 591, y, 159, impa.R10);
                    y += 10;
                    impa.EsquerdaCv(page.Canvas, "Nombre:", x, y, 80, impa.N10);
                    impa.EsquerdaCv(page.Canvas, "Telefono:", x + 510, y, 80, impa.N10);
                    impa.EsquerdaCv(page.Canvas, cli.nomefantasia.Trim(), x + 81, y, 419, impa.R10);
                    impa.EsquerdaCv(page.Canvas, cli.telefones.Trim(), x + 591, y, 159, impa.R10);

                    y += 10;
                    impa.EsquerdaCv(page.Canvas, "Direccion:", x, y, 80, impa.N10);
                    impa.EsquerdaCv(page.Canvas, cli.endereco.Trim(), x + 81, y, 669, impa.R10);
                    y += 2;
                    page.Canvas.DrawLine(x, y, x + 750, y, impa.N8);
                    y += 10;

                    impa.CentroCv(page.Canvas, "Cant.", x, y, 80, impa.N10);
                    impa.CentroCv(page.Canvas, "Descripcion", x + 81, y, 450, impa.N10);
                    impa.DireitaCv(page.Canvas, "Unitario", x + 532, y, 100, impa.N10);
                    impa.DireitaCv(page.Canvas, "Total", x + 633, y, 100, impa.N10);
                    y += 2;
                    page.Canvas.DrawLine(x, y, x + 750, y, impa.N8);
                    y += 10;
                    // Each item row adds 12 to y, so after n rows y is 148 + 12n. The check at
                    // 1100 trips after 80 rows (y 1108), so a page holds 80 items; 170 items give
                    // pages of 80, 80 and 10.
                    for (i = ini; i < itens.Count; i++)
                    {
                        impa.CentroCv(page.Canvas, itens[i].qtde.ToString("0"), x, y, 80, impa.R10);
                        impa.EsquerdaCv(page.Canvas, itens[i].descricao.Trim(), x + 81, y, 450, impa.R10);
                        impa.DireitaCv(page.Canvas, itens[i].vlrunitario.ToString("###,###,##0"), x + 532, y, 100, impa.R10);
                        impa.DireitaCv(page.Canvas, itens[i].vlrtotal.ToString("##,###,###,##0"), x + 633, y, 100, impa.R10);
                        y += 2;
                        page.Canvas.DrawLine(x, y, x + 750, y, impa.N8);
                        y += 10;

                        // Set after every drawn row so the next page starts right after the last
                        // item drawn.
                        ini = i + 1;

                        // ver se o cabecalho ta no ponto de virar ...
                        if (y >= 1100)
                        {
                            break;
                        }
                    }
                    // All items drawn: the loop ends with the page still open so the total lands
                    // on it; with exactly 80 items the total still fits below them, near y 1118.
                    if (ini >= itens.Count)
                    {
                        break;
                    }

                    // Mais uma pagina ...
                    doc.FinishPage(page);
                    // The finished page is closed first; the next pass opens a fresh page for the
                    // remaining items.
                    pag++;
                }

                // Total Geral
                y += 10;
                // The total is the sale's stored valortotal, not a sum of the drawn rows.
                texto = "TOTAL GENERAL: " + vd.valortotal.ToString("###,###,###,##0");
                impa.DireitaCv(page.Canvas, texto, x, y, 750, impa.N12);
                y += 2;
                page.Canvas.DrawLine(x, y, x + 750, y, impa.N8);
                y += 12;

                doc.FinishPage(page);
                // The receipt always goes to pedido.pdf in the app's external files folder,
                // replacing any earlier one.
                var dir = new Java.IO.File(Android.App.Application.Context.GetExternalFilesDir(null).AbsolutePath);
                var arq = new Java.IO.File(dir + "/pedido.pdf");

                if (arq.Exists())
                {
                    arq.Delete();
                }


                // The document is written into memory and then copied to the file in one write;
                // append is false, so the file is overwritten.
                MemoryStream stream = new MemoryStream();
                FileOutputStream fileOutputStream = new FileOutputStream(arq.AbsoluteFile.ToString(), false);

                doc.WriteTo(stream);
                fileOutputStream.Write(stream.ToArray(), 0, (int)stream.Length);

                fileOutputStream.Close();

                ini = 0;
                // After a 2 second pause the file is checked up to 45 times, one second apart, and
                // shared on the first check that finds it; these sleeps hold the thread that
                // called GerarPDF.
                Thread.Sleep(2000);
                do
                {
                    if (arq.Exists())
                    {
                        pub.Compartilhar(arq.AbsoluteFile.ToString());
                        return;
                    }
                    Thread.Sleep(1000);
                    ini++;
                } while (ini <= 44);

            }
            catch (Exception ex)
            {
                // The full exception text, stack included, goes to pub.erro for the tap handler to
                // show.
                pub.erro = "GPDF: " + ex.ToString();
                return;
            }
            finally
            {
                // Runs on every exit, including the early returns for missing records.
                doc.Close();
            }
        }

    }
}

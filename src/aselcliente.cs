/*
 * Lists the customers stored locally, filtered by the text box, for editing or for picking, and
 * can replace them with a table read from the server. The chosen customer reaches the caller
 * through the static pub.cliente, not through an Intent result. A tap sets it, and it is set to
 * zero on cancel, on new customer and on a blocked pick. pub.modo decides whether a tap opens
 * aeditarcliente or closes the screen, and in "S" mode pub.filtro fills the filter first.
 * MontarClientes rebuilds lcli and the adapter together on start, on Filtrar, after the editor
 * returns and after an import.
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
    [Activity(Label = "Cadastro de Clientes", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class aselcliente : Activity
    {
        private TextView topcoes;
        private EditText efiltro;
        private Button bfiltrar;
        private ListView lista;
        /// <summary>
        /// Rows currently shown. ItemClick indexes this list by position, so it must be the same
        /// list the current adapter was built from.
        /// </summary>
        private List<clientes> lcli = null;
        /// <summary>
        /// Intent of the last aeditarcliente launch, kept so OnActivityResult can dispose it.
        /// </summary>
        private Intent atividade = null;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_selcliente);
            topcoes = FindViewById<TextView>(Resource.Id.textoOpcoes);
            // The popup menu is built again on every tap of the options text.
            topcoes.Click += (s, e) =>
            {
                PopupMenu menu = new PopupMenu(this, topcoes);
                menu.Inflate(Resource.Menu.op_sel_cliente);
                menu.MenuItemClick += (s1, e1) =>
                {
                    if (e1.Item.ItemId == Resource.Id.nav_retornar)
                    {
                        //Encerrar sem retorno.
                        pub.cliente = 0L;
                        Finish();
                    }
                    else if (e1.Item.ItemId == Resource.Id.nav_novo_cliente)
                    {
                        // Cleared before opening aeditarcliente from the menu, whereas a list tap
                        // sets it first. Both launches use request code 1.
                        pub.cliente = 0L;
                        atividade = new Intent(this, typeof(aeditarcliente));
                        StartActivityForResult(atividade, 1);
                    }
                    else if (e1.Item.ItemId == Resource.Id.nav_importar)
                    {
                        //Importar da WEB
                        ImportarClientes();
                    }
                };
                menu.Show();
            };
            //*****************************************************************************
            //Controlar a modalidade de uso dessa atividade.
            //'E' - Edição de Cliente
            //'S' - Seleção para uso em outras atividades
            //*****************************************************************************

            //*****************************************************************************
            //Setar ações dos controles da tela.
            //*****************************************************************************
            efiltro = FindViewById<EditText>(Resource.Id.editFiltro);
            bfiltrar = FindViewById<Button>(Resource.Id.buttonFiltrar);
            bfiltrar.Click += (s, e) =>
            {
                //*****************************************************************************
                //Montar lista de clientes filtrando ou não.
                //*****************************************************************************
                MontarClientes();
                // Because the box is cleared after listing, tapping Filtrar again without typing
                // queries with an empty filter.
                efiltro.Text = "";
            };
            //*****************************************************************************
            //Montar a estrutura inicial da tela.
            //*****************************************************************************

            //*****************************************************************************
            //Setar ações da lista.
            //*****************************************************************************
            lista = FindViewById<ListView>(Resource.Id.listaClientes);
            // lcli is still null here. The MontarClientes call at the end of OnCreate replaces
            // this adapter with one built from real rows.
            lista.Adapter = new clientesadapter(this, lcli);

            lista.ItemClick += (s, e) =>
            {
                // pub.cliente is written before the mode check; in "S" mode a blocked customer
                // clears it again below, so leaving the screen returns no customer.
                pub.cliente = lcli[e.Position].cliapp;
                // Any mode other than "E" or "S" leaves pub.cliente set and keeps the screen open.
                if (pub.modo == "E")
                {
                    //Editar registro
                    atividade = new Intent(this, typeof(aeditarcliente));
                    StartActivityForResult(atividade, 1);
                }
                else if (pub.modo == "S")
                {
                    if (lcli[e.Position].bloqueado)
                    {
                        Toast.MakeText(this, "Cliente Bloqueado...", ToastLength.Long).Show();
                        Toast.MakeText(this, "Cliente Bloqueado...", ToastLength.Long).Show();
                        pub.cliente = 0L;
                    }
                    else
                    {
                        // Finishing with pub.cliente still set is how a pick reaches the calling
                        // screen.
                        Finish();
                    }
                }
            };
            //*****************************************************************************
            //Se estiver em modo de seleção, filtrar de acordo com que já foi digitado
            //para chamar essa atividade
            //*****************************************************************************
            if (pub.modo == "S")
            {
                // Must run before the MontarClientes call below, which reads this box for its
                // filter.
                efiltro.Text = pub.filtro.Trim();
            }
            MontarClientes();
        }

        /// <summary>
        /// Both launches of aeditarcliente use request code 1. The result code and data are
        /// ignored, so the list is rebuilt whether the editor saved or was cancelled.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == 1)
            {
                atividade.Dispose();
                MontarClientes();
                GC.Collect();
            }
        }
        #region Metodos Privados
        /// <summary>
        /// Queries bdados with the trimmed filter text and, on success, points both lcli and a new
        /// adapter at the result.
        /// </summary>
        private void MontarClientes()
        {
            //*****************************************************************************
            //Estruturar a lista de clientes a ser apresentada.
            //*****************************************************************************
            try
            {
                List<clientes> lidos = bdados.ListarClientes(efiltro.Text.Trim());
                // A null list means the local query failed; bdados.resultado holds the message and
                // the old list and adapter stay in place.
                if (lidos == null)
                {
                    Toast.MakeText(this, bdados.resultado, ToastLength.Long).Show();
                    Toast.MakeText(this, bdados.resultado, ToastLength.Long).Show();
                    return;
                }
                // lcli and the adapter are replaced together so that positions reported by
                // ItemClick keep matching the list used to look up the customer.
                lcli = lidos;
                lista = FindViewById<ListView>(Resource.Id.listaClientes);
                lista.Adapter = new clientesadapter(this, lcli);
            }
            catch (Exception ex)
            {
                // Exceptions are reported with the "MC: " prefix instead of propagating out of the
                // click or lifecycle handlers.
                Toast.MakeText(this, "MC: " + ex.Message, ToastLength.Long).Show();
                Toast.MakeText(this, "MC: " + ex.Message, ToastLength.Long).Show();
            }
        }
        /// <summary>
        /// Replaces every local customer with the server table: the local store is cleared once the
        /// server read has succeeded, so a failed read leaves it as it was.
        /// </summary>
        private void ImportarClientes()
        {
            int i = 0;
            clientes vcli;
            DataTable tabela = null;
            string cmd = "";
            try
            {
                //Ler os Clientes no servidor.
                cmd = "SELECT * FROM clientes ORDER BY Cliente;";
                // pub.APILer returns null on failure and leaves the reason in pub.erro. The import
                // stops here before anything local changes.
                tabela = pub.APILer(cmd);
                if (tabela == null)
                {
                    pub.Alerta(this, "ERRO LENDO CLIENTES: " + pub.erro);
                    return;
                }
                // From here on rows are inserted one at a time. A row that throws is skipped after
                // an alert, so the local store can end with fewer customers than the server table.
                bdados.LimparClientes();
                i = 0;
                for (i = 0; i < tabela.Rows.Count; i += 1)
                {
                    try
                    {
                        vcli = new clientes();
                        vcli.cliente = long.Parse(tabela.Rows[i]["Cliente"].ToString());
                        // The local id takes the server id, so imported customers keep their
                        // server numbers.
                        vcli.cliapp = vcli.cliente;
                        vcli.ruc = tabela.Rows[i]["RUC"].ToString().Trim();
                        vcli.razaosocial = tabela.Rows[i]["RazaoSocial"].ToString().Trim();
                        vcli.nomefantasia = tabela.Rows[i]["NomeFantasia"].ToString().Trim();
                        // long.Parse throws on an empty or non-numeric CEP, which sends the whole
                        // row to the per-row catch.
                        vcli.cep = long.Parse(tabela.Rows[i]["CEP"].ToString());
                        vcli.endereco = tabela.Rows[i]["Endereco"].ToString().Trim();
                        vcli.numero = tabela.Rows[i]["Numero"].ToString().Trim();
                        vcli.complemento = tabela.Rows[i]["Complemento"].ToString().Trim();
                        vcli.bairro = tabela.Rows[i]["Bairro"].ToString().Trim();
                        vcli.cidade = tabela.Rows[i]["Cidade"].ToString().Trim();
                        vcli.departamento = tabela.Rows[i]["Departamento"].ToString().Trim();
                        vcli.telefones = tabela.Rows[i]["Telefones"].ToString().Trim();
                        vcli.email = tabela.Rows[i]["EMail"].ToString().Trim();
                        vcli.site = tabela.Rows[i]["Site"].ToString().Trim();
                        // bool.TryParse accepts only "True" or "False" in any case. A cell holding
                        // "1", or an empty cell, falls back to false.
                        if (!bool.TryParse(tabela.Rows[i]["Bloqueado"].ToString(), out bool bloqueado))
                        {
                            bloqueado = false;
                        }
                        vcli.bloqueado = bloqueado;
                        if (!DateTime.TryParse(tabela.Rows[i]["DataCadastro"].ToString(), out DateTime cadastro))
                        {
                            // A registration date that cannot be parsed becomes the moment of the
                            // import.
                            cadastro = DateTime.Now;
                        }
                        vcli.cadastro = cadastro;
                        if (!bool.TryParse(tabela.Rows[i]["Credito"].ToString(), out bool credito))
                        {
                            credito = false;
                        }
                        vcli.credito = credito;
                        vcli.novo = false;
                        bdados.IncluirCliente(vcli);
                    }
                    catch (Exception ex)
                    {
                        // Names the failing row by its raw Cliente text, then the loop continues
                        // with the next row.
                        pub.Alerta(this, "Erro: " + tabela.Rows[i]["Cliente"].ToString().Trim() + " - " + ex.Message);
                    }
                    vcli = null;
                }
                tabela.Dispose();
                // Refreshes the list using whatever filter text is currently in the box.
                MontarClientes();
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

/*
 * Android screens and a static HTTP helper that pass shared state through the static pub class
 * (pub.mac, pub.configura, pub.cliente, pub.empresa, pub.htmlconteudo) and persist through bdados.
 * The configuration and client screens load a record in OnCreate, choose insert ("I") or update
 * ("A") by whether one was found, and write the form back in Gravar. The company screen first lets
 * the user fill pub.configura. It then pulls the company row through apis, stores it locally and
 * saves the config. The HTML screen renders pub.htmlconteudo and exports it as a one-page PDF.
 * apis keeps its last error, response body and request bytes in static fields that every request
 * method shares.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using Android.App;
using Android.Graphics.Pdf;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Newtonsoft.Json;

namespace ZenlaLia {
    /// <summary>
    /// Shows the device identifier held in pub.mac and offers only a close button; it neither reads
    /// nor writes any stored data.
    /// </summary>
    [Activity(Label = "abloqueado")]
    public class abloqueado : Activity
    {
        TextView tmac;
        Button bfechar;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layabloqueado);


            tmac = FindViewById<TextView>(Resource.Id.txtAVmac);
            // pub.mac has to be filled before this activity starts, because the label shows
            // whatever it holds at that moment.
            tmac.Text = pub.mac;

            bfechar = FindViewById<Button>(Resource.Id.btnAVlbf);
            bfechar.Click += delegate
            {
                Finish();
            };
        }
    }
}
namespace ZenlaLia {
    [Activity(Label = "aconfigurar")]
    public class aconfigurar : Activity
    {
        /// <summary>
        /// eservremoto is bound to cfg.cnpj in both directions, both when loading in OnCreate and
        /// when saving in Gravar; no box is bound to servremoto.
        /// </summary>
        EditText eservlocal, eservremoto, eporta, eusuario, esenha, ebancodados, evendedor, enomevend;
        TextView tmac;
        Button bgravar;

        /// <summary>
        /// Set to "I" when bdados.LerCfg finds no stored config and to "A" when it finds one;
        /// Gravar uses it to call either IncluirCfg or GravarCfg.
        /// </summary>
        private string modo = "";
        /// <summary>
        /// Either the record loaded in OnCreate or a new one that carries only mac; Gravar changes
        /// and saves this same instance.
        /// </summary>
        cfg config;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layconfiguracao);


            eservlocal = FindViewById<EditText>(Resource.Id.txtACFGServLocal);
            eservremoto = FindViewById<EditText>(Resource.Id.txtACFGServRemoto);
            eporta = FindViewById<EditText>(Resource.Id.txtACFGporta);
            eusuario = FindViewById<EditText>(Resource.Id.txtACFGusuario);
            esenha = FindViewById<EditText>(Resource.Id.txtACFGsenha);
            ebancodados = FindViewById<EditText>(Resource.Id.txtACFGbanco);
            evendedor = FindViewById<EditText>(Resource.Id.txtACFGcodvend);
            enomevend = FindViewById<EditText>(Resource.Id.txtACFGnomevend);

            tmac = FindViewById<TextView>(Resource.Id.txtVLmac);

            bgravar = FindViewById<Button>(Resource.Id.btnACFGgravar);
            bgravar.Click += delegate
            {
                Gravar();
            };

            // Insert is the default, and it switches to update only when a stored config exists.
            modo = "I"; tmac.Text = pub.mac;

            config = bdados.LerCfg();
            if (config != null)
            {
                modo = "A";


                // The string fields are null-checked before Trim because a stored record may hold
                // nulls; vendedor is numeric and is shown directly.
                if (config.servlocal != null)
                {
                    eservlocal.Text = config.servlocal.Trim();
                }
                if (config.cnpj != null)
                {
                    eservremoto.Text = config.cnpj.Trim();
                }
                if (config.porta != null)
                {
                    eporta.Text = config.porta.Trim();
                }
                if (config.usuario != null)
                {
                    eusuario.Text = config.usuario.Trim();
                }
                if (config.senha != null)
                {
                    esenha.Text = config.senha.Trim();
                }
                if (config.bancodados != null)
                {
                    ebancodados.Text = config.bancodados.Trim();
                }
                evendedor.Text = config.vendedor.ToString();

                if (config.nomevend != null)
                {
                    enomevend.Text = config.nomevend.Trim();
                }
            }
            else
            {
                // A fresh config starts with just the device id; every other field comes from the
                // form when Gravar runs.
                config = new cfg();
                config.mac = pub.mac;
            }
        }

        /// <summary>
        /// Copies the form into config, publishes it on pub.configura, then saves it. On success
        /// the screen closes; on a failed save or an exception it shows the message and stays open.
        /// </summary>
        private void Gravar()
        {
            try
            {
                config.servlocal = eservlocal.Text.Trim();
                config.cnpj = eservremoto.Text.Trim();
                // porta, usuario, senha, bancodados and servremoto are reset to empty strings on
                // each save, whatever the loaded record or the boxes held.
                config.porta = "";
                config.usuario = "";
                config.senha = "";
                config.bancodados = "";

                config.servremoto = "";

                // long.Parse throws on an empty or non-numeric seller code, or on one outside the
                // long range; the catch then shows the message and neither IncluirCfg nor
                // GravarCfg runs.
                config.vendedor = long.Parse(evendedor.Text);
                config.nomevend = enomevend.Text.Trim();
                config.mac = pub.mac;


                // This assignment comes before the save, so the rest of the app sees the form
                // values even if the database write below reports false.
                pub.configura = config;


                if (modo == "I")
                {
                    // After a false return, bdados.resultado carries the failure text that the
                    // toast shows.
                    if (!bdados.IncluirCfg(config))
                    {
                        Toast.MakeText(this, bdados.resultado, ToastLength.Long).Show();
                        Toast.MakeText(this, bdados.resultado, ToastLength.Long).Show();
                        return;
                    }
                }

                if (modo == "A")
                {
                    if (!bdados.GravarCfg(config))
                    {
                        Toast.MakeText(this, bdados.resultado, ToastLength.Long).Show();
                        Toast.MakeText(this, bdados.resultado, ToastLength.Long).Show();
                        return;
                    }
                }

                Finish();
            }

            catch (System.Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }
    }
}
namespace ZenlaLia
{
    /// <summary>
    /// Creates or edits one client record. pub.cliente chooses the mode, and Gravar writes the
    /// seven form fields back through bdados.
    /// </summary>
    [Activity(Label = "Editar Cliente", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class aeditarcliente : Activity
    {
        private string modo = "";
        Button bvoltar, bgravar;
        TextView tid;
        EditText eruc, erazao, enome, etelefone, eendereco, ecidade, edepto;

        private clientes cli;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);


            SetContentView(Resource.Layout.laclienteeditar);

            bvoltar = FindViewById<Button>(Resource.Id.btnACLEvoltar);
            bvoltar.Click += delegate
            {
                Finish();
            };

            bgravar = FindViewById<Button>(Resource.Id.btnACLEgravar);
            bgravar.Click += delegate
            {
                Gravar();
            };

            tid = FindViewById<TextView>(Resource.Id.txtACLEid);

            eruc = FindViewById<EditText>(Resource.Id.txtACLEruc);
            erazao = FindViewById<EditText>(Resource.Id.txtACLEsocial);
            enome = FindViewById<EditText>(Resource.Id.txtACLEfantasia);
            etelefone = FindViewById<EditText>(Resource.Id.txtACLEfones);
            eendereco = FindViewById<EditText>(Resource.Id.txtACLEendereco);
            ecidade = FindViewById<EditText>(Resource.Id.txtACLEcidade);
            edepto = FindViewById<EditText>(Resource.Id.txtACLEuf);


            modo = "I";
            // A nonzero pub.cliente opens that client for update; zero starts a new client.
            if (pub.cliente != 0)
            {
                modo = "A";

                cli = bdados.LocalizarCliente(pub.cliente);


                tid.Text = pub.cliente.ToString();

                // Most fields are trimmed directly. telefones and endereco use ?. instead, so a
                // null in either passes null to the box rather than throwing.
                eruc.Text = cli.ruc.Trim();
                erazao.Text = cli.razaosocial.Trim();
                enome.Text = cli.nomefantasia.Trim();
                etelefone.Text = cli.telefones?.Trim();
                eendereco.Text = cli.endereco?.Trim();
                ecidade.Text = cli.cidade.Trim();
                edepto.Text = cli.departamento.Trim();
            }
            else
            {
                cli = new clientes();
                cli.cliente = 0;
                // A new client gets a provisional number from bdados.ProximoCliente and shows it.
                // cliente stays 0 until Gravar copies cliapp into it, and every text field starts
                // as an empty string rather than null.
                cli.cliapp = bdados.ProximoCliente();
                cli.ruc = "";
                cli.razaosocial = "";
                cli.nomefantasia = "";
                cli.cep = 0;
                cli.endereco = "";
                cli.numero = "";
                cli.complemento = "";
                cli.bairro = "";
                cli.cidade = "";
                cli.departamento = "";
                cli.telefones = "";
                cli.email = "";
                cli.site = "";
                cli.novo = true;

                tid.Text = cli.cliapp.ToString();
            }
        }

        /// <summary>
        /// Writes the trimmed form values into cli, then inserts or updates by modo. It closes on
        /// success and shows a "GR:"-tagged message on failure.
        /// </summary>
        private void Gravar()
        {
            try
            {
                cli.ruc = eruc.Text.Trim();
                cli.razaosocial = erazao.Text.Trim();
                cli.nomefantasia = enome.Text.Trim();
                cli.telefones = etelefone.Text.Trim();
                cli.endereco = eendereco.Text.Trim();
                cli.cidade = ecidade.Text.Trim();
                cli.departamento = edepto.Text.Trim();

                if (modo == "I")
                {
                    // On insert the key becomes the provisional number. For example, if
                    // ProximoCliente returned 15, both cliente and cliapp are 15, with cadastro
                    // stamped from the device clock and both flags false.
                    cli.cliente = cli.cliapp;
                    cli.cadastro = System.DateTime.Now;
                    cli.bloqueado = false;
                    cli.credito = false;

                    if (!bdados.IncluirCliente(cli))
                    {
                        Toast.MakeText(this, "GR: " + bdados.resultado, ToastLength.Long).Show();
                        Toast.MakeText(this, "GR: " + bdados.resultado, ToastLength.Long).Show();
                        return;
                    }
                }

                // The update path sends the record as loaded, with only the seven form fields
                // replaced.
                if (modo == "A")
                {
                    if (!bdados.AtualizarCliente(cli))
                    {
                        Toast.MakeText(this, "GR: " + bdados.resultado, ToastLength.Long).Show();
                        Toast.MakeText(this, "GR: " + bdados.resultado, ToastLength.Long).Show();
                        return;
                    }
                }

                Finish();
            }

            catch (System.Exception ex)
            {
                Toast.MakeText(this, "GR: " + ex.Message, ToastLength.Long).Show();
                Toast.MakeText(this, "GR: " + ex.Message, ToastLength.Long).Show();
            }
        }
    }
}
namespace ZenlaLia {
    /// <summary>
    /// Shows the locally stored company and lets the user set the RUC and import the company data
    /// from the API, which also updates and saves the shared config.
    /// </summary>
    [Activity(Label = "aempresa")]
    public class aempresa : Activity
    {
        TextView tempresa, truc;
        Button bvoltar, bimportar;
        EditText eruc;
        Button bok;
        /// <summary>
        /// The connection panel. OnCreate shows it when the config is missing or its cnpj is blank
        /// or null, and the OK button shows it too.
        /// </summary>
        LinearLayout lvisivel;
        ImageView logo;
        private empresa emp;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layempresa);


            tempresa = FindViewById<TextView>(Resource.Id.txtAEMrazao);
            tempresa.Text = "Razón:";
            truc = FindViewById<TextView>(Resource.Id.txtAEMruc);
            truc.Text = "RUC: ";

            bvoltar = FindViewById<Button>(Resource.Id.btnAConfigVoltar);
            bvoltar.Click += delegate
            {
                Finish();
            };

            bimportar = FindViewById<Button>(Resource.Id.btnAConfigConeexao);
            bimportar.Click += delegate
            {
                ImportarDados();
            };

            lvisivel = FindViewById<LinearLayout>(Resource.Id.lnConexao);

            eruc = FindViewById<EditText>(Resource.Id.txtAEMeruc);

            bok = FindViewById<Button>(Resource.Id.btnAEMok);
            bok.Click += delegate
            {
                // Makes sure pub.configura exists and replaces each null string with an empty one
                // (mac with the trimmed pub.mac), so later Trim calls on them do not throw. It
                // then stores the typed RUC in cnpj; nothing is saved until ImportarDados runs
                // GravarCfg.
                if (pub.configura == null)
                {
                    pub.configura = new cfg();
                }

                if (pub.configura.servlocal == null) { pub.configura.servlocal = ""; }
                if (pub.configura.servremoto == null) { pub.configura.servremoto = ""; }
                if (pub.configura.porta == null) { pub.configura.porta = ""; }
                if (pub.configura.usuario == null) { pub.configura.usuario = ""; }
                if (pub.configura.senha == null) { pub.configura.senha = ""; }
                if (pub.configura.bancodados == null) { pub.configura.bancodados = ""; }
                if (pub.configura.mac == null) { pub.configura.mac = pub.mac.Trim(); }
                if (pub.configura.cnpj == null) { pub.configura.cnpj = ""; }
                if (pub.configura.chaveapp == null) { pub.configura.chaveapp = ""; }
                if (pub.configura.nomevend == null) { pub.configura.nomevend = ""; }

                pub.configura.cnpj = eruc.Text.Trim();

                lvisivel.Visibility = ViewStates.Visible;
            };






            // A null cnpj makes Trim throw, and the catch handles that case the same way as a
            // blank cnpj, by showing the panel.
            if (pub.configura == null)
            {
                lvisivel.Visibility = ViewStates.Visible;
            }
            else
            {
                try
                {
                    if (pub.configura.cnpj.Trim() == "")
                    {
                        lvisivel.Visibility = ViewStates.Visible;
                    }
                }
                catch
                {
                    lvisivel.Visibility = ViewStates.Visible;
                }
            }


            // When no local company exists, the labels keep their placeholder text. A null
            // razaosocial or ruc makes Trim throw, and the empty catch leaves the labels as far as
            // they got.
            emp = bdados.LerEmpresa();
            if (emp != null)
            {
                try
                {
                    tempresa.Text = "Razón: " + emp.razaosocial.Trim();
                    truc.Text = "RUC: " + emp.ruc.Trim();
                }
                catch { }
            }

            logo = FindViewById<ImageView>(Resource.Id.imgLogo);
        }

        private void ImportarDados()
        {
            try
            {
                if (pub.configura == null)
                {
                    pub.configura = new cfg();
                }

                List<empresa> L;

                var A = apis.LerAutorizacao();
                if (A == null)
                {
                    Toast.MakeText(this, "ID(A): " + apis.erro, ToastLength.Long).Show();
                    Toast.MakeText(this, "ID(A): " + apis.erro, ToastLength.Long).Show();
                    return;
                }
                if (A.Count < 1)
                {
                    Toast.MakeText(this, "ID(A): " + "Nao autorizado...", ToastLength.Long).Show();
                    Toast.MakeText(this, "ID(A): " + "Nao autorizado...", ToastLength.Long).Show();
                    return;
                }

                // This value is temporary: on success it is replaced by the company's RUC further
                // down, so the saved cnpj ends up as emp.ruc.
                pub.configura.cnpj = A[0].cnpj.Trim();


                L = apis.IncluirDadosEmpresa();
                if (L == null)
                {
                    Toast.MakeText(this, "ID(E): " + apis.erro, ToastLength.Long).Show();
                    Toast.MakeText(this, "ID(E): " + apis.erro, ToastLength.Long).Show();
                    return;
                }
                if (L.Count < 1)
                {
                    Toast.MakeText(this, "ID(E): " + "Nao existente...", ToastLength.Long).Show();
                    Toast.MakeText(this, "ID(E): " + "Nao existente...", ToastLength.Long).Show();
                    return;
                }


                // A null emp means LerEmpresa found nothing in OnCreate. If IncluirEmpresa fails,
                // emp still holds L[0], so the next attempt takes the AtualizarEmpresa branch.
                if (emp == null)
                {
                    emp = L[0];
                    if (!bdados.IncluirEmpresa(emp))
                    {
                        Toast.MakeText(this, "ID(I): " + bdados.resultado, ToastLength.Long).Show();
                        Toast.MakeText(this, "ID(I): " + bdados.resultado, ToastLength.Long).Show();
                        return;
                    }
                }
                else
                {
                    emp = L[0];
                    if (!bdados.AtualizarEmpresa(emp))
                    {
                        Toast.MakeText(this, "ID(I): " + bdados.resultado, ToastLength.Long).Show();
                        Toast.MakeText(this, "ID(I): " + bdados.resultado, ToastLength.Long).Show();
                        return;
                    }
                }


                tempresa.Text = "Razón: " + emp.razaosocial.Trim();
                truc.Text = "RUC: " + emp.ruc.Trim();

                pub.configura.cnpj = emp.ruc.Trim();

                bdados.GravarCfg(pub.configura);

                pub.empresa = emp;
            }

            catch (System.Exception ex)
            {
                Toast.MakeText(this, "ID: " + ex.Message, ToastLength.Long).Show();
                Toast.MakeText(this, "ID: " + ex.Message, ToastLength.Long).Show();
            }
        }
    }
}
namespace ZenlaLia
{
    /// <summary>
    /// Shows the HTML left in pub.htmlconteudo and can export what is on screen as a PDF that it
    /// hands to pub.Compartilhar.
    /// </summary>
    [Activity(Label = "Ver HTML", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ahtmlview : Activity
    {
        WebView wv;
        Button bcompartilhar;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.lavwhtml);

            wv = FindViewById<WebView>(Resource.Id.AHTMLview);
            // Together these settings let the WebView honor a wide viewport and zoom out so the
            // page starts fitted to the screen width.
            wv.Settings.LoadWithOverviewMode = true;
            wv.Settings.UseWideViewPort = true;

            // The caller has to set pub.htmlconteudo before starting this activity, because it is
            // read only once, here.
            wv.LoadDataWithBaseURL("", pub.htmlconteudo, "text/html", "UTF-8", null);



            bcompartilhar = FindViewById<Button>(Resource.Id.btnHTMLBtnext);
            bcompartilhar.Click += delegate
            {
                Compartilhar();
            };
        }

        /// <summary>
        /// Draws the WebView onto a single PDF page and writes it to teste.pdf in the app's
        /// external files directory. It then waits for the file, passes its path to
        /// pub.Compartilhar and closes the screen.
        /// </summary>
        private void Compartilhar()
        {
            try
            {
                int x = 0;
                Java.IO.File F = new Java.IO.File(Application.Context.GetExternalFilesDir(null).AbsolutePath);
                var F2 = new Java.IO.File(F + "/" + "teste.pdf");
                // Removing the previous export first means the Exists check below can only find
                // the file this run writes.
                if (F2.Exists()) { F2.Delete(); }


                PdfDocument D = new PdfDocument();
                // The page is the view's width by its ContentHeight. Draw paints the view's
                // current rendering onto the page canvas, so the PDF holds what the WebView shows
                // at that moment.
                PdfDocument.Page P = D.StartPage(new PdfDocument.PageInfo.Builder(wv.Width, wv.ContentHeight, 1).Create());
                wv.Draw(P.Canvas);
                D.FinishPage(P);
                // The document is serialized into memory and copied to the file in one Write. The
                // finally block closes both the file stream and the document even if writing
                // throws.
                var stream = new MemoryStream();
                var fileOutputStream = new Java.IO.FileOutputStream(F2.AbsoluteFile.ToString(), false);
                try
                {
                    D.WriteTo(stream);
                    fileOutputStream.Write(stream.ToArray(), 0, (int)stream.Length);
                }
                finally
                {
                    fileOutputStream.Close();
                    D.Close();
                }

                // After a 2 s pause the loop checks for the file up to 45 times (x from 0 to 44)
                // and sleeps 1 s after each miss. That is at most about 47 s on the thread that
                // handled the click, and the screen closes whether or not sharing happened.
                System.Threading.Thread.Sleep(2000);

                do
                {
                    if (F2.Exists())
                    {
                        pub.Compartilhar(F2.AbsoluteFile.ToString());

                        break;
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                    x++;
                } while (x <= 44);

                Finish();
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(this, "CP: " + ex.Message, ToastLength.Long).Show();
                Toast.MakeText(this, "CP: " + ex.Message, ToastLength.Long).Show();
            }
        }
    }
}
namespace ZenlaLia
{
    /// <summary>
    /// Static data-access calls. Failures return null or false and leave their text in erro, and
    /// the three request methods also leave their last response body in result.
    /// </summary>
    public static class apis
    {
        public static string erro = "";

        /// <summary>
        /// Reads the first row of the empresa table through pub.APILer and maps it column by column
        /// into an empresa. It returns a one-element list, or null with erro set when the query
        /// fails, finds no row or a value fails to parse.
        /// </summary>
        public static List<empresa> IncluirDadosEmpresa()
        {
            try
            {
                List<empresa> L;

                empresa emp;

                string sql;

                DataTable dt = null;

                // In LIMIT 0,1 the offset is 0 and the count is 1, so at most the first stored row
                // comes back.
                sql = "SELECT * FROM empresa LIMIT 0,1;";
                dt = pub.APILer(sql);
                if (dt == null)
                {
                    erro = pub.erro;
                    return null;
                }
                if (dt.Rows.Count < 1)
                {
                    dt.Dispose();
                    erro = "Empresa não encontrada...";
                    return null;
                }

                emp = new empresa();

                emp.ruc = dt.Rows[0]["RUC"].ToString().Trim();
                emp.razaosocial = dt.Rows[0]["RazaoSocial"].ToString().Trim();
                emp.nomefantasia = dt.Rows[0]["NomeFantasia"].ToString().Trim();
                // CEP and IVA are parsed from their text. An empty or non-numeric value throws
                // into the catch, and double.Parse reads the decimal separator by the device's
                // current culture.
                emp.cep = long.Parse(dt.Rows[0]["CEP"].ToString());
                emp.endereco = dt.Rows[0]["Endereco"].ToString().Trim();
                emp.numero = dt.Rows[0]["Numero"].ToString().Trim();
                emp.complemento = dt.Rows[0]["complemento"].ToString().Trim();
                emp.bairro = dt.Rows[0]["Bairro"].ToString().Trim();
                emp.cidade = dt.Rows[0]["Cidade"].ToString().Trim();
                emp.departamento = dt.Rows[0]["Departamento"].ToString().Trim();
                emp.telefones = dt.Rows[0]["Telefones"].ToString().Trim();
                emp.email = dt.Rows[0]["EMail"].ToString().Trim();
                emp.site = dt.Rows[0]["Site"].ToString().Trim();
                emp.iva = double.Parse(dt.Rows[0]["IVA"].ToString());

                dt.Dispose();
                dt = null;
                // The table is disposed and a collection is forced before the list is built, so
                // only the mapped empresa survives.
                GC.Collect();



                L = new List<empresa>();
                L.Add(emp);

                return L;
            }
            catch (Exception ex)
            {
                erro = ex.ToString();
                return null;
            }
        }

        /// <summary>
        /// Builds a fixed one-entry list in code without any request or query; ImportarDados takes
        /// the cnpj of its first entry.
        /// </summary>
        public static List<autorizado> LerAutorizacao()
        {
            try
            {
                var L = new List<autorizado>();
                autorizado aut = new autorizado();
                aut.mac = "00000000000000";
                aut.cnpj = "00000000-0";
                L.Add(aut);
                return L;
            }
            catch (Exception ex)
            {
                erro = ex.ToString();
                return null;
            }
        }

        public static string result = "";

        /// <summary>
        /// Posts a JSON body whose sender ("*:" plus the configured cnpj) and type are each passed
        /// through pub.TextoTo64. It returns the reply parsed as a list of troca. If the body is
        /// not such a list, erro gets the raw body; a network error or a non-success status, which
        /// makes GetResponse throw, puts the exception text in erro.
        /// </summary>
        public static List<troca> LerTrocas(string tipo)
        {
            string drv = "";
            try
            {
                drv = "*:" + pub.configura.cnpj.Trim();

                // The JSON is built by string concatenation, so it stays well-formed only as long
                // as pub.TextoTo64 emits no quotes or backslashes.
                drv = "{ \"sender\" : \"" + pub.TextoTo64(drv) + "\", \"type\" : \"" + pub.TextoTo64(tipo) + "\" }";

                var httpWebRequest = (HttpWebRequest)WebRequest.Create("https://server.example:63331/par/trocas/ler");
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.Accept = "application/json";
                httpWebRequest.Method = "POST";
                httpWebRequest.UserAgent = "AppClient (dev@mail.example)";

                data = Encoding.UTF8.GetBytes(drv);
                httpWebRequest.ContentLength = data.Length;

                using (var requestStream = httpWebRequest.GetRequestStream())
                {
                    requestStream.Write(data, 0, data.Length);
                }
                // The using declarations dispose the reader and the response when the try block is
                // left, on return or on exception.
                using var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using var streamReader = new System.IO.StreamReader(httpResponse.GetResponseStream());
                result = streamReader.ReadToEnd();

                try
                {
                    // Json.NET returns null without throwing for a body of the literal null, so a
                    // caller can get null while erro keeps an older value.
                    List<troca> L = JsonConvert.DeserializeObject<List<troca>>(result);

                    return L;
                }
                catch (Exception)
                {
                    erro = result;
                    return null;
                }
            }
            catch (Exception ex)
            {
                erro = ex.ToString();
                return null;
            }
        }

        /// <summary>
        /// Request bytes shared by all three request methods; each call overwrites it before
        /// sending.
        /// </summary>
        static byte[] data;

        /// <summary>
        /// Sends a typed payload whose sender (device id and cnpj joined by ":"), type and json are
        /// each passed through pub.TextoTo64. It returns true once any reply body has been read
        /// into result, whose content is not checked; an exception or a non-success status returns
        /// false with erro set.
        /// </summary>
        public static bool IncluirTrocas(string tipo, string json)
        {
            string drv = "";
            try
            {
                // Both pub.mac and pub.configura.cnpj are trimmed here, so a null in either throws
                // and the call returns false.
                drv = "{ \"sender\" : \"" + pub.TextoTo64(pub.mac.Trim() + ":" + pub.configura.cnpj.Trim()) + "\", \"type\" : \"" + pub.TextoTo64(tipo.Trim()) + "\", \"data\" : \"" + pub.TextoTo64(json) + "\" }";

                var httpWebRequest = (HttpWebRequest)WebRequest.Create("https://server.example:63331/par/trocas/incluir");
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.Accept = "application/json";
                httpWebRequest.Method = "POST";
                httpWebRequest.UserAgent = "AppClient (dev@mail.example)";

                data = Encoding.UTF8.GetBytes(drv);
                httpWebRequest.ContentLength = data.Length;

                using (var requestStream = httpWebRequest.GetRequestStream())
                {
                    requestStream.Write(data, 0, data.Length);
                }
                using var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using var streamReader = new System.IO.StreamReader(httpResponse.GetResponseStream());
                result = streamReader.ReadToEnd();

                return true;
            }
            catch (Exception ex)
            {
                erro = ex.ToString();
                return false;
            }
        }

        /// <summary>
        /// Posts the caller's string unchanged as the body to a separate endpoint and returns the
        /// raw reply, or null with erro set on any exception.
        /// </summary>
        public static string LerDados(string dados)
        {
            try
            {
                var httpWebRequest = (HttpWebRequest)WebRequest.Create("http://server.example:8888/apis/geral.php");
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.Accept = "application/json";
                httpWebRequest.Method = "POST";
                httpWebRequest.UserAgent = "AppClient (dev@mail.example)";

                data = Encoding.UTF8.GetBytes(dados);
                httpWebRequest.ContentLength = data.Length;

                using (var requestStream = httpWebRequest.GetRequestStream())
                {
                    requestStream.Write(data, 0, data.Length);
                }
                using var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using var streamReader = new System.IO.StreamReader(httpResponse.GetResponseStream());
                result = streamReader.ReadToEnd();

                return result;
            }
            catch (Exception ex)
            {
                erro = ex.ToString();
                return null;
            }
        }

    }

    /// <summary>
    /// One item of the list that LerTrocas deserializes. Json.NET maps reply properties onto these
    /// by name, case-insensitively by default.
    /// </summary>
    public class troca
    {
        public long Id { get; set; }
        public string Origem { get; set; }
        public string Tipo { get; set; }
        public string Dados { get; set; }
        public bool Processado { get; set; }
        public string DataHora { get; set; }
    }
}

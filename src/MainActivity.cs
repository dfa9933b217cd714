/*
 * Runs the main sales screen. On start it prepares the local database, reads the device MAC and
 * checks the stored access key. It then loads the company and configuration records, or opens
 * their setup screens if they are missing. After that the user picks a client, adds products
 * through child activities and registers the sale. Child activities report back through
 * OnActivityResult by request code: 11 reloads the chosen client, 31 recalculates totals and the
 * item list, and 99 closes the app. The shared pub fields carry the current sale number, the item
 * list, the filter and the mode between this screen and the child activities.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.WebSockets;
using System.Runtime.InteropServices;
using Android.Webkit;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using Android.Widget;
using System.Collections.Generic;
using System.IO.Compression;
using Android.Locations;
using Android.Content.Res;
using System.Security.Cryptography;
using Xamarin.Essentials;
using Java.Lang.Reflect;
using Javax.Xml.Transform;
using Newtonsoft.Json;

namespace ZenlaLia { 
	[Activity(Label = "JanusPar Android", MainLauncher = true, Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class MainActivity : AppCompatActivity
	{
		TextView topcoes;
		EditText epedido;
		EditText edata;
		TextView ttotalpedido;
		EditText efecha;
		EditText epago;
		TextView tiva;
		TextView bregistrar;
		EditText eruc;
		EditText erazao;
		EditText enome;
		EditText eendereco;
		EditText etelefone;
		TextView bloccliente;
		TextView binccliente;
		/// <summary>
		/// Holds the last launched child intent, which is overwritten on every launch and disposed
		/// in OnActivityResult.
		/// </summary>
		Intent atividade;
		EditText eresponsavel;
		/// <summary>
		/// Holds the selected client. RegistrarVenda does nothing while this is null, and a
		/// successful registration sets it back to null.
		/// </summary>
		clientes cli;
		vendas vend;
		/// <summary>
		/// A GUID tied to the sale being built, stored on the sale record and replaced after each
		/// successful registration.
		/// </summary>
		string uid = "";
		ListView lista;
		Button blancar;
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			Xamarin.Essentials.Platform.Init(this, savedInstanceState);
			SetContentView(Resource.Layout.activity_main);
			// The database must exist before the empresa and configuration reads below, and
			// pub.mac must be filled before ChecarAcesso because the access key includes it.
			bdados.CriarDB();
			pub.PegaMAC();
			ChecarAcesso();
			pub.modovenda = "N";
			pub.empresa = bdados.LerEmpresa();
			// Without a company record the activity starts setup with request code 99 and returns
			// before any view is wired; the result handler for 99 then closes the app.
			if (pub.empresa == null)
			{
				atividade = new Intent(this, typeof(aempresa));
				StartActivityForResult(atividade, 99);
				return;
			}
			pub.configura = bdados.LerCfg();
			pub.listaitens = new List<vendasitens>();
			uid = System.Guid.NewGuid().ToString();
			topcoes = FindViewById<TextView>(Resource.Id.topcoes);
			topcoes.Click += delegate
			{
				Android.Widget.PopupMenu popup = new Android.Widget.PopupMenu(this, topcoes);
				popup.Inflate(Resource.Menu.popmenu);
				popup.MenuItemClick += (s1, arg1) =>
				{
					if (arg1.Item.ItemId == Resource.Id.mencadastroclisair)
					{
						FinishAffinity();
						return;
					}
					if (arg1.Item.ItemId == Resource.Id.menconsultarclientes)
					{
						// The menu sets pub.modo to "E" for the client and product lists, while
						// LocalizarCliente sets "S" before opening the same client screen.
						pub.modo = "E";
						atividade = new Intent(this, typeof(aselcliente));
						StartActivityForResult(atividade, 1);
						return;
					}
					if (arg1.Item.ItemId == Resource.Id.menconsultarprodutos)
					{
						pub.modo = "E";
						atividade = new Intent(this, typeof(aselprodutos));
						StartActivityForResult(atividade, 1);
						return;
					}
					if (arg1.Item.ItemId == Resource.Id.menadmsenha)
					{
						atividade = new Intent(this, typeof(aempresa));
						StartActivityForResult(atividade, 1);
						return;
					}
					if (arg1.Item.ItemId == Resource.Id.menconfigurar)
					{
						atividade = new Intent(this, typeof(aconfigurar));
						StartActivityForResult(atividade, 1);
						return;
					}
					if (arg1.Item.ItemId == Resource.Id.menconsultarsaidas)
					{
						atividade = new Intent(this, typeof(avervendas));
						StartActivityForResult(atividade, 1);
						return;
					}
				};
				popup.Show();
			};
			topcoes.LongClick += delegate
			{
				string html = "<div align='center'><b>Teste um</b><br />Teste dois e tres<br /><br /><h1>FIM</h1></div>";
				pub.htmlconteudo = html;
				atividade = new Intent(this, typeof(ahtmlview));
				StartActivityForResult(atividade, 1);
				return;
			};
			epedido = FindViewById<EditText>(Resource.Id.epedido);
			edata = FindViewById<EditText>(Resource.Id.edata);
			ttotalpedido = FindViewById<TextView>(Resource.Id.ttotalpedido);
			efecha = FindViewById<EditText>(Resource.Id.efecha);
			epago = FindViewById<EditText>(Resource.Id.epago);
			tiva = FindViewById<TextView>(Resource.Id.tiva);
			bregistrar = FindViewById<TextView>(Resource.Id.bregistrar);
			bregistrar.Click += delegate
			{
				RegistrarVenda();
			};
			eruc = FindViewById<EditText>(Resource.Id.eruc);
			erazao = FindViewById<EditText>(Resource.Id.erazao);
			enome = FindViewById<EditText>(Resource.Id.enome);
			eendereco = FindViewById<EditText>(Resource.Id.eendereco);
			etelefone = FindViewById<EditText>(Resource.Id.etelefone);
			eresponsavel = FindViewById<EditText>(Resource.Id.eresponsavel);
			bloccliente = FindViewById<TextView>(Resource.Id.bloccliente);
			bloccliente.Click += delegate
			{
				LocalizarCliente();
			};
			binccliente = FindViewById<TextView>(Resource.Id.binccliente);
			// The sale number comes from the database and is shown with three digits, so 7 is
			// displayed as "007".
			pub.vendaatual = bdados.ProximaVenda();
			epedido.Text = pub.vendaatual.ToString("000");
			edata.Text = System.DateTime.Now.ToString("dd/MM/yyyy");
			blancar = FindViewById<Button>(Resource.Id.blancar);
			blancar.Click += delegate
			{
				atividade = new Intent(this, typeof(LancarProduto));
				StartActivityForResult(atividade, 31);
			};
			// This check runs after the views are wired, so the form stays usable once the
			// configuration screen returns with request code 1.
			if (pub.configura == null)
			{
				atividade = new Intent(this, typeof(aconfigurar));
				StartActivityForResult(atividade, 1);
				return;
			}
		}

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
		{
			Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
			base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		}

		/// <summary>
		/// Only request codes 1, 11, 31 and 99 are handled; any other code is ignored.
		/// </summary>
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			if (requestCode == 1)
			{
				atividade.Dispose(); GC.Collect();
				return;
			}
			if (requestCode == 99)
			{
				atividade.Dispose(); GC.Collect();
				FinishAffinity();
				return;
			}
			if (requestCode == 11)
			{
				atividade.Dispose(); GC.Collect();
				// pub.cliente is read back as the selection made in aselcliente; zero or less
				// leaves the form unchanged.
				if (pub.cliente > 0)
				{
					cli = bdados.LocalizarCliente(pub.cliente);
					if (cli == null)
					{
						return;
					}
					eruc.Text = cli.ruc.Trim();
					erazao.Text = cli.razaosocial.Trim();
					enome.Text = cli.nomefantasia.Trim();
					// Address and phone use ?. so a null value only clears the field, while RUC,
					// company name and trade name are trimmed directly.
					eendereco.Text = cli.endereco?.Trim();
					etelefone.Text = cli.telefones?.Trim();
				}
				return;
			}
			if (requestCode == 31)
			{
				atividade.Dispose(); GC.Collect();
				CalcularTotal();
				MontarListaProdutos();
				return;
			}
		}
		/// <summary>
		/// The stored chaveapp is an 8-character yyyyMMdd expiry date followed by pub.TextoTo64 of
		/// "cnpj:mac" plus that date as dd/MM/yyyy. A key that matches this device and has not
		/// expired ends the check. Otherwise the method requests an authorization and writes a new
		/// key valid for 15 days; a null or empty authorization opens the blocked screen with code
		/// 99, which closes the app.
		/// </summary>
		private void ChecarAcesso()
		{
			List<autorizado> autoriz;
			string chaveApp = "";
			string hash = "";
			string vali = "";
			try
			{
					cfg dados = bdados.LerCfg();
					if ((dados != null) && (dados.chaveapp != null) && (dados.chaveapp.Trim() != ""))
					{
						vali = dados.chaveapp.Substring(0, 8);
						hash = dados.chaveapp.Substring(8);
						// Rearranges yyyyMMdd into dd/MM/yyyy, the same form used when the key was
						// built, so the recomputed hash can match.
						vali = vali.Substring(6, 2) + "/" + vali.Substring(4, 2) + "/" + vali.Substring(0, 4);
						chaveApp = dados.cnpj.Trim() + ":" + pub.mac.Trim() + vali;
						chaveApp = pub.TextoTo64(chaveApp);
						if (chaveApp == hash)
						{
							// The key must both match and have a future expiry; a matching but
							// expired key falls through to renewal.
							if ( System.DateTime.Parse(vali) > System.DateTime.Now)
							{
								GC.Collect();
							return;
							}
						}
					}
					autoriz = apis.LerAutorizacao();
					if (autoriz == null)
					{
					atividade = new Intent(this, typeof(abloqueado));
					StartActivityForResult(atividade, 99);
					return;
				}
					if (autoriz.Count < 1)
					{
					atividade = new Intent(this, typeof(abloqueado));
					StartActivityForResult(atividade, 99);
					return;
				}
					hash = autoriz[0].cnpj.Trim() + ":" + pub.mac.Trim();
					// The expiry date is hashed as dd/MM/yyyy but prefixed as yyyyMMdd, the layout
					// the validation above expects.
					hash = hash + System.DateTime.Now.AddDays(15).ToString("dd/MM/yyyy");
					hash = pub.TextoTo64(hash);
					vali = System.DateTime.Now.AddDays(15).ToString("yyyyMMdd") + hash;
					if (dados == null)
					{
					dados = new cfg();
					dados.mac = pub.mac.Trim();
					dados.cnpj = autoriz[0].cnpj.Trim();
					dados.chaveapp = vali;
					bdados.IncluirCfg(dados);
				} else {
					dados.mac = pub.mac.Trim();
					dados.cnpj = autoriz[0].cnpj.Trim();
					dados.chaveapp = vali;
					bdados.GravarCfg(dados);
				}
					dados = null;
					autoriz = null;
					GC.Collect();
			} catch (Exception erro)
			{
				Toast.MakeText(this, "CA: " + erro.Message, ToastLength.Long).Show();
				Toast.MakeText(this, "CA: " + erro.Message, ToastLength.Long).Show();
			}
		}
		/// <summary>
		/// The search filter starts as the RUC, and a non-empty company name replaces it; the
		/// selection comes back through request code 11.
		/// </summary>
		private void LocalizarCliente()
		{
			cli = null;
			pub.modo = "S";
			pub.filtro = eruc.Text.Trim();
			if (erazao.Text.Trim() != "")
			{ pub.filtro = erazao.Text.Trim(); }
			atividade = new Intent(this, typeof(aselcliente));
			StartActivityForResult(atividade, 11);
		}
		/// <summary>
		/// Sums vlrtotal over pub.listaitens, then divides the total by pub.empresa.iva and rounds
		/// the result to a whole number. For example, a total of 110000 with iva 11 shows 10000.
		/// </summary>
		private void CalcularTotal()
		{
			int ind = 0;
			double total = 0;
			double iva = 0;
			try
			{
				for (ind = 0; ind < pub.listaitens.Count; ind++) { total = total + pub.listaitens[ind].vlrtotal; }
				// The total is shown rounded to a whole number, and RegistrarVenda later parses
				// this text, so the saved value is the rounded one.
				ttotalpedido.Text = total.ToString("0");
				iva = pub.empresa.iva;
				iva = total / iva;
				iva = double.Parse(iva.ToString("0"));
				tiva.Text = iva.ToString("0");
			} catch (Exception e)
			{
				Toast.MakeText(this, "CTV: " + e.Message, ToastLength.Long).Show();
				Toast.MakeText(this, "CTV: " + e.Message, ToastLength.Long).Show();
			}
		}
		private void MontarListaProdutos()
		{
			try
			{
				// The list is rebound with a new adapter on each call rather than refreshed, so it
				// reflects the current contents of pub.listaitens.
				lista = FindViewById<ListView>(Resource.Id.lvprod);
				if (pub.listaitens != null)
				{
					lista.Adapter = new vendasitensadapter(this, pub.listaitens);
				}
			}
			catch (Exception e)
			{
				Toast.MakeText(this, "MLP: " + e.Message, ToastLength.Long).Show();
				Toast.MakeText(this, "MLP: " + e.Message, ToastLength.Long).Show();
			}
		}
		/// <summary>
		/// Saves the sale header, then each item under the same sale number. The total and iva are
		/// recomputed first and parsed back from the displayed text. On success the form is reset
		/// for the next sale number.
		/// </summary>
		private void RegistrarVenda()
		{
			int ind = 0;
			try
			{
				if (cli == null) { return; }
				if (pub.listaitens.Count < 1) { return; }
				CalcularTotal();
				vend = new vendas();
				vend.controle = pub.vendaatual;
				vend.cliente = cli.cliente;
				vend.terminal = pub.configura.vendedor;
				vend.data = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
				vend.nota = "";
				// Parsing the displayed text means valortotal and iva hold the rounded values
				// shown on screen.
				vend.valortotal = double.Parse(ttotalpedido.Text);
				vend.iva = double.Parse(tiva.Text);
				vend.desconto = 0;
				vend.acrescimo = 0;
				vend.vlrmercadoria = 0;
				vend.obs = "";
				vend.frete = 0;
				vend.vendedor = pub.configura.vendedor;
				vend.separador = 0;
				vend.entrega = efecha.Text.Trim();
				vend.uid = uid;
				vend.pedido = "";
				vend.troco = 0;
				vend.enviado = false;
				vend.fecha = efecha.Text.Trim();
				vend.pago = epago.Text.Trim();
				vend.responsavel = eresponsavel.Text.Trim();
				vend.ruc = eruc.Text.Trim();
				if (bdados.IncluirVendas(vend) == false)
				{
					Toast.MakeText(this, bdados.resultado, ToastLength.Long).Show();
					Toast.MakeText(this, bdados.resultado, ToastLength.Long).Show();
					return;
				}
				for (ind = 0; ind < pub.listaitens.Count; ind++)
				{
					// Each item is stamped with the current sale number just before its insert,
					// which links it to the header saved above.
					pub.listaitens[ind].controle = pub.vendaatual;
					if (bdados.IncluirVendasItens(pub.listaitens[ind]) == false)
					{
						Toast.MakeText(this, "(" + ind.ToString() + ")" + bdados.resultado, ToastLength.Long).Show();
						Toast.MakeText(this, "(" + ind.ToString() + ")" + bdados.resultado, ToastLength.Long).Show();
						// If any item fails, all items and the header for this sale number are
						// deleted, so no partial sale remains.
						bdados.LimparVendasItens(pub.vendaatual);
						bdados.ExcluirVenda(pub.vendaatual);
						return;
					}
				}
				pub.listaitens.Clear();
				cli = null;
				eruc.Text = "";
				erazao.Text = "";
				enome.Text = "";
				eendereco.Text = "";
				etelefone.Text = "";
				ttotalpedido.Text = "0";
				tiva.Text = "0";
				efecha.Text = "";
				epago.Text = "";
				// A new sale number and uid are taken only after every insert succeeds, so a
				// failed save keeps the same number for the retry.
				pub.vendaatual = bdados.ProximaVenda();
				uid = System.Guid.NewGuid().ToString();
				epedido.Text = pub.vendaatual.ToString("000");
				edata.Text = System.DateTime.Now.ToString("dd/MM/yyyy");
				MontarListaProdutos();
			} catch(Exception e)
			{
				Toast.MakeText(this, "RV: " + e.Message, ToastLength.Long).Show();
				Toast.MakeText(this, "RV: " + e.Message, ToastLength.Long).Show();
			}
		}
	}
}

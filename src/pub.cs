/*
 * Holds shared state and helpers for an Android app: alert dialogs, number checks, file writing,
 * sharing, and a licence hash. Database work goes through a remote HTTP JSON API. APILer and
 * APIExecutar base64-encode a command and run AcessarApi on a worker thread, waiting up to 240
 * seconds. AcessarApi stores the parsed reply in the static dados, which the caller then reads.
 * APILer turns the reply's base64 XSD and XML into a DataTable. Failures are written to the static
 * erro and logged through gravarelog.
 */
using Android.App;
using Android.Content;
using Android.Widget;

using Java.Security;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace ZenlaLia
{
    /// <summary>
    /// Reply shape of the API; APILer base64-decodes xsd and xml, and callers treat a non-blank
    /// erro as a server-side failure.
    /// </summary>
    public class retorno
    {
        public string msg { get; set; }
        public string erro { get; set; }
        public string xsd { get; set; }
        public string xml { get; set; }
    }
    public static class pub

    {
        // VARIAVEIS
        public static string mac = "";
        public static string modo = "";
        public static string filtro = "";
        public static long cliente = 0;
        public static long produto = 0;
        public static long vendaatual = 0;
        public static long venda = 0;
        public static string modovenda = "N";
        public static cfg configura;
        public static empresa empresa;
        public static retorno dados;
        public static bool result;
        public static List<vendasitens> listaitens;
        /// <summary>
        /// Overwritten by every ApiGenerica and AcessarApi call with the host chosen from
        /// configura, so after the first call it holds a bare host name.
        /// </summary>
        public static string servidor = "apiserver.example:8888/apis/";
        /// <summary>
        /// When true, both API methods use configura.servlocal instead of configura.servremoto.
        /// </summary>
        public static bool local = true;
        public static Android.Webkit.WebView webpage;
        public static string htmlconteudo;
        /// <summary>
        /// Last error message, set by most methods here on failure; APILer prefixes it when
        /// MontarTabela fails.
        /// </summary>
        public static string erro = "";
        public static AlertDialog.Builder alerta = null;
        public static Dialog dialogo = null;



        // procedure mac
        public static void PegaMAC()
        {
            // Assigns a fixed literal; nothing is read from the device.
            mac = "11222333000181";
        }

        // teste float/numerico
        public static bool ENumerico(string text)
        {
            try
            {
                // Any parse failure, including null or text the current culture rejects, lands in
                // the catch and yields false.
                double.Parse(text);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        // procedure alerta
        public static void Alerta(Context contexto, string msg)
        {
            try
            {
                // The previous dialog and builder are disposed before a new one is built, so the
                // statics hold at most one alert at a time.
                if (dialogo is not null)
                {
                    dialogo.Dispose();
                    dialogo = null;
                }
                if (alerta is not null)
                {
                    alerta.Dispose();
                    alerta = null;
                }

                System.GC.Collect();

                alerta = new AlertDialog.Builder(contexto);
                alerta.SetTitle("AVISO!!");
                alerta.SetMessage(msg);
                alerta.SetPositiveButton(" OK ", (senderAlert, args) =>
                {
                    // Pressing OK disposes both objects and clears the statics, so the next Alerta
                    // call starts from nulls.
                    dialogo.Dispose();
                    dialogo = null;
                    alerta.Dispose();
                    alerta = null;
                    System.GC.Collect();
                });

                dialogo = alerta.Create();
                dialogo.Show();
            }
            catch (System.Exception ex)
            {
                // Failures are only recorded in erro; the caller gets no signal.
                erro = ex.Message;
            }
        }



        public async static Task<string> ApiGenerica(string envio, int tempo = 0)

        {
            string ret = "";
            try
            {
                // Remote host first, replaced by the local host when local is set; a null or blank
                // result falls back to the default host.
                servidor = configura.servremoto?.Trim();
                if (local == true)
                {
                    servidor = configura.servlocal?.Trim();
                }
                if (string.IsNullOrEmpty(servidor)) { servidor = "apiserver.example"; }
                using var httpClient = new HttpClient();
                httpClient.Timeout = TimeSpan.FromSeconds(240);
                var content = new StringContent(envio, Encoding.UTF8, "application/json");
                // Uses port 8888 and a PHP endpoint, unlike AcessarApi; ret is reused first as the
                // URL and then as the response body.
                ret = "http://" + servidor + ":8888/apis/geral.php";
                using var response = httpClient.PostAsync(ret, content).Result;
                ret = response.Content.ReadAsStringAsync().Result;
                // The full response body is logged on every successful call.
                gravarelog("APIGeral", ret, "");
                return ret;
            }
            catch (System.Exception ex)
            {
                gravarelog("APIGeral", ex.Message, ex.ToString());
                erro = ex.Message;
                // An empty string means failure, with the reason in erro.
                return "";
            }
        }


        // Api Geral
        public async static Task<bool> AcessarApi(string envio, int tempo = 0)

        {
            string sret = "";
            try
            {
                servidor = configura.servremoto?.Trim();
                if (local == true)
                {
                    servidor = configura.servlocal?.Trim();
                }
                if (string.IsNullOrEmpty(servidor)) { servidor = "apiserver.example"; }
                using var httpClient = new HttpClient();
                httpClient.Timeout = new TimeSpan(0, 0, 240);
                var content = new StringContent(envio, Encoding.UTF8, "application/json");
                // Port 63313 endpoint shared by APILer and APIExecutar.
                sret = "http://" + servidor + ":63313/api/geral";
                using var response = httpClient.PostAsync(sret, content).Result;
                sret = response.Content.ReadAsStringAsync().Result;
                // The parsed reply goes into the shared dados rather than being returned, so
                // callers must read it right after this returns true.
                dados = JsonConvert.DeserializeObject<retorno>(sret);
                gravarelog("API", dados.erro, "");
                // True only means a reply arrived and parsed; a server error is still reported
                // through dados.erro, which the callers check.
                return true;
            }
            catch (System.Exception ex)
            {
                gravarelog("API", ex.Message, ex.ToString());
                erro = ex.Message;
                return false;
            }
        }
        public static DataTable APILer(string query)
        {
            DataTable ret = null;
            string env = "";
            try
            {
                // The query is base64-encoded so quotes or backslashes in the SQL cannot break the
                // hand-built JSON string.
                env = "{ \"tipo\" : \"LERDADOS\", \"comando\" : \"" + TextoTo64(query) + "\", \"nomebd\" : \"empresa_db\" }";
                // AcessarApi runs on the thread pool and writes the static result; this thread
                // blocks on the task instead of awaiting it.
                var t = Task.Run(async () => { result = await AcessarApi(env, 0); });
                // 240000 ms is 240 seconds, matching the HttpClient timeout; if the wait runs out,
                // result is forced to false.
                if (!t.Wait(TimeSpan.FromMilliseconds(240000))) { result = false; }
                if (result == false) { erro = "Erro api..."; gravarelog("APILer", "Erro api...", ""); return null; }
                if (dados.erro.Trim() != "")
                {
                    erro = "APILEr: " + dados.erro;
                    gravarelog("comunic", dados.erro, "");
                    return null;
                }
                // Both parts of the reply arrive base64-encoded and are decoded before the schema
                // and rows are loaded.
                ret = MontarTabela(TextoFrom64(dados.xsd), TextoFrom64(dados.xml));
                if (ret == null)
                {
                    erro = "APILer: " + erro;
                    gravarelog("APILer", erro, "");
                    return null;
                }
                System.GC.Collect();
                return ret;
            }
            catch (System.Exception ex)
            {
                gravarelog("APILer", ex.Message, ex.ToString());
                erro = ex.Message;
                return null;
            }
        }

        // executar no remoto
        public static bool APIExecutar(string query)
        {
            string env = "";
            try
            {
                // Same envelope as APILer but with tipo EXECUTAR; no table comes back, only the
                // erro check decides success.
                env = "{ \"tipo\" : \"EXECUTAR\", \"comando\" : \"" + TextoTo64(query) + "\", \"nomebd\" : \"empresa_db\" }";
                var t = Task.Run(async () => { result = await AcessarApi(env, 0); });
                if (!t.Wait(TimeSpan.FromMilliseconds(240000))) { result = false; }
                if (result == false) { erro = "APIExec.."; gravarelog("APIExec", "Erro api..", "Erro api..."); return false; }
                if (dados.erro.Trim() != "")
                {
                    erro = "APIExec: " + dados.erro;
                    gravarelog("APIExec", dados.erro, dados.erro);
                    return false;
                }
                System.GC.Collect();
                return true;
            }
            catch (System.Exception ex)
            {
                gravarelog("APIExec", ex.Message, ex.ToString());
                erro = ex.Message;
                return false;
            }
        }

        public static void gravarelog(string modulo, string merro, string derro)
        {
            elog dados = new elog();
            // Timestamp format sorts correctly as text, for example 2024/01/05 09:03:07.
            dados.hora = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            dados.modulo = modulo;
            dados.mensagem = merro;
            dados.detalhes = derro;
            // The record is handed to bdados.IncluirLog; nothing here catches its exceptions.
            bdados.IncluirLog(dados);
            dados = null;
            System.GC.Collect();
        }

        // Gravar arquivo
        public static bool arq_gravar(string arquivo, string dados)
        {
            try
            {
                // Files go in the MyDocuments special folder; WriteAllText creates the file or
                // replaces an existing one.
                string file = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), arquivo);
                System.IO.File.WriteAllText(file, dados);
                return true;
            }
            catch (System.Exception ex)
            {
                gravarelog("arq_gravar", ex.Message, ex.ToString());
                return false;
            }
        }


        public static DataTable MontarTabela(string xsd, string xml)
        {
            DataTable ret = null;
            try
            {
                ret = new DataTable();
                TextReader sr;
                sr = new StringReader(xsd);
                // The schema must load first so ReadXml fills typed columns; reading the XML alone
                // would infer every column as text.
                ret.ReadXmlSchema(sr);
                sr = new StringReader(xml);
                ret.ReadXml(sr);
                sr.Dispose();
                return ret;
            }
            catch (System.Exception ex)
            {
                erro = ex.Message;
                gravarelog("MontarTabela", ex.Message, ex.ToString());
            }
            // Reached only after a caught exception, with the message already in erro.
            return null;
        }


        public static string TextoTo64(string texto)
        {
            var strm = new MemoryStream();
            // StreamWriter defaults to UTF-8 without a byte order mark, so the base64 carries the
            // query's UTF-8 bytes.
            var swtr = new StreamWriter(strm);

            try
            {
                swtr.Write(texto);
                // Flush pushes buffered text into the MemoryStream; without it ToArray could
                // return fewer bytes or none.
                swtr.Flush();

                var aret = strm.ToArray();
                var ret = System.Convert.ToBase64String(aret);
                return ret;
            } catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                return "";

            }
        }

        public static string TextoFrom64(string texto)
        {
            try
            {
                // Invalid base64 throws and yields an empty string, which then fails later in
                // MontarTabela.
                var abytes = System.Convert.FromBase64String(texto);
                var strm = new MemoryStream(abytes);
                var srdr = new StreamReader(strm);
                var stemp = srdr.ReadToEnd();
                return stemp;
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                return "";

            }
        }



        // " cnpj + lista + mac completado com '-'
        public static string CalcularLicenca(string pCNPJ, string pmac)
        {
            string retorno;
            int v1, pos;
            // Each CNPJ digit 0 to 9 selects one character of this ten-character list.
            string slista = "JanusTecno";
            string tcnpj, tmac, tret;
            try
            {
                tcnpj = pCNPJ.Trim();
                int tam = tcnpj.Length;

                // tam is fixed before the loop, so only the original digits are read and the
                // characters added inside are never reparsed; a non-digit makes int.Parse throw,
                // and the method returns an empty string.
                for (int i = 0; i < tam; i++)
                {
                    v1 = int.Parse(tcnpj.Substring(i, 1)); // extrair digito do cnpj
                    tcnpj = tcnpj + slista.Substring(v1, 1);
                }

                // completar mac com -
                tmac = pmac;
                v1 = pmac.Length;
                // Pads the shorter string so both have equal length: the mac with '-' or the
                // extended CNPJ with '_'. For example, CNPJ "12" grows to 4 characters and mac
                // "AB" becomes "AB--".
                v1 = tcnpj.Length - v1;
                if (v1 < 0)
                {
                    v1 = v1 * -1;
                    tcnpj = tcnpj + (new string('_', v1));
                }
                else
                {
                    tmac = tmac + (new string('-', v1));
                }

                retorno = "";
                // Interleaves one mac character, then one CNPJ character; in that example this
                // gives 8 characters.
                for (int i = 0; i < tcnpj.Length; i++)
                {
                    retorno += tmac.Substring(i, 1);
                    retorno += tcnpj.Substring(i, 1);
                }

                tcnpj = retorno;
                var bytes = Encoding.ASCII.GetBytes(tcnpj);
                // The MD5 of the interleaved ASCII text is 16 bytes.
                var bytesc = System.Security.Cryptography.MD5.Create().ComputeHash(bytes);
                tret = "";
                pos = 0;
                for (int i = 0; i <= bytesc.Length - 1; i++)
                {
                    tret += bytesc[i].ToString("X2");
                    pos = pos + 1;
                    // A hyphen goes after every second byte except the last, so 16 bytes become 8
                    // groups of 4 hex digits joined by 7 hyphens, 39 characters in all.
                    if (pos == 2)
                    {
                        if (i < (bytesc.Length)-1)
                        {
                            tret += "-";
                        }
                        pos = 0;
                    }
                }
                return tret;
            }
            catch (System.Exception ex)
            {
                gravarelog("CalcularLicenca", ex.Message, ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// Opens the system share sheet for the file at the given path; as async void, callers
        /// cannot await it or catch its exceptions.
        /// </summary>
        public async static void Compartilhar(string arquivo)
        {
            await Xamarin.Essentials.Share.RequestAsync(new Xamarin.Essentials.ShareFileRequest
            {
                Title = "Compartilhar",
                File = new Xamarin.Essentials.ShareFile(arquivo)
            });
        }

    }
}

/*
 * Wraps one SQLite file in the app's personal folder behind static methods for the schema,
 * clients, company, products, sales, sale items, settings and logs, plus a zipped backup. Every
 * method except BackupBB rebuilds the path, closes the previous connection, opens a fresh one,
 * runs one statement or query and leaves that connection open for the next call. Lookups that
 * expect one row take the first element of the result, so no match ends in the catch and returns
 * null. The shared static fields tie the calls together: resultado holds the latest outcome
 * message and con the latest connection.
 */
using System;

namespace ZenlaLia
{
    /// <summary>
    /// Static data layer for the local SQLite file. Every public method closes the connection in con
    /// and opens a new one to the same file, and reports its outcome through resultado instead of
    /// throwing.
    /// </summary>
    public static class bdados
    {
        /// <summary>
        /// The database and its backup zips are both placed in this folder.
        /// </summary>
        private static string folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
        /// <summary>
        /// Holds "OK" or a short prefix such as "LC: " followed by the exception message. Several
        /// methods set "OK" before their statement runs. ExecutarCMD, LerCfg, GravarCfg and
        /// LerEmpresa leave it untouched on success, so read it right after the call it belongs to.
        /// </summary>
        public static string resultado = "";
        /// <summary>
        /// Holds the connection opened by the most recent call. It stays open until the next call
        /// closes and replaces it.
        /// </summary>
        public static SQLite.SQLiteConnection con = null;
        private static string LocalDB = "";
        /// <summary>
        /// Declared async but contains no await, so everything, including the wait for the share
        /// step, runs on the caller's thread before the returned task completes.
        /// </summary>
        public static async System.Threading.Tasks.Task<String> BackupBB()
        {
            LocalDB = System.IO.Path.Combine(folder, "januspar.db");

            // The format string "yyyMMdd" gives a four-digit year for current dates, so the name
            // reads like janusparbck20240131.
            string nomef;

            try
            {
                // FileMode.Create replaces an existing file of that name, so a second backup on
                // the same day overwrites the first.
                nomef = System.IO.Path.Combine(folder, "janusparbck" + System.DateTime.Now.ToString("yyyMMdd") + ".zip");
                System.IO.FileStream zipToOpen = new System.IO.FileStream(nomef, System.IO.FileMode.Create);
                Java.Util.Zip.ZipOutputStream zipOut = new Java.Util.Zip.ZipOutputStream(zipToOpen);

                // The entry name is the database's full path rather than only its file name.
                Java.Util.Zip.ZipEntry entry1 = new Java.Util.Zip.ZipEntry(LocalDB);
                zipOut.PutNextEntry(entry1);
                // Reads the whole database into memory and writes it as the single entry. Closing
                // zipOut writes the zip's directory, which has to happen before the file is handed
                // to the share step.
                byte[] data = System.IO.File.ReadAllBytes(LocalDB);
                zipOut.Write(data);
                zipOut.CloseEntry();
                zipOut.Close();

                zipToOpen.Close();
                // Compartilhar runs on a thread-pool thread, and Wait blocks until it returns. An
                // exception from it arrives wrapped in an AggregateException, whose message
                // becomes the return value.
                System.Threading.Tasks.Task.Run(() =>
                {
                    pub.Compartilhar(nomef);
                }).Wait();

            }
            catch (System.Exception ex)
            {
                // Any failure, such as a missing database file, returns the exception message
                // instead of "Backup realizado", and resultado is not touched.
                GC.Collect();
                return ex.Message;
            }

            GC.Collect();
            return "Backup realizado";
        } // BackupBB

        /// <summary>
        /// Opens the file, creating it if needed, and makes sure there is a table for each of the
        /// seven mapped types. The other methods query these tables directly, so this has to run
        /// first.
        /// </summary>
        public static bool CriarDB()
        {
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");

                Android.Util.Log.Info("DB", folder);
                con?.Close();
                // The second argument stores DateTime values as ticks. Every method opens the file
                // the same way, so the stored format stays consistent.
                con = new SQLite.SQLiteConnection(LocalDB, true);

                // CreateTable leaves an existing table and its rows in place, so running CriarDB
                // again does not clear data.
                con.CreateTable<empresa>(SQLite.CreateFlags.None);
                con.CreateTable<clientes>(SQLite.CreateFlags.None);
                con.CreateTable<produtos>(SQLite.CreateFlags.None);
                con.CreateTable<vendas>(SQLite.CreateFlags.None);
                con.CreateTable<vendasitens>(SQLite.CreateFlags.None);
                con.CreateTable<cfg>(SQLite.CreateFlags.None);
                con.CreateTable<elog>(SQLite.CreateFlags.None);
                resultado = "OK";
                return true;
            }
            catch (System.Exception ex)
            {
                resultado = "Erro (CriarDB): " + ex.Message;
                return false;
            }
        } // CriarDB

        /// <summary>
        /// Runs any SQL text exactly as given, without parameters. On success it returns true
        /// without setting resultado.
        /// </summary>
        public static bool ExecutarCMD(string comando)
        {
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");

                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);

                con.Execute(comando);

                return true;
            }
            catch (System.Exception ex)
            {
                resultado = "EX: " + ex.Message;
                return false;
            }
        } // ExecutarCMD

        /// <summary>
        /// Returns all clients ordered by razaosocial, or a filtered subset, as a new list. It
        /// returns null only on error, with resultado set to "LC: ...".
        /// </summary>
        public static System.Collections.Generic.List<clientes> ListarClientes(string filtro)
        {
            string FL = "";
            string FN = "";
            System.Collections.Generic.List<object> args = new System.Collections.Generic.List<object>();
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);

                FL = "SELECT * FROM clientes";
                // A null filtro throws here and ends in the catch, which returns null.
                if (filtro.Trim() != "")
                {
                    // Hyphens are dropped only for the numeric test. "80012345-6" counts as
                    // numeric, yet the trimmed value, hyphen included, is what gets compared with
                    // RUC and cliapp.
                    if (pub.ENumerico(filtro.Replace("-", "")))
                    {
                        FL += " WHERE ((RUC = ?) OR (cliapp = ?))";
                        args.Add(filtro.Trim());
                        args.Add(filtro.Trim());
                    }
                    else
                    {
                        FN = filtro.Trim();
                        // Spaces become wildcards, so the words must appear in order with anything
                        // between them. "casa sol" becomes "%casa%sol%", which matches "Casa del
                        // Sol".
                        FN = FN.Replace(" ", "%");
                        FL += " WHERE ((razaosocial LIKE ?) OR (nomefantasia LIKE ?))";
                        args.Add("%" + FN.Trim() + "%");
                        args.Add("%" + FN.Trim() + "%");
                    }
                } // Filtro
                // The ORDER BY is appended after the optional WHERE, so filtered and unfiltered
                // lists sort the same way.
                FL += " ORDER BY razaosocial;";
                resultado = "OK";

                // The values in args line up with the two placeholders of whichever WHERE was
                // added. With no filter the array is empty.
                return System.Linq.Enumerable.ToList(con.Query<clientes>(FL, args.ToArray()));
            }
            catch (System.Exception ex)
            {
                resultado = "LC: " + ex.Message;
                return null;
            }
        } // ListarClientes

        /// <summary>
        /// Inserts the whole object. cliente is the primary key, so inserting a cliente value
        /// already stored fails and is reported as "IC: ...".
        /// </summary>
        public static bool IncluirCliente(clientes cli)
        {
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                con.Insert(cli);
                resultado = "OK";
                return true;
            }
            catch (System.Exception ex)
            {
                resultado = "IC: " + ex.Message;
                return false;
            }
        } // IncluirCliente

        /// <summary>
        /// Finds a client by cliapp, not by the primary key cliente. No match makes the [0] index
        /// throw, so the result is null with resultado "PC: ...". With several matches the first
        /// returned row wins.
        /// </summary>
        public static clientes LocalizarCliente(long id)
        {
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                resultado = "OK";
                string FL = "SELECT * FROM clientes WHERE cliapp = " + id.ToString() + ";";
                clientes CLI = System.Linq.Enumerable.ToList(con.Query<clientes>(FL))[0];

                return CLI;
            }
            catch (System.Exception ex)
            {
                resultado = "PC: " + ex.Message;
                return null;
            }
        } // LocalizarCliente

        /// <summary>
        /// Works like LocalizarCliente but matches the trimmed RUC through a parameter. It shares
        /// the "PC: " prefix, so resultado alone does not show which lookup failed.
        /// </summary>
        public static clientes LocalizarClienteRUC(string id)
        {
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                resultado = "OK";
                string FL = "SELECT * FROM clientes WHERE ruc = ?;";
                clientes CLI = System.Linq.Enumerable.ToList(con.Query<clientes>(FL, id.Trim()))[0];

                return CLI;
            }
            catch (System.Exception ex)
            {
                resultado = "PC: " + ex.Message;
                return null;
            }
        } // LocalizarClienteRUC

        /// <summary>
        /// Rewrites only the columns named in the SET of the row whose cliapp equals cli.cliapp.
        /// cep, numero, complemento, bairro, email, site and the flags keep their stored values. No
        /// matching row still returns true.
        /// </summary>
        public static bool AtualizarCliente(clientes cli)
        {
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                string FL = "UPDATE clientes SET ruc = ?, razaosocial = ?, " +
                                "nomefantasia = ?, endereco = ?, " +
                                "cidade = ?, departamento = ?, " +
                                "telefones = ?, cidade = ? " +
                        "WHERE cliapp = " + cli.cliapp.ToString() + ";";

                // Values bind to the placeholders in order. Each one is trimmed first, so any null
                // field throws and the method returns false with "AC: ...".
                con.Execute(FL, cli.ruc.Trim(), cli.razaosocial.Trim(), cli.nomefantasia.Trim(), cli.endereco.Trim(),
                                cli.cidade.Trim(), cli.departamento.Trim(), cli.telefones.Trim(), cli.cidade.Trim());

                resultado = "OK";
                return true;
            }
            catch (System.Exception ex)
            {
                resultado = "AC: " + ex.Message;
                return false;
            }
        } // AtualizarCliente

        /// <summary>
        /// Proposes the next cliapp as the highest stored one plus one: with 41 stored it returns
        /// 42. ExecuteScalar yields 0 on an empty table, so the first client gets 1. Errors return
        /// 0 with "PC: ...".
        /// </summary>
        public static long ProximoCliente()
        {
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                resultado = "OK";
                string FL = "SELECT cliapp FROM clientes ORDER BY cliapp DESC LIMIT 1;";
                long clinovo = con.ExecuteScalar<long>(FL);

                clinovo = clinovo + 1;

                return clinovo;
            }
            catch (System.Exception ex)
            {
                resultado = "PC: " + ex.Message;
                return 0;
            }
        } // ProximoCliente

        /// <summary>
        /// Deletes every client row. resultado is set to "OK" before the delete and is replaced
        /// only if the delete throws.
        /// </summary>
        public static bool LimparClientes()
        {
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                resultado = "OK";
                string FL = "DELETE FROM clientes;";

                con.Execute(FL);

                return true;
            }
            catch (System.Exception ex)
            {
                resultado = "LC: " + ex.Message;
                return false;
            }
        } // LimparClientes

        /// <summary>
        /// Counts clients whose novo column equals true, and COUNT(novo) skips rows where novo is
        /// null. An error also returns 0, so only resultado ("CN: ...") tells the two cases apart.
        /// </summary>
        public static int ClienteNovos()
        {
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                resultado = "OK";
                string FL = "SELECT COUNT(novo) FROM clientes WHERE novo = true;";
                int clinovo = con.ExecuteScalar<int>(FL);

                return clinovo;
            }
            catch (System.Exception ex)
            {
                resultado = "CN: " + ex.Message;
                return 0;
            }
        } // ClienteNovos

        /// <summary>
        /// Returns nothing, so the only sign of failure is resultado starting with "IL: ".
        /// </summary>
        public static void IncluirLog(elog item)
        {
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                con.Insert(item);
                resultado = "OK";
            }
            catch (System.Exception ex)
            {
                resultado = "IL: " + ex.Message;
            }
        } // IncluirLog

        /// <summary>
        /// cfg has no primary key attribute, so each call adds another row, and LerCfg reads only
        /// the first one.
        /// </summary>
        public static bool IncluirCfg(cfg configs)
        {
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                con.Insert(configs);
                resultado = "OK";
                return true;
            }
            catch (System.Exception ex)
            {
                resultado = "IF: " + ex.Message;
                return false;
            }
        } // IncluirCfg

        /// <summary>
        /// Returns the first cfg row in table order, or null when the table is empty or the read
        /// fails ("LF: ..."). On success resultado keeps its previous value.
        /// </summary>
        public static cfg LerCfg()
        {
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);

                string FL = "SELECT * FROM cfg;";
                cfg CFG = System.Linq.Enumerable.ToList(con.Query<cfg>(FL))[0];

                return CFG;
            }
            catch (System.Exception ex)
            {
                resultado = "LF: " + ex.Message;
                return null;
            }
        } // LerCfg

        /// <summary>
        /// The UPDATE has no WHERE, so every cfg row gets the same values. vendedor is a long
        /// written into the SQL text, while the other ten values bind to the placeholders in order.
        /// </summary>
        public static bool GravarCfg(cfg configs)
        {
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);

                string FL = "UPDATE cfg SET servlocal = ?, servremoto = ?, " +
                                              "porta = ?, usuario = ?, " +
                                              "senha = ?, bancodados = ?, " +
                                              "vendedor = " + configs.vendedor.ToString() + ", nomevend = ?, " +
                                              "chaveapp = ?, mac = ?, " +
                                              "cnpj = ?;";
                // The mac column is filled from pub.mac, not from configs.mac. A null among these
                // values throws, and the method returns false with "GF: ...".
                con.Execute(FL, configs.servlocal.Trim(), configs.servremoto.Trim(),
                                configs.porta.Trim(), configs.usuario.Trim(),
                                configs.senha.Trim(), configs.bancodados.Trim(),
                                configs.nomevend.ToString(),
                                configs.chaveapp.ToString().Trim(), pub.mac.Trim(),
                                configs.cnpj.ToString().Trim());

                return true;
            }
            catch (System.Exception ex)
            {
                resultado = "GF: " + ex.Message;
                return false;
            }
        } // GravarCfg

        /// <summary>
        /// empresa has no primary key attribute, so each call adds another row. LerEmpresa returns
        /// the first row, and AtualizarEmpresa rewrites all of them.
        /// </summary>
        public static bool IncluirEmpresa(empresa emp)
        {
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                con.Insert(emp);
                resultado = "OK";
                return true;
            }
            catch (System.Exception ex)
            {
                resultado = "IE: " + ex.Message;
                return false;
            }
        } // IncluirEmpresa

        /// <summary>
        /// The statement has no WHERE, so every empresa row is updated. cep, numero, complemento,
        /// email and site are not touched.
        /// </summary>
        public static bool AtualizarEmpresa(empresa emp)
        {
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                string FL = "UPDATE empresa SET ruc = ?, razaosocial = ?, " +
                                "nomefantasia = ?, endereco = ?, " +
                                "bairro = ?, cidade = ?, " +
                                "departamento = ?, telefones = ?, iva = ?;";
                // iva is bound as text with two decimals and a dot in any culture. 10 gives
                // "10.00", and in a culture that produces "10,00" the comma is replaced to give
                // "10.00".
                object[] args = new object[] { emp.ruc.Trim(), emp.razaosocial.Trim(),
                                emp.nomefantasia.Trim(), emp.endereco.Trim(),
                                emp.bairro.Trim(), emp.cidade.Trim(),
                                emp.departamento.Trim(), emp.telefones.Trim(), emp.iva.ToString("0.00").Replace(",", ".") };
                // resultado becomes "OK" before the update runs. A failure replaces it with "IE:
                // ...", the same prefix IncluirEmpresa uses.
                resultado = "OK";
                con.Execute(FL, args);

                return true;
            }
            catch (System.Exception ex)
            {
                resultado = "IE: " + ex.Message;
                return false;
            }
        } // AtualizarEmpresa

        /// <summary>
        /// Returns the first empresa row, or null when none exists or the read fails ("LE: ...").
        /// resultado is not set on success.
        /// </summary>
        public static empresa LerEmpresa()
        {
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);

                string FL = "SELECT * FROM empresa;";
                empresa EMP = System.Linq.Enumerable.ToList(con.Query<empresa>(FL))[0];

                return EMP;
            }
            catch (System.Exception ex)
            {
                resultado = "LE: " + ex.Message;
                return null;
            }
        } // LerEmpresa

        /// <summary>
        /// With an empty filter it returns every product ordered by descricao, and on error it
        /// returns null with "LP: ...". Unlike ListarClientes, hyphens are kept for the numeric
        /// test.
        /// </summary>
        public static System.Collections.Generic.List<produtos> ListarProdutos(string filtro)
        {
            string FSQ = "";
            string FN = "";
            object[] args = new object[0];
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                resultado = "OK";

                FSQ = "SELECT * FROM produtos ORDER BY descricao;";
                if (filtro.Trim() != "")
                {
                    if (pub.ENumerico(filtro.Trim()))
                    {
                        // A numeric filter is matched against produto and against codalternativo.
                        // "125" finds product 125 or any product whose alternative code is exactly
                        // "125".
                        FSQ = "SELECT * FROM produtos WHERE ((produto = ?) OR (codalternativo = ?)) ORDER BY descricao;";
                        args = new object[] { filtro.Trim(), filtro.Trim() };
                    }
                    else
                    {
                        FN = filtro.Trim();
                        FN = FN.Replace(" ", "%");
                        FSQ = "SELECT * FROM produtos WHERE ((descricao LIKE ?) OR (codalternativo LiKe ?)) ORDER BY descricao;";
                        // descricao may contain the words anywhere, but codalternativo must start
                        // with them. "cafe 1kg" binds "%cafe%1kg%" and "cafe%1kg%".
                        args = new object[] { "%" + FN + "%", FN + "%" };
                    }
                } // Filtro

                // args stays an empty array when no filter applies, matching the query that has no
                // placeholders.
                return System.Linq.Enumerable.ToList(con.Query<produtos>(FSQ, args));
            }
            catch (System.Exception ex)
            {
                resultado = "LP: " + ex.Message;
                return null;
            }
        } // ListarProdutos

        /// <summary>
        /// produto is the primary key and is kept as given, so a duplicate id makes the insert
        /// fail.
        /// </summary>
        public static bool IncluirProdutos(produtos prod)
        {
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                con.Insert(prod);
                resultado = "OK";
                return true;
            }
            catch (System.Exception ex)
            {
                resultado = "IP: " + ex.Message;
                return false;
            }
        } // IncluirProdutos

        /// <summary>
        /// Deletes every product, and shares the "LP: " prefix with ListarProdutos.
        /// </summary>
        public static bool LimparProdutos()
        {
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                con.Execute("DELETE FROM produtos;");
                resultado = "OK";
                return true;
            }
            catch (System.Exception ex)
            {
                resultado = "LP: " + ex.Message;
                return false;
            }
        } // LimparProdutos

        /// <summary>
        /// Looks a product up by its primary key. No match throws on [0] and returns null with "BP:
        /// ...".
        /// </summary>
        public static produtos LocalizarProduto(long id)
        {
            string FSQL = "";
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                resultado = "OK";

                FSQL = "SELECT * FROM produtos WHERE produto = " + id.ToString() + ";";

                return System.Linq.Enumerable.ToList(con.Query<produtos>(FSQL))[0];
            }
            catch (System.Exception ex)
            {
                resultado = "BP: " + ex.Message;
                return null;
            }
        } // LocalizarProduto

        /// <summary>
        /// controle comes with the object, and ProximaVenda gives the next free value. A controle
        /// that is already stored makes the insert fail with "Iv: ...".
        /// </summary>
        public static bool IncluirVendas(vendas ven)
        {
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                resultado = "OK";
                con.Insert(ven);
                return true;
            }
            catch (System.Exception ex)
            {
                resultado = "Iv: " + ex.Message;
                return false;
            }
        } // IncluirVendas

        /// <summary>
        /// Returns the sale with this controle, or null when there is none or the read fails ("PV:
        /// ...").
        /// </summary>
        public static vendas LocalizarVendas(long id)
        {
            string FSQL = "";
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                resultado = "OK";

                FSQL = "SELECT * FROM vendas WHERE controle = " + id.ToString() + ";";

                return System.Linq.Enumerable.ToList(con.Query<vendas>(FSQL))[0];
            }
            catch (System.Exception ex)
            {
                resultado = "PV: " + ex.Message;
                return null;
            }
        } // LocalizarVendas

        /// <summary>
        /// Returns every sale whose cliente column equals cli, lowest controle first. An empty list
        /// means the client has no sales, and null means an error.
        /// </summary>
        public static System.Collections.Generic.List<vendas> LocalizarVendasCliente(long cli)
        {
            string FSQL = "";
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                resultado = "OK";

                FSQL = "SELECT * FROM vendas WHERE cliente = " + cli.ToString() + " ORDER BY controle;";

                return System.Linq.Enumerable.ToList(con.Query<vendas>(FSQL));
            }
            catch (System.Exception ex)
            {
                resultado = "LVC: " + ex.Message;
                return null;
            }
        } // LocalizarVendasCliente

        /// <summary>
        /// Returns every sale ordered by controle. The two lists below filter on enviado, and all
        /// three share the "LV: " prefix.
        /// </summary>
        public static System.Collections.Generic.List<vendas> ListarVendas()
        {
            string FSQL = "";
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                resultado = "OK";

                FSQL = "SELECT * FROM vendas ORDER BY controle;";

                return System.Linq.Enumerable.ToList(con.Query<vendas>(FSQL));
            }
            catch (System.Exception ex)
            {
                resultado = "LV: " + ex.Message;
                return null;
            }
        } // ListarVendas

        public static System.Collections.Generic.List<vendas> ListarVendasNaoEnviadas()
        {
            string FSQL = "";
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                resultado = "OK";

                // bool columns hold 0 or 1 in this table, so comparing with false selects the
                // sales not yet marked as sent.
                FSQL = "SELECT * FROM vendas WHERE enviado = false ORDER BY controle;";

                return System.Linq.Enumerable.ToList(con.Query<vendas>(FSQL));
            }
            catch (System.Exception ex)
            {
                resultado = "LV: " + ex.Message;
                return null;
            }
        } // ListarVendasNaoEnviadas

        public static System.Collections.Generic.List<vendas> ListarVendasJaEnviadas()
        {
            string FSQL = "";
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                resultado = "OK";

                FSQL = "SELECT * FROM vendas WHERE enviado = true ORDER BY controle;";

                return System.Linq.Enumerable.ToList(con.Query<vendas>(FSQL));
            }
            catch (System.Exception ex)
            {
                resultado = "LV: " + ex.Message;
                return null;
            }
        } // ListarVendasJaEnviadas

        /// <summary>
        /// Deletes only the vendas row. Its items stay in vendasitens until LimparVendasItens is
        /// called with the same controle. A controle that does not exist still returns true.
        /// </summary>
        public static bool ExcluirVenda(long id)
        {
            string FSQL = "";
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                resultado = "OK";

                FSQL = "DELETE FROM vendas WHERE controle = " + id.ToString() + ";";

                con.Execute(FSQL);

                return true;
            }
            catch (System.Exception ex)
            {
                resultado = "EV: " + ex.Message;
                return false;
            }
        } // ExcluirVenda

        /// <summary>
        /// Deletes every sale but leaves vendasitens untouched. It shares the "EV: " prefix with
        /// ExcluirVenda.
        /// </summary>
        public static bool LimparVendas()
        {
            string FSQL = "";
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                resultado = "OK";

                FSQL = "DELETE FROM vendas;";

                con.Execute(FSQL);

                return true;
            }
            catch (System.Exception ex)
            {
                resultado = "EV: " + ex.Message;
                return false;
            }
        } // LimparVendas

        /// <summary>
        /// Reads the highest controle and adds one: with 57 stored it returns 58, with no sales it
        /// returns 1, and on error it returns -1 with "XV: ...".
        /// </summary>
        public static long ProximaVenda()
        {
            string FSQL = "";
            System.Collections.Generic.List<vendas> VND;
            long xProx = 1;
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                resultado = "OK";

                FSQL = "SELECT controle FROM vendas ORDER BY controle DESC LIMIT 1;";

                // Only controle is selected, so the other properties of the mapped object keep
                // their defaults.
                VND = System.Linq.Enumerable.ToList(con.Query<vendas>(FSQL));
                if (VND != null)
                {
                    if (VND.Count > 0)
                    {
                        xProx = VND[0].controle;
                        xProx++;
                    }
                }
                VND = null;
                GC.Collect();
                return xProx;
            }
            catch (System.Exception ex)
            {
                resultado = "XV: " + ex.Message;
                return -1;
            }
        } // ProximaVenda

        /// <summary>
        /// Inserts one item row. resultado is set to "OK" before the insert and replaced with "II:
        /// ..." if the insert fails.
        /// </summary>
        public static bool IncluirVendasItens(vendasitens vit)
        {
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                resultado = "OK";

                con.Insert(vit);

                return true;
            }
            catch (System.Exception ex)
            {
                resultado = "II: " + ex.Message;
                return false;
            }
        } // IncluirVendasItens

        /// <summary>
        /// Returns one sale's items by controle, sorted by itemno. The list is empty when the sale
        /// has no items, and null on error with "LI: ...".
        /// </summary>
        public static System.Collections.Generic.List<vendasitens> ListarVendasItens(long venda)
        {
            string FSQL = "";
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                resultado = "OK";

                FSQL = "SELECT * FROM vendasitens WHERE controle = " + venda.ToString() + " ORDER BY itemno;";

                return System.Linq.Enumerable.ToList(con.Query<vendasitens>(FSQL));
            }
            catch (System.Exception ex)
            {
                resultado = "LI: " + ex.Message;
                return null;
            }
        } // ListarVendasItens

        /// <summary>
        /// Deletes all items of the sale with this controle. It shares the "LI: " prefix with
        /// ListarVendasItens.
        /// </summary>
        public static bool LimparVendasItens(long id)
        {
            string FSQL = "";
            try
            {
                LocalDB = System.IO.Path.Combine(folder, "januspar.db");
                Android.Util.Log.Info("DB", folder);
                con?.Close();
                con = new SQLite.SQLiteConnection(LocalDB, true);
                resultado = "OK";

                FSQL = "DELETE FROM vendasitens WHERE controle = " + id.ToString() + ";";

                con.Execute(FSQL);

                return true;
            }
            catch (System.Exception ex)
            {
                resultado = "LI: " + ex.Message;
                return false;
            }
        } // LimparVendasItens
    } // bdados
} // namespace ZenlaLia

/*
 * Helpers that put each test on a known footing. A module initializer points HOME at a new
 * temporary folder with a Documents subfolder before any test runs. Zerar deletes januspar.db from
 * the Personal folder, clears pub's statics and has bdados.CriarDB build a new database, and
 * Preparar, Cliente, Produto and Venda then fill it through the app's own bdados calls, asserting
 * each insert and showing bdados.resultado when one fails. Servidor and LerServidor reach the
 * company's server through pub.APIExecutar and pub.APILer, and the last two helpers inspect what
 * the app left on disk. Parallel runs are off for the assembly, and every test shares these
 * statics and one database file.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Xunit;
using ZenlaLia;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZenlaLia.Tests
{
    /// <summary>
    /// The phone's data for the tests: HOME is a fresh folder for the whole run, and each test
    /// starts from an empty database and the statics a new process has.
    /// </summary>
    static class Apoio
    {
        [ModuleInitializer]
        internal static void PastaNova()
        {
            // A new GUID per run keeps this folder apart from those of earlier runs; nothing here
            // removes it.
            string casa = Path.Combine(Path.GetTempPath(), "zenlalia-testes-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(casa, "Documents"));
            Environment.SetEnvironmentVariable("HOME", casa);
        }

        public static void Zerar()
        {
            // Deleting the file before CriarDB makes the new database start empty; File.Delete
            // does nothing when the file is absent.
            File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "januspar.db"));
            // Resets the statics that the screens read, so that a chosen customer, item list or
            // filter left by one test does not carry into the next.
            pub.configura = null;
            pub.empresa = null;
            pub.listaitens = null;
            pub.cliente = 0;
            pub.produto = 0;
            pub.modo = "";
            pub.filtro = "";
            bdados.CriarDB();
        }

        /// <summary>A phone that already has its company (IVA 11) and settings (seller 5, Ana).</summary>
        public static void Preparar()
        {
            Zerar();
            bdados.IncluirEmpresa(new empresa { ruc = "80012345-6", razaosocial = "Comercial Sur SA", nomefantasia = "Comercial Sur", endereco = "Av. España 100", numero = "", complemento = "", bairro = "", cidade = "Asunción", departamento = "", telefones = "021 555", email = "", site = "", iva = 11 });
            // Seller 5 and the name Ana are what the receipt later prints as "5-Ana".
            bdados.IncluirCfg(new cfg { servlocal = "", servremoto = "", porta = "", usuario = "", senha = "", bancodados = "", vendedor = 5, nomevend = "Ana", chaveapp = "", cnpj = "", mac = "" });
        }

        public static void Cliente(long codigo, string ruc, string razao, bool bloqueado = false, bool novo = false)
        {
            // cliapp is set equal to the code, and the street and phone are built from it: code 3
            // gives "Calle 3" and "0981 3".
            Assert.True(bdados.IncluirCliente(new clientes { cliente = codigo, cliapp = codigo, ruc = ruc, razaosocial = razao, nomefantasia = razao, endereco = "Calle " + codigo, numero = "", complemento = "", bairro = "", cidade = "Luque", departamento = "Central", telefones = "0981 " + codigo, email = "", site = "", bloqueado = bloqueado, novo = novo }), bdados.resultado);
        }

        public static void Produto(long codigo, string descricao, string codalternativo, double preco)
        {
            // Cost is half the price and stock is fixed at 40, so price 15000 gives cost 7500.
            Assert.True(bdados.IncluirProdutos(new produtos { produto = codigo, descricao = descricao, codalternativo = codalternativo, unidade = "UN", precovarejo = preco, precocusto = preco / 2, estoque = 40 }), bdados.resultado);
        }

        /// <summary>A stored sale of the customer, one item per product (quantity 1 at price 1000 × code).</summary>
        public static void Venda(long controle, long cliente, params long[] produtos)
        {
            // The header total is the sum of the item totals, so products 10 and 27 give 10000 +
            // 27000 = 37000; uid is "u" followed by the control number.
            Assert.True(bdados.IncluirVendas(new vendas { controle = controle, cliente = cliente, terminal = 5, vendedor = 5, data = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), nota = "", obs = "", pedido = "", uid = "u" + controle, responsavel = "", ruc = "", valortotal = produtos.Sum(p => 1000.0 * p) }), bdados.resultado);
            // Items are numbered from 1 in the order the codes are given, each with quantity 1 at
            // 1000 times its code.
            for (int i = 0; i < produtos.Length; i++)
            {
                Assert.True(bdados.IncluirVendasItens(new vendasitens { controle = controle, itemno = i + 1, produto = produtos[i], descricao = "Produto " + produtos[i], qtde = 1, vlrunitario = 1000.0 * produtos[i], vlrtotal = 1000.0 * produtos[i], vendedor = 5 }), bdados.resultado);
            }
        }

        /// <summary>Runs SQL on the company's server through the app's own API calls.</summary>
        public static void Servidor(string sql) => Assert.True(NoServidor(() => pub.APIExecutar(sql)), pub.erro);

        public static DataTable LerServidor(string sql)
        {
            DataTable tabela = NoServidor(() => pub.APILer(sql));
            Assert.True(tabela != null, pub.erro);
            return tabela;
        }

        private static T NoServidor<T>(Func<T> chamada)
        {
            cfg antes = pub.configura;
            // A missing configuration is replaced for the call by one with empty server fields,
            // and the caller's value, null included, is put back afterwards.
            pub.configura ??= new cfg { servlocal = "", servremoto = "" };
            T resposta = chamada();
            pub.configura = antes;
            return resposta;
        }

        public static void LimparServidor()
        {
            // Clears the five tables the tests write, one statement each; a failing delete stops
            // the test through Servidor's assertion.
            foreach (string tabela in new[] { "empresa", "clientes", "produtos", "vendas", "vendasitens" }) { Servidor("DELETE FROM " + tabela + ";"); }
        }

        /// <summary>How many of this process's open files are the app's database.</summary>
        public static int BancosAbertos() =>
            Directory.GetFileSystemEntries("/proc/self/fd").Count(fd => new FileInfo(fd).LinkTarget?.EndsWith("januspar.db") == true);

        /// <summary>The texts drawn on each page of a PDF that the app wrote.</summary>
        public static string[][] PaginasPdf(string arquivo)
        {
            // Latin-1 maps every byte to one character, so the binary parts of the file are read
            // without loss.
            string pdf = File.ReadAllText(arquivo, System.Text.Encoding.Latin1);
            // Each stream…endstream block counts as one page and each "(text) Tj" inside it as one
            // drawn string; the pattern expects a line feed after "stream" and uncompressed
            // content.
            return Regex.Matches(pdf, @"stream\n(.*?)endstream", RegexOptions.Singleline)
                .Select(m => Regex.Matches(m.Groups[1].Value, @"\((.*?)\) Tj").Select(t => t.Groups[1].Value).ToArray()).ToArray();
        }
    }
}

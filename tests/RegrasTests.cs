/*
 * Checks the rules under the jobs: how bdados filters customers and products and picks the next
 * sale and customer codes, when a stored access key is kept or replaced, and how the screens
 * handle a blocked customer, a bad quantity, a receipt longer than a page, a dropped table and a
 * command the server rejects. Each test starts from Apoio.Zerar or Apoio.Preparar, drives the
 * screens through Aparelho and then checks toasts, screen text, shared files and database rows.
 */
using System;
using System.Linq;
using Android.App;
using Xunit;
using ZenlaLia;

namespace ZenlaLia.Tests
{
    /// <summary>The rules and error paths that the jobs rest on.</summary>
    public class RegrasTests
    {
        [Fact]
        public void FiltrosDeClientesEProdutos()
        {
            Apoio.Zerar();
            Apoio.Cliente(1, "1111111-1", "Almacen Don Juan");
            Apoio.Cliente(2, "2222222-2", "Bodega San Jose");
            Apoio.Cliente(3, "3333333-3", "Jose San Martin");
            Apoio.Produto(10, "Yerba Mate 500g", "YM500", 15000);
            Apoio.Produto(11, "Azucar 1kg", "XYM", 7000);
            Apoio.Produto(12, "Arroz", "12", 5000);

            // A blank filter lists every customer by code, a RUC matches only its owner, and "3"
            // picks customer 3 alone.
            Assert.Equal(new long[] { 1, 2, 3 }, bdados.ListarClientes(" ").Select(c => c.cliente));
            Assert.Equal(new long[] { 2 }, bdados.ListarClientes("2222222-2").Select(c => c.cliente));
            Assert.Equal(new long[] { 3 }, bdados.ListarClientes("3").Select(c => c.cliente));
            // Case does not matter, but word order does: "san jose" finds Bodega San Jose and not
            // Jose San Martin.
            Assert.Equal(new long[] { 2 }, bdados.ListarClientes("san jose").Select(c => c.cliente));
            // With no filter, products come highest code first.
            Assert.Equal(new long[] { 12, 11, 10 }, bdados.ListarProdutos("").Select(p => p.produto));
            Assert.Equal(new long[] { 12 }, bdados.ListarProdutos("12").Select(p => p.produto));
            // "ym" finds YM500 but not XYM, while "mate 500" matches inside the description "Yerba
            // Mate 500g".
            Assert.Equal(new long[] { 10 }, bdados.ListarProdutos("ym").Select(p => p.produto));
            Assert.Equal(new long[] { 10 }, bdados.ListarProdutos("mate 500").Select(p => p.produto));
        }

        [Fact]
        public void ProximaVendaEProximoCliente()
        {
            Apoio.Zerar();
            // On an empty database both counters start at 1.
            Assert.Equal(1, bdados.ProximaVenda());
            Assert.Equal(1, bdados.ProximoCliente());
            Apoio.Venda(9, 1, 10);
            Apoio.Venda(5, 1, 10);
            Apoio.Cliente(4, "", "Cuatro");
            Apoio.Cliente(2, "", "Dos");
            // The next code is the highest stored plus one, whatever the insertion order: sales 9
            // and 5 give 10, and customers 4 and 2 give 5.
            Assert.Equal(10, bdados.ProximaVenda());
            Assert.Equal(5, bdados.ProximoCliente());
        }

        /// <summary>
        /// A key is the validity date as yyyyMMdd followed by pub.TextoTo64 of the CNPJ, a colon,
        /// pub.mac and the same date as dd/MM/yyyy.
        /// </summary>
        private static string Chave(DateTime validade, string cnpj) =>
            validade.ToString("yyyyMMdd") + pub.TextoTo64(cnpj + ":" + pub.mac + validade.ToString("dd/MM/yyyy"));

        [Fact]
        public void ChaveDeAcessoGuardadaValeAteAData()
        {
            Apoio.Preparar();
            Aparelho.Iniciar();
            cfg dados = bdados.LerCfg();
            // With no key stored, start-up writes one valid for 15 days for CNPJ 00000000-0.
            Assert.Equal(Chave(DateTime.Now.AddDays(15), "00000000-0"), dados.chaveapp);

            dados.chaveapp = Chave(DateTime.Now.AddDays(3), dados.cnpj);
            bdados.GravarCfg(dados);
            Aparelho.Iniciar();
            // A key that is still valid for 3 days survives a restart unchanged.
            Assert.Equal(dados.chaveapp, bdados.LerCfg().chaveapp);

            dados.chaveapp = Chave(DateTime.Now.AddDays(-1), dados.cnpj);
            bdados.GravarCfg(dados);
            Aparelho.Iniciar();
            // A key that expired yesterday is replaced by a new 15-day key, and no failure is
            // recorded.
            Assert.Equal(Chave(DateTime.Now.AddDays(15), "00000000-0"), bdados.LerCfg().chaveapp);
            Assert.Empty(Aparelho.Falhas);
        }

        [Fact]
        public void ClienteBloqueadoNaoEEscolhidoNoPedido()
        {
            Apoio.Preparar();
            Apoio.Cliente(1, "1111111-1", "Almacen Don Juan", bloqueado: true);
            Apoio.Cliente(2, "2222222-2", "Almacen Norte");
            Aparelho.Iniciar();
            Aparelho.Digitar("erazao", "almacen");
            Aparelho.Clicar("bloccliente");
            Aparelho.Linha(0);
            // Tapping the blocked customer gives exactly two such toasts and leaves the customer
            // list open.
            Assert.Equal(new[] { "Cliente Bloqueado...", "Cliente Bloqueado..." }, Aparelho.Toasts);
            Assert.Contains("listaClientes", Aparelho.Tela());

            // Row 1 is the unblocked customer, and choosing it fills the RUC field on the order.
            Aparelho.Linha(1);
            Assert.Equal("2222222-2", Aparelho.Texto("eruc"));
        }

        [Fact]
        public void QuantidadeInvalidaNaoLancaOItem()
        {
            Apoio.Preparar();
            Apoio.Produto(10, "Yerba Mate 500g", "YM500", 15000);
            Aparelho.Iniciar();
            Aparelho.Clicar("blancar");
            Aparelho.Clicar("btnLPbuscar");
            // A quantity that does not parse as a number is refused: no item is added and the item
            // screen stays open.
            Aparelho.Digitar("txtLPqtde", "dos");
            Aparelho.Clicar("btnLPlancar");
            Assert.Equal("LP: Cantidad invalida...", Aparelho.Toasts.Last());
            Assert.Empty(pub.listaitens);
            Assert.Contains("txtLPqtde", Aparelho.Tela());
        }

        [Fact]
        public void ReciboPassaDeUmaPagina()
        {
            Apoio.Preparar();
            Apoio.Cliente(1, "1111111-1", "Almacen Don Juan");
            // Ninety items at 1000 × code total 1000 × (90 × 91 / 2) = 4,095,000, which is printed
            // as 4.095.000.
            Apoio.Venda(1, 1, Enumerable.Range(1, 90).Select(i => (long)i).ToArray());
            Aparelho.Iniciar();
            Aparelho.Clicar("topcoes");
            Aparelho.Menu("menconsultarsaidas");
            Aparelho.Clicar("tvopcoes");
            Aparelho.Menu("mmenu_venda_cupom");
            Aparelho.Linha(0);

            string[][] paginas = Apoio.PaginasPdf(Assert.Single(Aparelho.Compartilhados));
            // The items need two pages; the customer header repeats on each page and the grand
            // total appears only on the last.
            Assert.Equal(2, paginas.Length);
            Assert.All(paginas, p => Assert.Contains("Datos del Cliente", p));
            Assert.Contains("Produto 1", paginas[0]);
            Assert.Contains("Produto 90", paginas[1]);
            Assert.DoesNotContain(paginas[0], t => t.StartsWith("TOTAL GENERAL"));
            Assert.Contains("TOTAL GENERAL: 4.095.000", paginas[1]);
        }

        [Fact]
        public void ErroDoBancoApareceEmToast()
        {
            Apoio.Preparar();
            Apoio.Cliente(1, "1111111-1", "Almacen Don Juan");
            Aparelho.Iniciar();
            Aparelho.Digitar("erazao", "almacen");
            Aparelho.Clicar("bloccliente");
            // Dropping the table once the customer search is open makes every later read of it
            // fail.
            bdados.ExecutarCMD("DROP TABLE clientes;");
            Aparelho.Clicar("buttonFiltrar");
            Aparelho.Linha(0);
            // The errors must reach the user as toasts and not as exceptions in Aparelho.Falhas.
            Assert.Empty(Aparelho.Falhas);

            Aparelho.Clicar("topcoes");
            Aparelho.Menu("menconsultarclientes");
            // All toasts since start-up, four in all, carry the LC prefix and SQLite's message.
            Assert.Equal(Enumerable.Repeat("LC: no such table: clientes", 4), Aparelho.Toasts);
        }

        [Fact]
        public void ComandoQueFalhaNoServidorApareceNoAlerta()
        {
            Apoio.Preparar();
            Apoio.LimparServidor();
            // A server row with Controle 1 and ItemNo 1 makes local sale 1, whose first item has
            // the same pair, fail with a duplicate key.
            Apoio.Servidor("INSERT INTO vendasitens (Controle, ItemNo, Produto) VALUES (1, 1, 99);");
            Apoio.Cliente(1, "1111111-1", "Almacen Don Juan");
            Apoio.Venda(1, 1, 10);
            Aparelho.Iniciar();
            Aparelho.Clicar("topcoes");
            Aparelho.Menu("menconsultarsaidas");
            Aparelho.Clicar("tvopcoes");
            Aparelho.Menu("mmenu_venda_envpedidos");

            // The alert names the product and the server's error, and the sale stays unsent on the
            // phone.
            Assert.Contains("dialogo: AVISO!! - Gravar Produto 10 - APIExec: Duplicate entry '1-1'", Aparelho.Tela());
            Assert.Single(bdados.ListarVendasNaoEnviadas());
            // After the failure the server's vendasitens table holds no rows, not even the seeded
            // one.
            Assert.Equal(0, Apoio.LerServidor("SELECT * FROM vendasitens;").Rows.Count);
            // Confirming the alert closes it.
            Aparelho.Dialogo(true);
            Assert.DoesNotContain("dialogo:", Aparelho.Tela());
        }
    }
}

using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Android.App;
using Xunit;
using ZenlaLia;

namespace ZenlaLia.Tests
{
    /// <summary>One test for each job of the app, run on the device from its screens.</summary>
    public class TarefasTests
    {
        /// <summary>
        /// Opens a popup menu by clicking the view that shows it and then picks the item by name,
        /// so the pick has to come after the click.
        /// </summary>
        private static void AbrirMenu(string opcoes, string item)
        {
            Aparelho.Clicar(opcoes);
            Aparelho.Menu(item);
        }

        [Fact]
        public void PrimeiroInicioImportaAEmpresaEOProximoAbreOPedido()
        {
            Apoio.Zerar();
            Apoio.LimparServidor();
            Apoio.Servidor("INSERT INTO empresa (RUC, RazaoSocial, NomeFantasia, CEP, Endereco, Numero, Complemento, Bairro, Cidade, Departamento, Telefones, EMail, Site, IVA) " +
                           "VALUES ('80012345-6', 'Comercial Sur SA', 'Comercial Sur', 1209, 'Av. España 100', '100', '', 'Centro', 'Asunción', 'Central', '021 555', 'sur@example.com', '', 11);");

            Aparelho.Iniciar();
            // On an empty database the import button works before any RUC is typed.
            Aparelho.Clicar("btnAConfigConeexao");
            Assert.Equal("Razón: Comercial Sur SA", Aparelho.Texto("txtAEMrazao"));
            // Emptying the local database again repeats the first start, and this time the RUC is
            // typed before importing.
            Apoio.Zerar();

            Aparelho.Iniciar();
            // With no company stored, the app opens on the company screen with an empty RUC field.
            Assert.StartsWith("== aempresa ==", Aparelho.Tela());
            Assert.Equal("", Aparelho.Texto("txtAEMeruc"));
            Aparelho.Digitar("txtAEMeruc", "80012345-6");
            Aparelho.Clicar("btnAEMok");
            Aparelho.Clicar("btnAConfigConeexao");
            Assert.Equal("Razón: Comercial Sur SA", Aparelho.Texto("txtAEMrazao"));
            Assert.Equal("RUC: 80012345-6", Aparelho.Texto("txtAEMruc"));
            Assert.Equal("80012345-6", Aparelho.Texto("txtAEMeruc"));
            Assert.Equal(11, bdados.LerEmpresa().iva);
            // Pressing Back on the company screen closes the app.
            Aparelho.Voltar();
            Assert.True(Aparelho.Encerrado);

            Aparelho.Iniciar();
            // Once a company exists, start-up opens the order screen on order 001 with today's
            // date.
            Assert.Equal("001", Aparelho.Texto("epedido"));
            Assert.Equal(DateTime.Now.ToString("dd/MM/yyyy"), Aparelho.Texto("edata"));
            // Repeated reads of settings and company must leave a single open handle on
            // januspar.db, not one per read.
            for (int i = 0; i < 5; i++) { bdados.LerCfg(); bdados.LerEmpresa(); }
            Assert.Equal(1, Apoio.BancosAbertos());
            Assert.Empty(Aparelho.Falhas);
        }

        [Fact]
        public void ConfiguracaoGravaEMostraDeNovo()
        {
            Apoio.Preparar();
            Aparelho.Iniciar();
            AbrirMenu("topcoes", "menconfigurar");
            Aparelho.Digitar("txtACFGServLocal", "apiserver.example");
            // The seller code is typed as text and stored as the number 7.
            Aparelho.Digitar("txtACFGcodvend", "7");
            Aparelho.Digitar("txtACFGnomevend", "Carlos");
            Aparelho.Clicar("btnACFGgravar");
            // Saving returns to the order screen.
            Assert.Contains("epedido", Aparelho.Tela());

            AbrirMenu("topcoes", "menconfigurar");
            Assert.Equal("apiserver.example", Aparelho.Texto("txtACFGServLocal"));
            Assert.Equal("7", Aparelho.Texto("txtACFGcodvend"));
            Assert.Equal("Carlos", Aparelho.Texto("txtACFGnomevend"));
            Assert.Equal(7, bdados.LerCfg().vendedor);

            Aparelho.Digitar("txtACFGServLocal", "127.0.0.2");
            Aparelho.Clicar("btnACFGgravar");
            AbrirMenu("topcoes", "menadmsenha");
            Aparelho.Clicar("btnAEMok");
            Aparelho.Clicar("btnAConfigConeexao");
            Assert.Equal("ID(E): Erro api...", Aparelho.Toasts.Last());
            Assert.Empty(Aparelho.Falhas);
        }

        [Fact]
        public void EmpresaImportaDoServidorEMostra()
        {
            Apoio.Preparar();
            Apoio.LimparServidor();
            Apoio.Servidor("INSERT INTO empresa (RUC, RazaoSocial, NomeFantasia, IVA) VALUES ('80099999-1', 'Nueva Razón SA', 'Nueva', 11);");
            Aparelho.Iniciar();
            AbrirMenu("topcoes", "menadmsenha");
            // Before the import, the company screen still shows the local company.
            Assert.Equal("Razón: Comercial Sur SA", Aparelho.Texto("txtAEMrazao"));

            Aparelho.Clicar("btnAEMok");
            Aparelho.Clicar("btnAConfigConeexao");
            // The import replaces the local company, RUC included.
            Assert.Equal("Razón: Nueva Razón SA", Aparelho.Texto("txtAEMrazao"));
            Assert.Equal("80099999-1", bdados.LerEmpresa().ruc);
            Assert.Empty(Aparelho.Falhas);
        }

        [Fact]
        public void ClientesImportaFiltraIncluiEEdita()
        {
            Apoio.Preparar();
            Apoio.LimparServidor();
            Apoio.Servidor("INSERT INTO clientes (Cliente, RUC, RazaoSocial, NomeFantasia, Bloqueado, DataCadastro) VALUES " +
                           "(1, '1111111-1', 'Almacen Don Juan', 'Don Juan', 0, '2024-03-05'), (2, '2222222-2', 'Bodega San Jose', 'San Jose', 1, '2024-03-06');");
            Aparelho.Iniciar();
            AbrirMenu("topcoes", "menconsultarclientes");
            AbrirMenu("textoOpcoes", "nav_importar");
            Assert.Contains("Razón: Bodega San Jose", Aparelho.Tela());
            // The blocked flag comes across with the import.
            Assert.True(bdados.LocalizarCliente(2).bloqueado);

            Aparelho.Digitar("editFiltro", "san jose");
            // The filter "san jose" keeps Bodega San Jose and drops Almacen Don Juan.
            Aparelho.Clicar("buttonFiltrar");
            Assert.DoesNotContain("Don Juan", Aparelho.Tela());
            Assert.Contains("Bodega San Jose", Aparelho.Tela());

            AbrirMenu("textoOpcoes", "nav_novo_cliente");
            // A new customer gets the next free code, 3, after the imported 1 and 2.
            Assert.Equal("3", Aparelho.Texto("txtACLEid"));
            Aparelho.Digitar("txtACLEruc", "3333333-3");
            Aparelho.Digitar("txtACLEsocial", "Carniceria Central");
            Aparelho.Clicar("btnACLEgravar");
            Assert.Contains("Carniceria Central", Aparelho.Tela());
            // Customers created on the phone are flagged novo.
            Assert.True(bdados.LocalizarCliente(3).novo);

            // Row 2 is customer 3; tapping it opens the edit screen with its data, and saving
            // keeps the new phone number.
            Aparelho.Linha(2);
            Assert.Equal("3333333-3", Aparelho.Texto("txtACLEruc"));
            Aparelho.Digitar("txtACLEfones", "0981 333");
            Aparelho.Clicar("btnACLEgravar");
            Assert.Equal("0981 333", bdados.LocalizarCliente(3).telefones);

            pub.configura.servlocal = "127.0.0.2";
            AbrirMenu("textoOpcoes", "nav_importar");
            // A failed import is reported on screen, and the three local customers stay in place.
            Assert.Contains("ERRO LENDO CLIENTES: Erro api...", Aparelho.Tela());
            Assert.Equal(3, bdados.ListarClientes("").Count);
            Assert.Empty(Aparelho.Falhas);
        }

        [Fact]
        public void ProdutosImportaFiltraEMostraUm()
        {
            Apoio.Preparar();
            Apoio.LimparServidor();
            Apoio.Servidor("INSERT INTO produtos (Produto, Grupo, Descricao, Unidade, PrecoVarejo, PrecoCusto, Estoque, CodAlternativo, Inativo, Balanca, Cadastro, Alteracao) VALUES " +
                           "(10, 1, 'Yerba Mate 500g', 'UN', 15000, 9000, 12.5, 'YM500', 0, 0, '2024-03-05 14:07:00', '2024-03-05 14:07:00'), " +
                           "(11, 1, 'Azucar 1kg', 'KG', 7000, 5000, 30, 'AZ1', 0, 1, '2024-03-05 14:07:00', '2024-03-06 09:00:00');");
            Aparelho.Iniciar();
            AbrirMenu("topcoes", "menconsultarprodutos");
            AbrirMenu("textoOpcoes", "nav_importar_produtos");
            Assert.Contains("Yerba Mate 500g", Aparelho.Tela());
            // The server's DATETIME is stored as day/month/year followed by hours, minutes and
            // seconds.
            Assert.Equal("05/03/2024 14:07:00", bdados.LocalizarProduto(10).cadastro);

            Aparelho.Digitar("editFiltro", "azucar");
            Aparelho.Clicar("buttonFiltrar");
            Assert.DoesNotContain("Yerba", Aparelho.Tela());
            // Tapping the only row left opens the product's detail with its code and retail price.
            Aparelho.Linha(0);
            Assert.Equal("ID: 11", Aparelho.Texto("textoOpcoes"));
            Assert.Equal("Venta: 7000", Aparelho.Texto("tPreco"));
            // On the detail screen the same button id leads back to the list.
            Aparelho.Clicar("buttonFiltrar");
            Assert.Contains("listaClientes", Aparelho.Tela());

            pub.configura.servlocal = "127.0.0.2";
            AbrirMenu("textoOpcoes", "nav_importar_produtos");
            Assert.Contains("ERRO LENDO PRODUTOS: Erro api...", Aparelho.Tela());
            // A failed import keeps both local products.
            Assert.Equal(2, bdados.ListarProdutos("").Count);
            Aparelho.Voltar();
            AbrirMenu("textoOpcoes", "nav_retornar");
            // Leaving through nav_retornar clears the chosen product.
            Assert.Equal(0, pub.produto);
            Assert.Empty(Aparelho.Falhas);
        }

        [Fact]
        public void PedidoComClienteEProdutosERegistrado()
        {
            Apoio.Preparar();
            Apoio.Cliente(1, "1111111-1", "Almacen Don Juan");
            Apoio.Produto(10, "Yerba Mate 500g", "YM500", 15000);
            Apoio.Produto(11, "Azucar 1kg", "AZ1", 7000);
            // Customer 2 gets only the fields the search needs, and this insert's result is not
            // checked.
            bdados.IncluirCliente(new clientes { cliente = 2, cliapp = 2, ruc = "2222222-2", razaosocial = "Kiosco Sur", nomefantasia = "Kiosco" });
            Aparelho.Iniciar();
            Aparelho.Digitar("erazao", "kiosco");
            Aparelho.Clicar("bloccliente");
            Aparelho.Linha(0);
            Assert.Equal("2222222-2", Aparelho.Texto("eruc"));
            Aparelho.Digitar("erazao", "almacen");
            Aparelho.Clicar("bloccliente");
            // Choosing a second customer replaces the first on the order.
            Aparelho.Linha(0);
            Assert.Equal("1111111-1", Aparelho.Texto("eruc"));

            Aparelho.Clicar("blancar");
            Aparelho.Digitar("txtLPproduto", "yerba");
            Aparelho.Clicar("btnLPbuscar");
            Assert.Equal("Yerba Mate 500g", Aparelho.Texto("txtLPdescricao"));
            // 2 × 15000 = 30000 for the yerba line.
            Aparelho.Digitar("txtLPqtde", "2");
            Aparelho.Clicar("btnLPlancar");
            Assert.Contains("Yerba Mate 500g", Aparelho.Tela());
            Aparelho.Clicar("blancar");
            // Searching with an empty field lists every product highest code first, so row 0 is
            // product 11 at 7000.
            Aparelho.Clicar("btnLPbuscar");
            Aparelho.Linha(0);
            Aparelho.Digitar("txtLPqtde", "1");
            Aparelho.Clicar("btnLPlancar");
            // 30000 + 7000 = 37000, and 3364 is 37000 / 11 rounded, with the company's IVA set to
            // 11.
            Assert.Equal("37000", Aparelho.Texto("ttotalpedido"));
            Assert.Equal("3364", Aparelho.Texto("tiva"));

            Aparelho.Clicar("bregistrar");
            // Registering stores the order as sale 1 and moves the screen on to order 002.
            Assert.Equal("002", Aparelho.Texto("epedido"));
            Assert.Equal(37000, bdados.LocalizarVendas(1).valortotal);
            Assert.Equal(new long[] { 10, 11 }, bdados.ListarVendasItens(1).Select(i => i.produto));
            // Items keep the order in which they were added, and the first line totals 2 × 15000.
            Assert.Equal(30000, bdados.ListarVendasItens(1)[0].vlrtotal);
            Assert.Empty(Aparelho.Falhas);
        }

        [Fact]
        public void VendasListaFiltraApagaEMarcaParaReenviar()
        {
            Apoio.Preparar();
            Apoio.Cliente(1, "1111111-1", "Almacen Don Juan");
            Apoio.Cliente(2, "2222222-2", "Bodega San Jose");
            Apoio.Venda(1, 1, 10);
            Apoio.Venda(2, 2, 11);
            Apoio.Venda(3, 1, 10, 11);
            // All three sales start out marked as sent, so only the resend step below can make one
            // unsent.
            bdados.ExecutarCMD("UPDATE vendas SET enviado = true;");
            Aparelho.Iniciar();
            AbrirMenu("topcoes", "menconsultarsaidas");
            // Sale numbers are shown padded to five digits.
            Assert.Contains("Id: 00003", Aparelho.Tela());

            // The filter "2" keeps sale 2 and drops sale 1.
            Aparelho.Digitar("edfiltrar", "2");
            Aparelho.Clicar("btbuscarven");
            Assert.DoesNotContain("Id: 00001", Aparelho.Tela());
            Assert.Contains("Id: 00002", Aparelho.Tela());
            Aparelho.Digitar("edfiltrar", "9");
            Aparelho.Clicar("btbuscarven");
            // Nothing matches "9", so no row appears.
            Assert.DoesNotContain("[0]", Aparelho.Tela());

            // "almacen" matches customer 1, whose sales are 1 and 3.
            Aparelho.Digitar("edfiltrar", "almacen");
            Aparelho.Clicar("btbuscarven");
            Aparelho.Linha(0);
            Assert.Contains("Id: 00003", Aparelho.Tela());
            Assert.DoesNotContain("Id: 00002", Aparelho.Tela());

            AbrirMenu("tvopcoes", "mmenu_venda_deleteped");
            // Row 1 of the filtered list is sale 3: refusing the confirmation keeps it, and
            // accepting deletes the sale and its items.
            Aparelho.Linha(1);
            Aparelho.Dialogo(false);
            Assert.NotNull(bdados.LocalizarVendas(3));
            Aparelho.Linha(1);
            Aparelho.Dialogo(true);
            Assert.Null(bdados.LocalizarVendas(3));
            Assert.Empty(bdados.ListarVendasItens(3));
            // After the deletion the list shows sale 2 again.
            Assert.Contains("Id: 00002", Aparelho.Tela());

            AbrirMenu("tvopcoes", "mmenu_venda_recrem");
            // Row 1 is now sale 2, and marking it for resending leaves it as the only unsent sale.
            Aparelho.Linha(1);
            Assert.Equal(new long[] { 2 }, bdados.ListarVendasNaoEnviadas().Select(v => v.controle));
            Assert.Empty(Aparelho.Falhas);
        }

        [Fact]
        public void EnviarPedidosGravaNoServidorEMarcaEnviado()
        {
            Apoio.Preparar();
            Apoio.LimparServidor();
            // The server already has customer 40 and sale 7, so the next records there are 41 and
            // 8.
            Apoio.Servidor("INSERT INTO clientes (Cliente, RUC, RazaoSocial) VALUES (40, '4444444-4', 'Ferreteria');");
            Apoio.Servidor("INSERT INTO vendas (Controle, Cliente, Data) VALUES (7, 40, '2024-03-05');");
            // Customer 3 exists only on the phone and is flagged novo, while customer 40 exists on
            // both sides.
            Apoio.Cliente(3, "3333333-3", "Carniceria Central", novo: true);
            Apoio.Cliente(40, "4444444-4", "Ferreteria");
            Apoio.Venda(1, 3, 10, 11);
            // Sale 2 names customer 9, who is not stored locally, and carries customer 40's RUC.
            Apoio.Venda(2, 9, 10);
            bdados.ExecutarCMD("UPDATE vendas SET ruc = '4444444-4' WHERE controle = 2;");
            Aparelho.Iniciar();
            AbrirMenu("topcoes", "menconsultarsaidas");
            AbrirMenu("tvopcoes", "mmenu_venda_envpedidos");

            Assert.Contains("EV: Vendas enviadas...", Aparelho.Toasts);
            // Local sale 1 arrives as sale 8 under the new server customer 41, with total 10000 +
            // 11000 = 21000 and both items.
            var venda = Apoio.LerServidor("SELECT * FROM vendas WHERE Controle = 8;");
            Assert.Equal("41", venda.Rows[0]["Cliente"].ToString());
            Assert.Equal(21000m, venda.Rows[0]["ValorTotal"]);
            Assert.Equal(2, Apoio.LerServidor("SELECT * FROM vendasitens WHERE Controle = 8;").Rows.Count);
            Assert.Equal("3333333-3", Apoio.LerServidor("SELECT * FROM clientes WHERE Cliente = 41;").Rows[0]["RUC"]);
            // Sale 2 arrives as sale 9 under customer 40, found by the RUC it carries.
            Assert.Equal("40", Apoio.LerServidor("SELECT * FROM vendas WHERE Controle = 9;").Rows[0]["Cliente"].ToString());
            // Afterwards no sale is left unsent, and a local customer 41 exists without the novo
            // flag.
            Assert.Empty(bdados.ListarVendasNaoEnviadas());
            Assert.False(bdados.LocalizarCliente(41).novo);
            Assert.Empty(Aparelho.Falhas);
        }

        [Fact]
        public void ReciboDaVendaEmPdfECompartilhado()
        {
            Apoio.Preparar();
            Apoio.Cliente(1, "1111111-1", "Almacen Don Juan");
            // Products 10 and 27 give lines of 10.000 and 27.000 and a total of 37.000, with dots
            // as thousands separators.
            Apoio.Venda(1, 1, 10, 27);
            Aparelho.Iniciar();
            AbrirMenu("topcoes", "menconsultarsaidas");
            AbrirMenu("tvopcoes", "mmenu_venda_cupom");
            Aparelho.Linha(0);

            string arquivo = Assert.Single(Aparelho.Compartilhados);
            Assert.Equal("pedido.pdf", Path.GetFileName(arquivo));
            string[] texto = Assert.Single(Apoio.PaginasPdf(arquivo));
            Assert.Contains("Comercial Sur", texto);
            // The seller line joins the code and the name from the settings that Preparar stored.
            Assert.Contains("Vendedor: 5-Ana", texto);
            Assert.Contains("Almacen Don Juan", texto);
            Assert.Contains("27.000", texto);
            Assert.Contains("TOTAL GENERAL: 37.000", texto);
            Assert.Empty(Aparelho.Falhas);
        }

        [Fact]
        public void BackupCompactaOBancoECompartilha()
        {
            Apoio.Preparar();
            Aparelho.Iniciar();
            AbrirMenu("topcoes", "menconsultarsaidas");
            AbrirMenu("tvopcoes", "mmenu_venda_backup");

            string arquivo = Assert.Single(Aparelho.Compartilhados);
            // The zip is named with today's date and holds only the database file, which is not
            // empty.
            Assert.Equal("janusparbck" + DateTime.Now.ToString("yyyyMMdd") + ".zip", Path.GetFileName(arquivo));
            using ZipArchive zip = ZipFile.OpenRead(arquivo);
            ZipArchiveEntry banco = Assert.Single(zip.Entries);
            Assert.EndsWith("januspar.db", banco.FullName);
            Assert.True(banco.Length > 0);
            Assert.Empty(Aparelho.Falhas);
        }

        [Fact]
        public void VisualizacaoHtmlECompartilhadaEmPdf()
        {
            Apoio.Preparar();
            Aparelho.Iniciar();
            // A long press on the options view, not a click, opens the HTML preview.
            Aparelho.Pressionar("topcoes");
            Assert.Contains("Teste um / Teste dois e tres / FIM", Aparelho.Tela());
            Aparelho.Clicar("btnHTMLBtnext");

            string arquivo = Assert.Single(Aparelho.Compartilhados);
            // The shared PDF has one page whose drawn strings are the three preview lines, and the
            // app returns to the order screen.
            Assert.Equal(new[] { "Teste um", "Teste dois e tres", "FIM" }, Assert.Single(Apoio.PaginasPdf(arquivo)));
            Assert.Contains("epedido", Aparelho.Tela());
            Assert.Empty(Aparelho.Falhas);
        }

        [Fact]
        public void TelaDeBloqueioMostraOCodigoEFecha()
        {
            Apoio.Preparar();
            // pub.PegaMAC runs before the blocked screen starts; that screen shows the value in
            // txtAVmac, and its button closes the app.
            pub.PegaMAC();
            Aparelho.Iniciar(typeof(abloqueado));
            Assert.Equal("11222333000181", Aparelho.Texto("txtAVmac"));
            Aparelho.Clicar("btnAVlbf");
            Assert.True(Aparelho.Encerrado);
        }

        [Fact]
        public void SairPeloMenuEncerraOApp()
        {
            Apoio.Preparar();
            Aparelho.Iniciar();
            // The exit item closes the app.
            AbrirMenu("topcoes", "mencadastroclisair");
            Assert.True(Aparelho.Encerrado);
        }
    }
}

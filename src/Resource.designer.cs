#pragma warning disable 1591

namespace ZenlaLia
{
	/// <summary>
	///  Pas touche ! regenere à chaque buid
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute ("Xamarin.Android.Build.Tasks", "13.2.2.120")]
	public partial class Resource
	{
		public partial class Attribute
		{
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute()
			{
			}
		}
		
		public partial class Boolean
		{
			
			// aapt resource value: 0x7f040000
			public const int abc_action_bar_embed_tabs = 2130968576;
			
			// aapt resource value: 0x7f040001
			public const int abc_config_actionMenuItemAllCaps = 2130968577;
			
			// aapt resource value: 0x7f040002
			public const int mtrl_btn_textappearance_all_caps = 2130968578;
			
			static Boolean()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Boolean()
			{
			}
		}
		
		public partial class Id
		{
			
			// aapt resource value: 0x7f05002f
			public const int AHTMLview = 2131034159;
			
			// aapt resource value: 0x7f05000a
			public const int binccliente = 2131034122;
			
			// aapt resource value: 0x7f05000b
			public const int blancar = 2131034123;
			
			// aapt resource value: 0x7f050009
			public const int bloccliente = 2131034121;
			
			// aapt resource value: 0x7f050011
			public const int bregistrar = 2131034129;
			
			// aapt resource value: 0x7f05004c
			public const int btbuscarven = 2131034188;
			
			// aapt resource value: 0x7f05003c
			public const int btnACFGgravar = 2131034172;
			
			// aapt resource value: 0x7f05002d
			public const int btnACLEgravar = 2131034157;
			
			// aapt resource value: 0x7f05002e
			public const int btnACLEvoltar = 2131034158;
			
			// aapt resource value: 0x7f050042
			public const int btnAConfigConeexao = 2131034178;
			
			// aapt resource value: 0x7f050043
			public const int btnAConfigVoltar = 2131034179;
			
			// aapt resource value: 0x7f05003f
			public const int btnAEMok = 2131034175;
			
			// aapt resource value: 0x7f050032
			public const int btnAVlbf = 2131034162;
			
			// aapt resource value: 0x7f050030
			public const int btnHTMLBtnext = 2131034160;
			
			// aapt resource value: 0x7f050045
			public const int btnLPbuscar = 2131034181;
			
			// aapt resource value: 0x7f050049
			public const int btnLPlancar = 2131034185;
			
			// aapt resource value: 0x7f050014
			public const int buttonFiltrar = 2131034132;
			
			// aapt resource value: 0x7f050050
			public const int cliente = 2131034192;
			
			// aapt resource value: 0x7f05004f
			public const int data = 2131034191;
			
			// aapt resource value: 0x7f050002
			public const int edata = 2131034114;
			
			// aapt resource value: 0x7f05004b
			public const int edfiltrar = 2131034187;
			
			// aapt resource value: 0x7f050013
			public const int editFiltro = 2131034131;
			
			// aapt resource value: 0x7f050006
			public const int eendereco = 2131034118;
			
			// aapt resource value: 0x7f05000f
			public const int efecha = 2131034127;
			
			// aapt resource value: 0x7f050005
			public const int enome = 2131034117;
			
			// aapt resource value: 0x7f050010
			public const int epago = 2131034128;
			
			// aapt resource value: 0x7f050001
			public const int epedido = 2131034113;
			
			// aapt resource value: 0x7f050004
			public const int erazao = 2131034116;
			
			// aapt resource value: 0x7f050008
			public const int eresponsavel = 2131034120;
			
			// aapt resource value: 0x7f050003
			public const int eruc = 2131034115;
			
			// aapt resource value: 0x7f050007
			public const int etelefone = 2131034119;
			
			// aapt resource value: 0x7f05004e
			public const int id = 2131034190;
			
			// aapt resource value: 0x7f050040
			public const int imgLogo = 2131034176;
			
			// aapt resource value: 0x7f05001c
			public const int itemclicodapp = 2131034140;
			
			// aapt resource value: 0x7f05001f
			public const int itemclinomearq = 2131034143;
			
			// aapt resource value: 0x7f05001e
			public const int itemclinomeempre = 2131034142;
			
			// aapt resource value: 0x7f05001d
			public const int itemcliruc = 2131034141;
			
			// aapt resource value: 0x7f050021
			public const int itempcodalt = 2131034145;
			
			// aapt resource value: 0x7f050022
			public const int itempdescri = 2131034146;
			
			// aapt resource value: 0x7f050024
			public const int itempestq = 2131034148;
			
			// aapt resource value: 0x7f050023
			public const int itemprecov = 2131034147;
			
			// aapt resource value: 0x7f050020
			public const int itemprodcodigo = 2131034144;
			
			// aapt resource value: 0x7f050015
			public const int listaClientes = 2131034133;
			
			// aapt resource value: 0x7f050041
			public const int lnConexao = 2131034177;
			
			// aapt resource value: 0x7f05004d
			public const int lvervendas = 2131034189;
			
			// aapt resource value: 0x7f05000c
			public const int lvprod = 2131034124;
			
			// aapt resource value: 0x7f05005f
			public const int menadmsenha = 2131034207;
			
			// aapt resource value: 0x7f050061
			public const int mencadastroclisair = 2131034209;
			
			// aapt resource value: 0x7f050060
			public const int menconfigurar = 2131034208;
			
			// aapt resource value: 0x7f05005c
			public const int menconsultarclientes = 2131034204;
			
			// aapt resource value: 0x7f05005d
			public const int menconsultarprodutos = 2131034205;
			
			// aapt resource value: 0x7f05005e
			public const int menconsultarsaidas = 2131034206;
			
			// aapt resource value: 0x7f050056
			public const int mmenu_venda_backup = 2131034198;
			
			// aapt resource value: 0x7f050052
			public const int mmenu_venda_cupom = 2131034194;
			
			// aapt resource value: 0x7f050057
			public const int mmenu_venda_dados = 2131034199;
			
			// aapt resource value: 0x7f050054
			public const int mmenu_venda_deleteped = 2131034196;
			
			// aapt resource value: 0x7f050053
			public const int mmenu_venda_envpedidos = 2131034195;
			
			// aapt resource value: 0x7f050055
			public const int mmenu_venda_recrem = 2131034197;
			
			// aapt resource value: 0x7f050059
			public const int nav_importar = 2131034201;
			
			// aapt resource value: 0x7f05005b
			public const int nav_importar_produtos = 2131034203;
			
			// aapt resource value: 0x7f050058
			public const int nav_novo_cliente = 2131034200;
			
			// aapt resource value: 0x7f05005a
			public const int nav_retornar = 2131034202;
			
			// aapt resource value: 0x7f050016
			public const int tCodAlter = 2131034134;
			
			// aapt resource value: 0x7f050019
			public const int tCusto = 2131034137;
			
			// aapt resource value: 0x7f050017
			public const int tDesc = 2131034135;
			
			// aapt resource value: 0x7f05001b
			public const int tEstoque = 2131034139;
			
			// aapt resource value: 0x7f05001a
			public const int tPreco = 2131034138;
			
			// aapt resource value: 0x7f050018
			public const int tUnid = 2131034136;
			
			// aapt resource value: 0x7f050012
			public const int textoOpcoes = 2131034130;
			
			// aapt resource value: 0x7f05000e
			public const int tiva = 2131034126;
			
			// aapt resource value: 0x7f050000
			public const int topcoes = 2131034112;
			
			// aapt resource value: 0x7f05000d
			public const int ttotalpedido = 2131034125;
			
			// aapt resource value: 0x7f05004a
			public const int tvopcoes = 2131034186;
			
			// aapt resource value: 0x7f050033
			public const int txtACFGServLocal = 2131034163;
			
			// aapt resource value: 0x7f050034
			public const int txtACFGServRemoto = 2131034164;
			
			// aapt resource value: 0x7f050038
			public const int txtACFGbanco = 2131034168;
			
			// aapt resource value: 0x7f050039
			public const int txtACFGcodvend = 2131034169;
			
			// aapt resource value: 0x7f05003a
			public const int txtACFGnomevend = 2131034170;
			
			// aapt resource value: 0x7f050035
			public const int txtACFGporta = 2131034165;
			
			// aapt resource value: 0x7f050037
			public const int txtACFGsenha = 2131034167;
			
			// aapt resource value: 0x7f050036
			public const int txtACFGusuario = 2131034166;
			
			// aapt resource value: 0x7f05002b
			public const int txtACLEcidade = 2131034155;
			
			// aapt resource value: 0x7f05002a
			public const int txtACLEendereco = 2131034154;
			
			// aapt resource value: 0x7f050028
			public const int txtACLEfantasia = 2131034152;
			
			// aapt resource value: 0x7f050029
			public const int txtACLEfones = 2131034153;
			
			// aapt resource value: 0x7f050025
			public const int txtACLEid = 2131034149;
			
			// aapt resource value: 0x7f050026
			public const int txtACLEruc = 2131034150;
			
			// aapt resource value: 0x7f050027
			public const int txtACLEsocial = 2131034151;
			
			// aapt resource value: 0x7f05002c
			public const int txtACLEuf = 2131034156;
			
			// aapt resource value: 0x7f050062
			public const int txtAEMeruc = 2131034210;
			
			// aapt resource value: 0x7f05003d
			public const int txtAEMrazao = 2131034173;
			
			// aapt resource value: 0x7f05003e
			public const int txtAEMruc = 2131034174;
			
			// aapt resource value: 0x7f050031
			public const int txtAVmac = 2131034161;
			
			// aapt resource value: 0x7f050046
			public const int txtLPdescricao = 2131034182;
			
			// aapt resource value: 0x7f050047
			public const int txtLPpreco = 2131034183;
			
			// aapt resource value: 0x7f050044
			public const int txtLPproduto = 2131034180;
			
			// aapt resource value: 0x7f050048
			public const int txtLPqtde = 2131034184;
			
			// aapt resource value: 0x7f05003b
			public const int txtVLmac = 2131034171;
			
			// aapt resource value: 0x7f050051
			public const int valortotal = 2131034193;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		public partial class Layout
		{
			
			// aapt resource value: 0x7f020000
			public const int activity_main = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int activity_selcliente = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int activity_selprodutos = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int activity_verproduto = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int item_clientes = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int item_produtos = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int laclienteeditar = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int lavwhtml = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int layabloqueado = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int layconfiguracao = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int layempresa = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int laylancarproduto = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int layventas = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int vendasadapterlayout = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int vendasitensadapterlayout = 2130837518;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		public partial class Menu
		{
			
			// aapt resource value: 0x7f040000
			public const int menuavervendas = 2130968576;
			
			// aapt resource value: 0x7f040001
			public const int op_sel_cliente = 2130968577;
			
			// aapt resource value: 0x7f040002
			public const int op_sel_produto = 2130968578;
			
			// aapt resource value: 0x7f040003
			public const int popmenu = 2130968579;
			
			static Menu()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu()
			{
			}
		}
		public partial class Color {
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Color() {
			}
		}
		
		public partial class Style {
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
		
		public partial class Styleable {
			
			
			private Styleable() {
			}
		}
		
		public partial class Xml {
			
			// aapt resource value: 0x7f130000
			public const int image_share_filepaths = 2131951616;
			
			// aapt resource value: 0x7f130001
			public const int network_security_config = 2131951617;
			
			// aapt resource value: 0x7f130002
			public const int xamarin_essentials_fileprovider_file_paths = 2131951618;
			
			static Xml() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml() {
			}
		}
	}
}

#pragma warning restore 1591

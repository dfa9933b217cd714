// Stand-in of the phone: the device itself. It starts the app's launcher activity, builds each
// screen from the app's embedded layout XML, keeps the activity stack, and takes typed commands
// (from standard input, or from the tests through the same public methods).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public static class Aparelho
    {
        private static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        private static readonly object trava = new object();
        private static readonly List<Activity> pilha = new List<Activity>();
        private static readonly Queue<Action> pendentes = new Queue<Action>();
        private static PopupMenu menu;
        private static AlertDialog dialogo;

        public static List<string> Toasts { get; } = new List<string>();
        public static List<string> Compartilhados { get; } = new List<string>();
        public static List<string> Falhas { get; } = new List<string>();
        public static bool Encerrado { get; private set; }
        public static Activity Atual => pilha.Count > 0 ? pilha[pilha.Count - 1] : null;
        private static Assembly App => typeof(Aparelho).Assembly;

        public const string Ajuda = "comandos: tela | digitar <id> <texto> | clicar <id> | pressionar <id> | menu <id> | linha <n> | dialogo sim|nao | voltar | sair";

        /// <summary>Starts the app: the activity marked MainLauncher.</summary>
        public static void Iniciar() => Iniciar(App.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));

        public static void Iniciar(Type atividade)
        {
            var local = new CultureInfo("es-PY");
            // The culture is fixed to es-PY, so the app parses and formats numbers and dates by
            // that culture and not by the phone's locale setting.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = local;
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = local;
            Directory.CreateDirectory(Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? ".", "Documents"));
            pilha.Clear(); pendentes.Clear(); Toasts.Clear(); Compartilhados.Clear(); Falhas.Clear();
            menu = null; dialogo = null; Encerrado = false;
            Executar(() => Abrir(atividade, null, 0));
        }

        public static void Digitar(string id, string texto) { var v = Visao<TextView>(id); Executar(() => v.Text = texto); }
        public static void Clicar(string id) { var v = Visao<View>(id); Executar(v.Clicar); }
        public static void Pressionar(string id) { var v = Visao<View>(id); Executar(v.Pressionar); }

        public static void Menu(string id)
        {
            PopupMenu aberto = menu ?? throw new InvalidOperationException("nenhum menu aberto");
            if (!aberto.Itens.Any(i => i.Nome == id)) { throw new InvalidOperationException("o menu não tem " + id); }
            menu = null;
            Executar(() => aberto.Escolher(IdDe(id)));
        }

        public static void Linha(int n)
        {
            ListView lista = Vistas(Atual?.Raiz).OfType<ListView>().FirstOrDefault(l => l.Visivel && l.Adapter != null);
            if (lista == null || n < 0 || n >= lista.Adapter.Count) { throw new InvalidOperationException("a tela não tem a linha " + n); }
            Executar(() => lista.Tocar(n));
        }

        public static void Dialogo(bool positivo)
        {
            AlertDialog aberto = dialogo ?? throw new InvalidOperationException("nenhum diálogo aberto");
            dialogo = null;
            Executar(() => aberto.Responder(positivo));
        }

        /// <summary>Closes the open dialog or menu, else finishes the top activity.</summary>
        public static void Voltar()
        {
            if (dialogo != null) { dialogo = null; return; }
            if (menu != null) { menu = null; return; }
            Activity topo = Atual ?? throw new InvalidOperationException("o app está encerrado");
            Executar(topo.Finish);
        }

        public static string Texto(string id) => Visao<TextView>(id).Text;

        /// <summary>The screen: its label, each visible view with an id and its text, each list row, and the open menu or dialog.</summary>
        public static string Tela()
        {
            if (Encerrado || Atual == null) { return "== app encerrado =="; }
            var tela = new StringBuilder("== " + Atual.GetType().GetCustomAttribute<ActivityAttribute>()?.Label + " ==\n");
            foreach (View v in Vistas(Atual.Raiz).Where(v => v.Nome != null && v.Visivel))
            {
                if (v is ListView lista)
                {
                    tela.Append(v.Nome + ":\n");
                    for (int i = 0; lista.Adapter != null && i < lista.Adapter.Count; i++) { tela.Append("  [" + i + "] " + Linha(lista, i) + "\n"); }
                }
                else if (v.Conteudo != null) { tela.Append(v.Nome + ": " + v.Conteudo + "\n"); }
            }
            if (menu != null) { tela.Append("menu: " + string.Join(", ", menu.Itens.Select(i => i.Nome + " (" + i.Titulo + ")")) + "\n"); }
            if (dialogo != null) { tela.Append("dialogo: " + dialogo.Titulo + " - " + dialogo.Mensagem + " [sim: " + dialogo.TextoSim + "] [nao: " + dialogo.TextoNao + "]\n"); }
            return tela.ToString();
        }

        /// <summary>Runs one typed command.</summary>
        public static void Comando(string linha)
        {
            string[] partes = linha.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string arg = partes.Length > 1 ? partes[1] : "";
            switch (partes.Length > 0 ? partes[0] : "")
            {
                case "tela": break;
                case "digitar": Digitar(arg, partes.Length > 2 ? partes[2] : ""); break;
                case "clicar": Clicar(arg); break;
                case "pressionar": Pressionar(arg); break;
                case "menu": Menu(arg); break;
                case "linha": Linha(int.Parse(arg)); break;
                case "dialogo": Dialogo(arg == "sim"); break;
                case "voltar": Voltar(); break;
                default: throw new InvalidOperationException(Ajuda);
            }
        }

        // A handler runs as on the phone's UI thread; the starts and finishes it asked for follow.
        private static void Executar(Action acao)
        {
            Tentar(acao);
            while (pendentes.Count > 0) { Tentar(pendentes.Dequeue()); }
        }

        /// <summary>
        /// A failing action is caught, added to Falhas and printed, and the queued actions after it
        /// still run; on a phone an uncaught exception in a handler ends the app instead.
        /// </summary>
        private static void Tentar(Action acao)
        {
            try { acao(); }
            catch (Exception ex)
            {
                Falhas.Add(ex.ToString());
                Console.WriteLine("falha: " + ex.GetType().Name + ": " + ex.Message);
            }
        }

        internal static void Depois(Action acao) => pendentes.Enqueue(acao);

        internal static void Abrir(Type tipo, Activity chamador, int codigo)
        {
            if (Encerrado) { return; }
            var atividade = (Activity)Activator.CreateInstance(tipo);
            atividade.Chamador = chamador;
            atividade.Codigo = codigo;
            pilha.Add(atividade);
            menu = null;
            // Only OnCreate runs, with a null bundle, and it runs at once; an Android activity
            // also gets OnStart and OnResume, which this device never calls.
            atividade.Criar();
        }

        internal static void Fechar(Activity atividade)
        {
            if (!pilha.Remove(atividade)) { return; }
            menu = null;
            if (pilha.Count == 0) { Encerrado = true; return; }
            // The caller's OnActivityResult runs as soon as the finished activity leaves the
            // stack, and only if the caller is still on it; Android delivers it when the caller
            // comes back to the front.
            if (atividade.Chamador != null && pilha.Contains(atividade.Chamador)) { atividade.Chamador.Retornar(atividade.Codigo); }
        }

        internal static void Encerrar()
        {
            pilha.Clear();
            Encerrado = true;
        }

        internal static void MostrarToast(string texto)
        {
            lock (trava) { Toasts.Add(texto); }
            Console.WriteLine("toast: " + texto);
        }

        internal static void MostrarDialogo(Dialog aberto)
        {
            dialogo = aberto as AlertDialog;
            Console.WriteLine("dialogo: " + dialogo?.Titulo + " - " + dialogo?.Mensagem);
        }

        internal static void MostrarMenu(PopupMenu aberto) => menu = aberto;

        internal static void Compartilhar(string titulo, string arquivo)
        {
            lock (trava) { Compartilhados.Add(arquivo); }
            Console.WriteLine("compartilhar: " + titulo + ": " + arquivo);
        }

        internal static void LerMenu(int recurso, List<(int, string, string)> itens)
        {
            foreach (XElement item in Ler("Menu", recurso).Descendants("item"))
            {
                string nome = Nome((string)item.Attribute(android + "id"));
                itens.Add((IdDe(nome), nome, (string)item.Attribute(android + "title")));
            }
        }

        internal static View Inflar(int recurso) => Construir(Ler("Layout", recurso).Root, null);

        private static View Construir(XElement elemento, ViewGroup pai)
        {
            string nome = elemento.Name.LocalName.Split('.').Last();
            // Only view classes that exist among these stubs are used; an unknown element becomes
            // a plain ViewGroup if it has children, else a View, where Android's inflater fails on
            // a class it cannot find.
            Type tipo = new[] { "Android.Widget.", "Android.Webkit.", "Android.Views." }.Select(ns => App.GetType(ns + nome)).FirstOrDefault(t => t != null)
                        ?? (elemento.HasElements ? typeof(ViewGroup) : typeof(View));
            var vista = (View)Activator.CreateInstance(tipo);
            vista.Pai = pai;
            string id = (string)elemento.Attribute(android + "id");
            if (id != null) { vista.Nome = Nome(id); vista.Id = IdDe(vista.Nome); }
            if (vista is TextView texto)
            {
                // Only id, text, hint and visibility are read from the XML; sizes, styles, input
                // types and every other attribute are ignored.
                texto.Text = (string)elemento.Attribute(android + "text") ?? "";
                texto.Hint = (string)elemento.Attribute(android + "hint") ?? "";
            }
            string visibilidade = (string)elemento.Attribute(android + "visibility");
            if (visibilidade != null) { vista.Visibility = Enum.Parse<ViewStates>(visibilidade, true); }
            if (vista is ViewGroup grupo)
            {
                foreach (XElement filho in elemento.Elements()) { grupo.Filhos.Add(Construir(filho, grupo)); }
            }
            return vista;
        }

        private static XDocument Ler(string classe, int recurso)
        {
            string nome = Classe(classe).GetFields().First(f => (int)f.GetValue(null) == recurso).Name;
            using Stream fluxo = App.GetManifestResourceStream("Resources/" + classe.ToLowerInvariant() + "/" + nome + ".xml");
            return XDocument.Load(fluxo);
        }

        private static Type Classe(string nome) => App.GetTypes().First(t => t.Name == nome && t.DeclaringType?.Name == "Resource");

        private static string Nome(string id) => id.Substring(id.IndexOf('/') + 1);

        private static int IdDe(string nome) => (int)(Classe("Id").GetField(nome)?.GetValue(null) ?? throw new InvalidOperationException("id desconhecido: " + nome));

        private static T Visao<T>(string id) where T : View
        {
            View vista = Atual?.Raiz?.Procurar(IdDe(id)) ?? throw new InvalidOperationException("a tela não tem " + id);
            if (!vista.Visivel) { throw new InvalidOperationException(id + " não está visível"); }
            return (T)vista;
        }

        private static IEnumerable<View> Vistas(View raiz)
        {
            if (raiz == null) { yield break; }
            yield return raiz;
            if (raiz is ViewGroup grupo)
            {
                foreach (View vista in grupo.Filhos.SelectMany(Vistas)) { yield return vista; }
            }
        }

        private static string Linha(ListView lista, int posicao)
        {
            try
            {
                return string.Join(" | ", Vistas(lista.Adapter.GetView(posicao, null, lista)).Select(v => v.Conteudo).Where(c => !string.IsNullOrEmpty(c)));
            }
            catch (Exception ex)
            {
                return "falha: " + ex.Message;
            }
        }
    }

    /// <summary>The entry point: starts the app and reads typed commands until it ends.</summary>
    public static class Programa
    {
        public static void Main()
        {
            Aparelho.Iniciar();
            Console.WriteLine(Aparelho.Ajuda);
            Console.WriteLine(Aparelho.Tela());
            string linha;
            while (!Aparelho.Encerrado && (linha = Console.ReadLine()) != null && linha.Trim() != "sair")
            {
                Console.WriteLine("> " + linha);
                try { Aparelho.Comando(linha); }
                catch (Exception ex) { Console.WriteLine(ex.Message); }
                Console.WriteLine(Aparelho.Tela());
            }
        }
    }
}

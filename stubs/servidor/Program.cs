// Stand-in of the company's API server: POST /api/geral runs base64 SQL on MariaDB (see design.md).
using System.Data;
using System.Text;
using System.Text.Json;
using MySqlConnector;

var construtor = WebApplication.CreateBuilder(args);
construtor.WebHost.UseUrls("http://127.0.0.1:63313");
construtor.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = construtor.Build();

app.MapPost("/api/geral", async (HttpRequest requisicao) =>
{
    try
    {
        var corpo = await new StreamReader(requisicao.Body, Encoding.UTF8).ReadToEndAsync();
        var pedido = JsonSerializer.Deserialize<Pedido>(corpo, new JsonSerializerOptions { PropertyNameCaseInsensitive = true })
                     ?? throw new Exception("Pedido vazio");
        var sql = Encoding.UTF8.GetString(Convert.FromBase64String(pedido.comando ?? ""));
        var tipo = (pedido.tipo ?? "").Trim().ToUpperInvariant();
        if (tipo != "LERDADOS" && tipo != "EXECUTAR") throw new Exception("Tipo desconhecido: " + pedido.tipo);

        var conexao = new MySqlConnectionStringBuilder(Banco.Conexao) { Database = pedido.nomebd ?? "" };
        await using var con = new MySqlConnection(conexao.ConnectionString);
        await con.OpenAsync();
        await using var cmd = new MySqlCommand(sql, con);

        if (tipo == "EXECUTAR")
        {
            var linhas = await cmd.ExecuteNonQueryAsync();
            return Results.Json(new Resposta(linhas + " linha(s)", "", "", ""));
        }

        await using var leitor = await cmd.ExecuteReaderAsync();
        var tabela = Banco.Ler(leitor);
        var xsd = new StringWriter();
        var xml = new StringWriter();
        tabela.WriteXmlSchema(xsd);
        tabela.WriteXml(xml);
        return Results.Json(new Resposta(tabela.Rows.Count + " linha(s)", "", Banco.Para64(xsd.ToString()), Banco.Para64(xml.ToString())));
    }
    catch (Exception ex)
    {
        return Results.Json(new Resposta("", ex.Message, "", ""));
    }
});

app.Run();

record Pedido(string tipo, string comando, string nomebd);
record Resposta(string msg, string erro, string xsd, string xml);

static class Banco
{
    // Usuário criado por iniciar.sh; socket Unix, para casar com 'servidor'@'localhost'.
    public const string Conexao = "Server=/run/mysqld/mysqld.sock;Protocol=Unix;User ID=servidor;Password=servidor123;" +
                                  "TreatTinyAsBoolean=true;ConvertZeroDateTime=true;GuidFormat=None;AllowUserVariables=true";

    public static string Para64(string texto) => Convert.ToBase64String(Encoding.UTF8.GetBytes(texto));

    // Colunas pelo tipo .NET do leitor (BOOLEAN -> bool, DATETIME -> DateTime, DECIMAL -> decimal).
    public static DataTable Ler(MySqlDataReader leitor)
    {
        var tabela = new DataTable("tabela");
        for (var i = 0; i < leitor.FieldCount; i++)
        {
            var nome = leitor.GetName(i);
            while (tabela.Columns.Contains(nome)) nome += "_";
            var coluna = tabela.Columns.Add(nome, leitor.GetFieldType(i));
            if (coluna.DataType == typeof(DateTime)) coluna.DateTimeMode = DataSetDateTime.Unspecified;
        }
        var valores = new object[leitor.FieldCount];
        while (leitor.Read())
        {
            leitor.GetValues(valores);
            tabela.Rows.Add(valores);
        }
        return tabela;
    }
}

namespace ZenlaLia;
/// <summary>
/// One authorization returned by apis.LerAutorizacao.
/// </summary>
public class autorizado
{
    public string mac { get; set; }
    public string cnpj { get; set; }
} // autorizado

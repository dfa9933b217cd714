/*
 * Holds connection and seller settings; bdados.LerCfg reads them from the first cfg row and
 * GravarCfg writes them to every row.
 */
namespace ZenlaLia;
public class cfg
{
    public string servlocal { get; set; }
    public string servremoto { get; set; }
    public string porta { get; set; }
    public string usuario { get; set; }
    public string senha { get; set; }
    public string bancodados { get; set; }
    public long vendedor { get; set; }
    public string nomevend { get; set; }
    public string chaveapp { get; set; }
    public string cnpj { get; set; }
    public string mac { get; set; }
} // cfg

/*
 * Declares the sale header row stored by bdados in the vendas table. bdados numbers these rows
 * with ProximaVenda and splits them into sent and unsent lists by enviado.
 */
namespace ZenlaLia;

public class vendas
{
    [SQLite.PrimaryKey]
    public long controle { get; set; }
    public long terminal { get; set; }
    public long cliente { get; set; }
    public string data { get; set; }
    public string nota { get; set; }
    public double valortotal { get; set; }
    public double desconto { get; set; }
    public double acrescimo { get; set; }
    public double vlrmercadoria { get; set; }
    public string obs { get; set; }
    public double frete { get; set; }
    public long vendedor { get; set; }
    public long separador { get; set; }
    public string entrega { get; set; }
    public string uid { get; set; }
    public string pedido { get; set; }
    public double troco { get; set; }
    public bool enviado { get; set; }
    public string fecha { get; set; }
    public string pago { get; set; }
    public double iva { get; set; }
    public string responsavel { get; set; }
    public string ruc { get; set; }

} // vendas

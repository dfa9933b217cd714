/*
 * Plain data holder for one line of a sale, with settable properties for product, quantity,
 * prices, discount and cost, plus an empty constructor so it can be created blank and filled field
 * by field.
 */
namespace ZenlaLia
{
    public class vendasitens
    {
        public long controle { get; set; }
        public long terminal { get; set; }
        public long itemno { get; set; }
        public long produto { get; set; }
        public double qtde { get; set; }
        public double vlrunitario { get; set; }
        public double vlrtotal { get; set; }
        public double desconto { get; set; }
        public bool cancelado { get; set; }
        public double custo { get; set; }
        public long vendedor { get; set; }
        public string descricao { get; set; }
        public string uid { get; set; }

        public vendasitens()
        {
            
        }
    }
}

namespace ZenlaLia;
/// <summary>
/// A log row written by pub.gravarelog; hora is text in yyyy/MM/dd HH:mm:ss form.
/// </summary>
public class elog
{
    public string hora { get; set; }
    public string modulo { get; set; }
    public string mensagem { get; set; }
    public string detalhes { get; set; }
} // elog

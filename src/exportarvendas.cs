namespace ZenlaLia;
/// <summary>
/// Created by avervendas.EnviarVendas for each upload run.
/// </summary>
public class exportarvendas
{
} // exportarvendas

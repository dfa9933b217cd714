using Android.Graphics;

namespace ZenlaLia;
/// <summary>
/// Drawing helpers for the receipt. GerarFontes makes the paints; each Cv method draws the text
/// inside the box from x to x + largura, at baseline y, measured with the paint.
/// </summary>
public static class impa
{
    public static Paint N12;
    public static Paint N10;
    public static Paint N8;
    public static Paint R10;

    public static void GerarFontes()
    {
        N12 = Fonte(12, true);
        N10 = Fonte(10, true);
        N8 = Fonte(8, true);
        R10 = Fonte(10, false);
    }

    private static Paint Fonte(float tamanho, bool negrito)
    {
        Paint fonte = new Paint();
        fonte.TextSize = tamanho;
        fonte.FakeBoldText = negrito;
        return fonte;
    }

    public static void CentroCv(Canvas cv, string texto, float x, float y, float largura, Paint fonte)
    {
        cv.DrawText(texto, x + (largura - fonte.MeasureText(texto)) / 2, y, fonte);
    }

    public static void EsquerdaCv(Canvas cv, string texto, float x, float y, float largura, Paint fonte)
    {
        cv.DrawText(texto, x, y, fonte);
    }

    public static void DireitaCv(Canvas cv, string texto, float x, float y, float largura, Paint fonte)
    {
        cv.DrawText(texto, x + largura - fonte.MeasureText(texto), y, fonte);
    }
} // impa

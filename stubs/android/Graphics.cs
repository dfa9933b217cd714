// Stand-in of the phone: Canvas, Paint, PdfDocument and WebView. A page's canvas keeps PDF drawing
// operators (Helvetica, bold where the Paint is), and PdfDocument writes them as a small real PDF.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using static System.FormattableString;

namespace Android.Graphics
{
    public class Paint : Java.Lang.Object
    {
        public float TextSize { get; set; } = 12;
        public bool FakeBoldText { get; set; }
        /// <summary>Helvetica's average width: half the size for each character.</summary>
        public float MeasureText(string text) => text.Length * TextSize * 0.5f;
    }

    public class Canvas : Java.Lang.Object
    {
        internal StringBuilder Operadores { get; } = new StringBuilder();
        private readonly float altura;
        internal Canvas(float altura) { this.altura = altura; }
        public int Density { get; set; }

        public void DrawText(string text, float x, float y, Paint paint)
        {
            string texto = text.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            // Nothing is drawn: the text goes into the page's PDF content as a Helvetica or
            // Helvetica-Bold operator with y turned upward, so on a page 600 high, y 40 becomes
            // 560.
            Operadores.Append(Invariant($"BT /{(paint.FakeBoldText ? "F2" : "F1")} {paint.TextSize} Tf {x} {altura - y} Td ({texto}) Tj ET\n"));
        }

        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint)
        {
            Operadores.Append(Invariant($"{startX} {altura - startY} m {stopX} {altura - stopY} l S\n"));
        }
    }
}

namespace Android.Graphics.Pdf
{
    public class PdfDocument : Java.Lang.Object
    {
        private readonly List<Page> paginas = new List<Page>();

        public Page StartPage(PageInfo pageInfo) => new Page(pageInfo);
        public void FinishPage(Page page) => paginas.Add(page);
        public void Close() => paginas.Clear();

        public void WriteTo(Stream output)
        {
            var objetos = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", paginas.Select((p, i) => (5 + 2 * i) + " 0 R")) + "] /Count " + paginas.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica-Bold /Encoding /WinAnsiEncoding >>",
            };
            for (int i = 0; i < paginas.Count; i++)
            {
                string conteudo = paginas[i].Canvas.Operadores.ToString();
                objetos.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + paginas[i].Info.Largura + " " + paginas[i].Info.Altura + "] " +
                            "/Resources << /Font << /F1 3 0 R /F2 4 0 R >> >> /Contents " + (6 + 2 * i) + " 0 R >>");
                objetos.Add("<< /Length " + conteudo.Length + " >>\nstream\n" + conteudo + "endstream");
            }
            // Latin-1 writes one byte a character, so a length in characters is the offset in bytes.
            var pdf = new StringBuilder("%PDF-1.4\n");
            var posicoes = new List<int>();
            foreach (string objeto in objetos)
            {
                posicoes.Add(pdf.Length);
                pdf.Append(posicoes.Count + " 0 obj\n" + objeto + "\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 " + (objetos.Count + 1) + "\n0000000000 65535 f \n");
            foreach (int posicao in posicoes) { pdf.Append(posicao.ToString("D10") + " 00000 n \n"); }
            pdf.Append("trailer\n<< /Size " + (objetos.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            byte[] bytes = Encoding.Latin1.GetBytes(pdf.ToString());
            output.Write(bytes, 0, bytes.Length);
        }

        public class Page : Java.Lang.Object
        {
            internal Page(PageInfo info) { Info = info; Canvas = new Canvas(info.Altura); }
            internal PageInfo Info { get; }
            public Canvas Canvas { get; }
        }

        public class PageInfo : Java.Lang.Object
        {
            internal int Largura, Altura;

            public class Builder : Java.Lang.Object
            {
                private readonly PageInfo info = new PageInfo();
                public Builder(int pageWidth, int pageHeight, int pageNumber) { info.Largura = pageWidth; info.Altura = pageHeight; }
                public PageInfo Create() => info;
            }
        }
    }
}

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }
    }

    /// <summary>Shows the text of its HTML, a line for each block (div, p, h1-h6) or br.</summary>
    public class WebView : Android.Views.View
    {
        private List<string> linhas = new List<string>();
        public WebSettings Settings { get; } = new WebSettings();
        /// <summary>
        /// Width is fixed at 360 here, and ContentHeight counts 20 per line plus one, so 3 lines
        /// give 80; on Android both come from layout and rendering.
        /// </summary>
        public int Width => 360;
        public int ContentHeight => 20 * (linhas.Count + 1);

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            linhas = Regex.Split(data, @"<br\s*/?>|</?(?:div|p|h[1-6])\b[^>]*>", RegexOptions.IgnoreCase)
                .Select(parte => WebUtility.HtmlDecode(Regex.Replace(parte, "<[^>]+>", "")).Trim())
                .Where(parte => parte != "").ToList();
        }

        public void Draw(Android.Graphics.Canvas canvas)
        {
            var fonte = new Android.Graphics.Paint();
            // Each line is drawn with a default size-12 regular paint at x 10, 20 units below the
            // one before, with all styling of the HTML dropped.
            for (int i = 0; i < linhas.Count; i++) { canvas.DrawText(linhas[i], 10, 20 * (i + 1), fonte); }
        }

        internal override string Conteudo => string.Join(" / ", linhas);
    }
}

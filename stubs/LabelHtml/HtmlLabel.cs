// Stands in for LabelHtml.Forms.Plugin: a Label for HTML text (the text is kept as given) and the Android renderer's init call.
using Xamarin.Forms;

namespace LabelHtml.Forms.Plugin.Abstractions
{
    public class HtmlLabel : Label { }
}

namespace LabelHtml.Forms.Plugin.Droid
{
    public static class HtmlLabelRenderer
    {
        public static void Initialize() { }
    }
}

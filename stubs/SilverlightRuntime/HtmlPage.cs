// Stand-in for the Silverlight runtime's page access: the address of the page that hosts the
// plug-in. It is a setting that points at this machine (localhost unless the host sets it).
namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        private static readonly HtmlDocument s_document = new HtmlDocument();

        public static HtmlDocument Document { get { return s_document; } }
    }

    public class HtmlDocument
    {
        public Uri DocumentUri { get; set; } = new Uri("http://localhost/");
    }
}

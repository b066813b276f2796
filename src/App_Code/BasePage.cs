using System.Threading;
using System.Web.UI;

public class BasePage : Page
{
    // Mono does not always raise Response.End's abort again at the end of a catch block that
    // logged it; a page that has transferred the request then renders nothing of its own.
    protected override void Render(HtmlTextWriter writer)
    {
        if ((Thread.CurrentThread.ThreadState & ThreadState.AbortRequested) == 0)
        {
            base.Render(writer);
        }
    }
}

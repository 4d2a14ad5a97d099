// Stand-ins for the phone's launchers (Microsoft.Phone.Tasks) that the INFO screen calls. A desktop
// has no marketplace, browser or mail composer to hand them to, so Show() writes one line to
// standard output naming the task and the values it was given.
using System;

namespace Microsoft.Phone.Tasks
{
    public class MarketplaceReviewTask
    {
        public void Show()
        {
            Console.WriteLine("MarketplaceReviewTask");
        }
    }

    public class MarketplaceSearchTask
    {
        public string SearchTerms { get; set; }

        public void Show()
        {
            Console.WriteLine("MarketplaceSearchTask SearchTerms=" + SearchTerms);
        }
    }

    public class WebBrowserTask
    {
        public string URL { get; set; }

        public void Show()
        {
            Console.WriteLine("WebBrowserTask URL=" + URL);
        }
    }

    public class EmailComposeTask
    {
        public string To { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public void Show()
        {
            Console.WriteLine("EmailComposeTask To=" + To + " Subject=" + Subject + " Body=" + Body);
        }
    }
}

// Stand-in for Plugin.Share (Xam.Plugin.Share): the phone's share sheet and browser are host features, so a share or a
// link is handed to the device, which prints it.
using System;
using System.Threading.Tasks;
using Plugin.Share.Abstractions;

namespace Plugin.Share
{
    public static class CrossShare
    {
        public static IShare Current { get; set; } = new ShareImplementation();
    }

    class ShareImplementation : IShare
    {
        public Task<bool> Share(ShareMessage message, ShareOptions options = null)
        {
            Console.WriteLine("[share] " + message.Title + " | " + message.Text + " | " + message.Url);
            return Task.FromResult(true);
        }

        public Task<bool> OpenBrowser(string url, BrowserOptions options = null)
        {
            Console.WriteLine("[browser] " + url);
            return Task.FromResult(true);
        }
    }
}

namespace Plugin.Share.Abstractions
{
    public interface IShare
    {
        Task<bool> Share(ShareMessage message, ShareOptions options = null);

        Task<bool> OpenBrowser(string url, BrowserOptions options = null);
    }

    public class ShareMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
    }

    public class ShareOptions
    {
    }

    public class BrowserOptions
    {
    }
}

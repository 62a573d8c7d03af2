// Stand-in for Xamarin.Forms: pages, the application with its modal stack, and alerts queued for the host to show.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public interface INavigation
    {
        IReadOnlyList<Page> ModalStack { get; }

        Task PushModalAsync(Page page, bool animated = true);

        Task<Page> PopModalAsync(bool animated = true);
    }

    // An alert the app asked for; its task completes when the host answers (accept gives true).
    public class AlertArguments
    {
        readonly TaskCompletionSource<bool> result = new TaskCompletionSource<bool>();

        public AlertArguments(string title, string message, string accept, string cancel)
        {
            Title = title;
            Message = message;
            Accept = accept;
            Cancel = cancel;
        }

        public string Title { get; }
        public string Message { get; }
        public string Accept { get; }
        public string Cancel { get; }
        public Task<bool> Result => result.Task;

        public void SetResult(bool accepted)
        {
            Application.Current.Alerts.Remove(this);
            result.TrySetResult(accepted);
        }
    }

    public class Page : VisualElement
    {
        public string Title { get; set; }
        public Thickness Padding { get; set; }
        public string BackgroundImage { get; set; }
        public INavigation Navigation => Application.Current.Navigation;

        public Task DisplayAlert(string title, string message, string cancel)
        {
            return DisplayAlert(title, message, null, cancel);
        }

        /// <summary>
        /// No dialog is shown: the alert waits in Application.Current.Alerts, and the task stays
        /// pending until the host calls SetResult.
        /// </summary>
        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            var alert = new AlertArguments(title, message, accept, cancel);
            Application.Current.Alerts.Add(alert);
            return alert.Result;
        }

        protected virtual void OnAppearing()
        {
        }

        public void SendAppearing()
        {
            OnAppearing();
        }

        // The default pops the page when it is the top modal page.
        protected virtual bool OnBackButtonPressed()
        {
            var stack = Navigation.ModalStack;
            if (stack.Count > 0 && stack[stack.Count - 1] == this)
            {
                Navigation.PopModalAsync();
                return true;
            }
            return false;
        }

        public bool SendBackButtonPressed()
        {
            return OnBackButtonPressed();
        }
    }

    public class ContentPage : Page
    {
        View content;

        public View Content { get { return content; } set { content = value; Adopt(value); } }

        public override IEnumerable<Element> LogicalChildren => content == null ? Enumerable.Empty<Element>() : new Element[] { content };
    }

    public abstract class MultiPage<T> : Page where T : Page
    {
        protected MultiPage()
        {
            Children = new ElementCollection<T>(this);
        }

        public IList<T> Children { get; }

        public override IEnumerable<Element> LogicalChildren => Children;
    }

    public class CarouselPage : MultiPage<ContentPage>
    {
    }

    public class TabbedPage : MultiPage<Page>
    {
    }

    public class Application : Element
    {
        readonly ModalNavigation navigation = new ModalNavigation();
        Page mainPage;

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; set; }

        public Page MainPage
        {
            get { return mainPage; }
            set
            {
                mainPage = value;
                Adopt(value);
                value.SendAppearing();
            }
        }

        public INavigation Navigation => navigation;
        public IList<AlertArguments> Alerts { get; } = new List<AlertArguments>();

        protected virtual void OnStart()
        {
        }

        protected virtual void OnSleep()
        {
        }

        protected virtual void OnResume()
        {
        }

        public void SendStart()
        {
            OnStart();
        }

        class ModalNavigation : INavigation
        {
            readonly List<Page> stack = new List<Page>();

            public IReadOnlyList<Page> ModalStack => stack;

            /// <summary>
            /// The animated flag is ignored, and the push completes at once with SendAppearing
            /// called directly, where Xamarin.Forms hands the page to the platform to present.
            /// </summary>
            public Task PushModalAsync(Page page, bool animated = true)
            {
                stack.Add(page);
                page.SendAppearing();
                return Task.CompletedTask;
            }

            public Task<Page> PopModalAsync(bool animated = true)
            {
                var page = stack.LastOrDefault();
                if (page != null)
                {
                    stack.RemoveAt(stack.Count - 1);
                }
                return Task.FromResult(page);
            }
        }
    }
}

// Platform stand-in: what a phone's Xamarin.Forms platform (Forms.Init, LoadApplication, the
// renderers and the device) gives the shared code, with nothing drawn. The caller's thread is the
// main thread, system animations are off (so ScaleTo ends at once), and what a phone would show is
// printed: the main page when it changes, modal pages and alerts. Alerts are accepted unless
// AlertAnswer says otherwise.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    // A renderer, registered with [assembly: ExportRenderer], is handed each element of its type on a page shown.
    public interface IElementRenderer : IRegisterable
    {
        void SetElement(VisualElement element);
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        public static bool AlertAnswer { get; set; } = true;

        public static void Init()
        {
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            MessagingCenter.Unsubscribe<Page, AlertArguments>(typeof(Forms), Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Forms), Page.AlertSignalName, (page, alert) =>
            {
                Console.WriteLine($"Alert: {alert.Title}: {alert.Message} [{alert.Accept}/{alert.Cancel}] -> {(AlertAnswer ? alert.Accept : alert.Cancel)}");
                alert.SetResult(AlertAnswer);
            });
        }

        public static void LoadApplication(Application application)
        {
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    Show(application.MainPage, "Page shown");
            };
            application.ModalPushed += (sender, e) =>
            {
                Top(application, 1).SendDisappearing();
                Show(e.Modal, "Modal page shown");
            };
            application.ModalPopped += (sender, e) =>
            {
                Console.WriteLine("Modal page closed: " + Name(e.Modal));
                e.Modal.SendDisappearing();
                Top(application, 0).SendAppearing();
            };
            Show(application.MainPage, "Page shown");
        }

        // The page shown under the given number of modal pages from the top.
        static Page Top(Application application, int fromTop)
        {
            var modals = application.MainPage.Navigation.ModalStack;
            return modals.Count > fromTop ? modals[modals.Count - 1 - fromTop] : application.MainPage;
        }

        static void Show(Page page, string what)
        {
            Console.WriteLine(what + ": " + Name(page));
            Realize(page);
            page.SendAppearing();
        }

        static string Name(Page page) =>
            page is NavigationPage navigation ? $"NavigationPage({Name(navigation.CurrentPage)})" : page.GetType().Name;

        // Marks each page ready, as its renderer would, and hands each element to its registered renderer.
        static void Realize(Element element)
        {
            if (element is Page page)
                page.IsPlatformEnabled = true;
            if (element is VisualElement visual && Registrar.Registered.GetHandlerForObject<IElementRenderer>(visual) is IElementRenderer renderer)
                renderer.SetElement(visual);
            var children = ((IElementController)element).LogicalChildren.ToList();
            if (element is ShellSection section)
                children.AddRange(section.Items);
            if (element is ShellContent content)
                children.Add(((IShellContentController)content).GetOrCreateContent());
            foreach (var child in children.Distinct())
                Realize(child);
        }
    }

    class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    class NoAnimationTicker : Ticker
    {
        public override bool SystemEnabled => false;

        protected override void DisableTimer()
        {
        }

        protected override void EnableTimer()
        {
        }
    }

    // The app's own storage (the image cache), in a folder under the temporary path.
    class FolderStorage : IIsolatedStorageFile
    {
        static readonly string Root = Path.Combine(Path.GetTempPath(), "RateMyPicture-storage");

        static string Full(string path) => Path.Combine(Root, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
            OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => false;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => action();

        public Ticker CreateTicker() => new NoAnimationTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        /// <summary>
        /// Every NamedSize gives 14 here, whereas Xamarin.Forms on a device returns a size for each
        /// named size and element type.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            new HttpClient().GetStreamAsync(uri);

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage();

        /// <summary>
        /// The URI is only printed; on a device, Xamarin.Forms opens it in another app.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("Open: " + uri);

        /// <summary>
        /// The callback runs on a thread-pool thread after each interval, not on the main thread as
        /// Xamarin.Forms on a device does. As there, it repeats while it returns true.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Task.Run(async () =>
            {
                do
                    await Task.Delay(interval);
                while (callback());
            });
        }

        public void QuitApplication() => Console.WriteLine("Quit");

        /// <summary>
        /// Gives the view's WidthRequest and HeightRequest, floored at 0, instead of measuring
        /// native content as a device renderer would.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Max(0, view.WidthRequest), Math.Max(0, view.HeightRequest)));
    }
}

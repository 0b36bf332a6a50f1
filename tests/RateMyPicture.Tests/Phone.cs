/*
 * Base class for every test class. xUnit runs InitializeAsync before each test and DisposeAsync
 * after it. Each test gets its own temporary folder for the settings file, no gallery photo,
 * alerts answered yes, the console captured into a buffer read through Shown, and the backend
 * Server on a free local port. The helpers start the app against that server, register a user
 * through the registration page, reach tabs and descendant elements, click buttons and poll for
 * conditions. Parallel runs are turned off for the assembly because environment variables,
 * Console.Out and the app's static state are shared by the whole process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using Backend;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RateMyPicture.Tests
{
    /// <summary>
    /// A phone for one test: the backend stand-in on a free port, fresh settings, no gallery photo,
    /// and what the phone prints captured in Shown.
    /// </summary>
    public abstract class Phone : IAsyncLifetime
    {
        protected readonly Server Server = new Server();
        readonly StringWriter shown = new StringWriter();
        TextWriter console;
        /// <summary>
        /// A new Guid per test instance keeps one test's settings and gallery files apart from
        /// every other's.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "rmp-test-" + Guid.NewGuid().ToString("N"));

        public async Task InitializeAsync()
        {
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("RATEMYPICTURE_SETTINGS", Path.Combine(folder, "settings.txt"));
            // Cleared here so a photo pick is cancelled unless the test calls GalleryPhoto.
            Environment.SetEnvironmentVariable("RATEMYPICTURE_GALLERY_PHOTO", null);
            // Alerts are answered yes unless a test sets AlertAnswer to false.
            Forms.AlertAnswer = true;
            console = Console.Out;
            // Synchronized because the app's asynchronous work may write from other threads while
            // the test reads Shown.
            Console.SetOut(TextWriter.Synchronized(shown));
            // Port 0 lets the system pick a free port; Start hands Server.Url to the app.
            await Server.StartAsync("http://127.0.0.1:0");
        }

        public async Task DisposeAsync()
        {
            // The console is restored first, so output while stopping the server is not captured;
            // the folder is then deleted with its settings and gallery files.
            Console.SetOut(console);
            await Server.StopAsync();
            Directory.Delete(folder, true);
        }

        protected string Shown
        {
            // Read under a lock on the current Console.Out, the synchronized writer set up in
            // InitializeAsync.
            get { lock (Console.Out) return shown.ToString(); }
        }

        protected App Start(bool admin = false) => Host.Program.Start(Server.Url, admin);

        /// <summary>Puts one photo file in the device's gallery.</summary>
        protected void GalleryPhoto()
        {
            var path = Path.Combine(folder, "gallery.png");
            // The blank PNG bytes give the app a readable image to upload.
            File.WriteAllBytes(path, Host.MyStackLayoutRenderer.BlankPng);
            Environment.SetEnvironmentVariable("RATEMYPICTURE_GALLERY_PHOTO", path);
        }

        /// <summary>Registers a new user through the registration page and gives the shell shown.</summary>
        protected async Task<AppShell> Register(bool male)
        {
            var page = (Views.RegesterFirst)Start().MainPage;
            Click(page.FindByName<Button>(male ? "maleButton" : "FemaleButton"));
            Click(page.FindByName<Button>("DoneButton"));
            // Registration finishes asynchronously, when the shell replaces the registration page
            // as MainPage.
            await Until(() => Application.Current.MainPage is AppShell, "the shell is shown");
            return (AppShell)Application.Current.MainPage;
        }

        protected static T Tab<T>(AppShell shell, string name) where T : Page =>
            (T)((ShellContent)shell.FindByName<Tab>(name).Items[0]).Content;

        /// <summary>
        /// Walks depth-first over logical children, yielding each child before its own descendants.
        /// </summary>
        protected static IEnumerable<Element> Descendants(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(child => new[] { child }.Concat(Descendants(child)));

        /// <summary>
        /// Raises Clicked through the button controller, as a tap would, with no renderer needed.
        /// </summary>
        protected static void Click(Button button) => ((IButtonController)button).SendClicked();

        /// <summary>Waits up to ten seconds for the condition, then asserts it.</summary>
        protected async Task Until(Func<bool> condition, string what)
        {
            // Makes up to 200 checks 50 ms apart. The condition is checked once more for the
            // assert, so a change during the last pause still passes. A failure message carries
            // all that the phone printed.
            for (var i = 0; i < 200 && !condition(); i++)
                await Task.Delay(50);
            Assert.True(condition(), what + "; the phone showed:\n" + Shown);
        }
    }
}

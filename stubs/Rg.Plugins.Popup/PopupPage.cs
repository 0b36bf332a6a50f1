// Stand-in for the Rg.Plugins.Popup package, which is not served here. Popups are kept on a stack
// that a test can read; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Animations
{
    public enum MoveAnimationOptions
    {
        Center
    }

    public class ScaleAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public Easing EasingIn { get; set; }
        public Easing EasingOut { get; set; }
        public bool HasBackgroundAnimation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public Animations.ScaleAnimation Animation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        readonly List<Pages.PopupPage> popupStack = new List<Pages.PopupPage>();

        public IReadOnlyList<Pages.PopupPage> PopupStack => popupStack;

        /// <summary>
        /// The animate argument is ignored here, and so is the page's Animation; the package plays
        /// that animation when animate is true.
        /// </summary>
        public Task PushAsync(Pages.PopupPage page, bool animate = true)
        {
            popupStack.Add(page);
            Console.WriteLine("Popup shown: " + page.GetType().Name);
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (popupStack.Count == 0)
                throw new InvalidOperationException("No popup is shown.");
            var page = popupStack[popupStack.Count - 1];
            popupStack.RemoveAt(popupStack.Count - 1);
            Console.WriteLine("Popup closed: " + page.GetType().Name);
            return Task.CompletedTask;
        }
    }
}

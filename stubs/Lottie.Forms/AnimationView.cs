// Stand-in for the Lottie.Forms package (Com.Airbnb.Xamarin.Forms.Lottie), which is not served here.
// Nothing is drawn: playing raises OnPlay then OnFinish, and Click() is the tap that a renderer would report.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Lottie.Forms
{
    public class AnimationView : View
    {
        public static readonly BindableProperty ClickedCommandProperty =
            BindableProperty.Create(nameof(ClickedCommand), typeof(ICommand), typeof(AnimationView));

        public string Animation { get; set; }
        public bool AutoPlay { get; set; }
        public bool Loop { get; set; }

        public ICommand ClickedCommand
        {
            get => (ICommand)GetValue(ClickedCommandProperty);
            set => SetValue(ClickedCommandProperty, value);
        }

        public event EventHandler OnClick;
        public event EventHandler OnPlay;
        public event EventHandler OnFinish;

        public void PlayFrameSegment(int minFrame, int maxFrame)
        {
            OnPlay?.Invoke(this, EventArgs.Empty);
            OnFinish?.Invoke(this, EventArgs.Empty);
        }

        public void Click()
        {
            if (ClickedCommand?.CanExecute(null) == true)
                ClickedCommand.Execute(null);
            OnClick?.Invoke(this, EventArgs.Empty);
        }
    }
}

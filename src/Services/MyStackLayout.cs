using System;
using Xamarin.Forms;
namespace RateMyPicture.Services
{
    /// <summary>
    /// A grid carrying a public OnDrawing delegate that takes a byte-array callback.
    /// </summary>
    public class MyStackLayout : Grid
    {
       public delegate void DrawImageHandler(Action<byte[]> action);
        public DrawImageHandler OnDrawing;
    }
}

// Stand-in for the maker's AlbeLix library, which no registry serves: the helpers that the bug
// reporter calls.
using System;
using System.Windows;

namespace AlbeLix.Helper
{
    public static class WindowsVersionHelper
    {
        public static Models.ClientOS GetClientOsInfo()
        {
            return new Models.ClientOS
            {
                Platform = Environment.OSVersion.Platform.ToString(),
                Version = Environment.OSVersion.Version.ToString(),
                Is64Bit = Environment.Is64BitOperatingSystem,
                ClrVersion = Environment.Version.ToString()
            };
        }
    }

    public static class UserAgentHelper
    {
        public static string CreateUserAgentHeaderValue(string appName, string version, string promoTag)
        {
            return appName + "/" + version + " (" + promoTag + ")";
        }
    }

    public static class WindowHelper
    {
        /// <summary>
        /// Fits the window around the control's desired size, keeping the frame the window draws
        /// around its content, and centres it on its owner, or on the screen without one.
        /// </summary>
        public static void ResizeToContent(Window window, FrameworkElement control, bool center)
        {
            double frameWidth = window.ActualWidth - control.ActualWidth;
            double frameHeight = window.ActualHeight - control.ActualHeight;
            control.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            window.Width = control.DesiredSize.Width + frameWidth;
            window.Height = control.DesiredSize.Height + frameHeight;
            if (!center)
                return;

            Rect area = window.Owner != null
                ? new Rect(window.Owner.Left, window.Owner.Top, window.Owner.ActualWidth, window.Owner.ActualHeight)
                : SystemParameters.WorkArea;
            window.Left = area.Left + (area.Width - window.Width) / 2;
            window.Top = area.Top + (area.Height - window.Height) / 2;
        }
    }
}

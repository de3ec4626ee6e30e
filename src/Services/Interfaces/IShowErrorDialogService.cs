/*
 * Contract for showing an error dialog built from four strings.
 */
using System.Windows;

namespace DradeRia.Services.Interfaces
{
    public interface IShowErrorDialogService
    {
        void ShowErrorDialog(string type, string source, string message, string stacktrace);
    }
}

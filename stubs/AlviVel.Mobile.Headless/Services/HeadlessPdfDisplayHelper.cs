// Stands in for the Android head's PdfDisplayHelper (AlviVel.Mobile.Droid): instead of opening a PDF viewer, prints the saved PDF's path.
using System;
using AlviVel.Mobile.UI.Utilities;

namespace AlviVel.Mobile.Headless.Services
{
    public class HeadlessPdfDisplayHelper : IPdfDisplayHelper
    {
        public void Display(string path) => Console.Out.WriteLine($"[pdf] {path}");
    }
}

using System;
using System.Windows.Forms;

namespace CumulativePatch
{
    /// <summary>
    /// Shows one splash form on the calling thread while the main form is built, and hands it the
    /// status lines.
    /// </summary>
    public class SplashScreenDisplayer
    {
        private static Form splashForm;

        /// <summary>
        /// Creates a form of the given type, which must implement ISplashForm, and shows it.
        /// </summary>
        public static void Show(Type splashFormType)
        {
            splashForm = (Form)Activator.CreateInstance(splashFormType);
            splashForm.Show();
            Application.DoEvents();
        }

        /// <summary>
        /// Hands the text to the splash form and lets it repaint.
        /// </summary>
        public static string Status
        {
            set
            {
                ((ISplashForm)splashForm).SetStatusInfo(value);
                Application.DoEvents();
            }
        }

        public static void Close()
        {
            splashForm.Close();
            splashForm = null;
        }
    }
}

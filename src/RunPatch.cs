/*
 * Entry point that shows a splash screen, then builds the patch form, whose constructor posts
 * status text to the splash and closes it, then runs that form.
 */
using System;
using System.Windows;
using System.Windows.Forms;

namespace CumulativePatch
{
    public class RunPatch
    {
        [STAThread]
        static void Main() 
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            
            SplashScreenDisplayer.Show(typeof(SplashScreenForm));

            CumulativePatchForm patchForm = new CumulativePatchForm();            
            Application.Run(patchForm);
        }        
    }
}
